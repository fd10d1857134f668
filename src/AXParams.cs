/*
 * Holds game tuning settings as string name/value pairs loaded from an XML file, and exposes them
 * as typed properties. LoadFromFile clears the collection and adds one entry for each element
 * child of the root, taking its name and value attributes. Each property calls a GetParamAs helper
 * on every read, so values are looked up and parsed each time. A missing or unparsable entry
 * yields the property's built-in default. The constructor stores the newest instance in the static
 * Params field, which is how the settings are shared.
 */
using System;

using System.Xml;
using System.Collections.Specialized;

namespace ArkX
{
    class AXParams : System.Collections.Specialized.NameValueCollection
    {
        /// <summary>
        /// Set by every constructor call, so it refers to the last AXParams created; it is null
        /// until one is built.
        /// </summary>
        public static AXParams Params;

        /// <summary>
        /// Read through GetParamAsFloat, so a value such as "75.5" is parsed with the invariant
        /// culture and always uses a dot as the decimal separator.
        /// </summary>
        public float DashValue
        {
            get { return GetParamAsFloat("dash_value", 50.0f); }
        }

        public int MaxLives
        {
            get { return GetParamAsInt("max_lives", 10); }
        }

        public int TextureBlocCount
        {
            get { return GetParamAsInt("texture_bloc_count", 6); }
        }

        public int SingleLevelsCount
        {
            get { return GetParamAsInt("single_levels_count", 40); }
        }

        public int SingleLevelsStart
        {
            get { return GetParamAsInt("single_levels_start", 1); }
        }

        public int MultiLevelsCount2P
        {
            get { return GetParamAsInt("m2p_levels_count", 7); }
        }

        public int MultiLevelsCount3P
        {
            get { return GetParamAsInt("m3p_levels_count", 4); }
        }

        public int MultiLevelsCount4P
        {
            get { return GetParamAsInt("m4p_levels_count", 6); }
        }

        
        /// <summary>
        /// These are plain fields with fixed initial values. LoadFromFile does not change them,
        /// unlike the properties around them.
        /// </summary>
        public int NiceComboValue = 200;
        public int GreatComboValue = 500;
        public int CapitalistValue = 100000;
        public int MultiMultiValue = 100;
        public int JunglerValue = 10;
        public int GreatLossValue = 10;

        public int PointsPerBloc
        {
            get { return GetParamAsInt("points_per_bloc", 10); }
        }

        public int PadSizeChangeStep
        {
            get { return GetParamAsInt("pad_size_change_step", 10); }
        }

        public int PadSizeMin
        {
	        get { return GetParamAsInt("pad_size_min", 10);}
        }

        public int PadSizeMax
        {
	        get { return GetParamAsInt("pad_size_max", 200);}
         }


        public int BlocThruDuration
        {
	        get { return GetParamAsInt("bloc_thru_duration", 20);}
        }

        public int LifeSaverDuration
        {
            get { return GetParamAsInt("life_saver_duration", 10);}
        }

        public int BulletDamage
        {
            get { return GetParamAsInt("bullet_damage", 1);}
        }
        public int BulletSpeed
        {
            get { return GetParamAsInt("bullet_speed", 10);}
        }
        public int BallMaxSpeed
        {
            get { return GetParamAsInt("ball_max_speed", 10);}
        }

        public int WizzDuration
        {
            get { return GetParamAsInt("wizz_duration", 1);}
        }

        public int GunDuration
        {
            get { return GetParamAsInt("gun_duration", 10);}
        }

        public int InvisibleBallsDuration
        {
            get { return GetParamAsInt("invisible_balls_duration", 10);}
         }

        public int TapeDuration
        {
            get { return GetParamAsInt("tape_duration", 10);}
        }

        public int InvertDuration
        {
            get { return GetParamAsInt("invert_duration", 8);}
        }

        public double ShotsInterval
        {
            get { return GetParamAsDouble("shots_interval", 500.0);}
        }
        public int BonusesSpeed
        {
            get { return GetParamAsInt("bonuses_speed", 2);}
        }

        public int ExplosionRadius
        {
            get { return GetParamAsInt("explosion_radius", 60);}
        }
        public int ExplosionDamage
        {
            get { return GetParamAsInt("explosion_damage", 3);}
        }

        public float SizeSurvivalStep
        {
            get { return GetParamAsFloat("size_survival_step", 0.01f);}
        }
        public float LightSurvivalStep
        {
            get { return GetParamAsFloat("light_survival_step", 0.0001f);}

        }

        /// <summary>
        /// Key names mix cases here and elsewhere. The collection uses the default
        /// NameValueCollection constructor, which compares keys case-insensitively.
        /// </summary>
        public int TexturesCount
        {
            get { return GetParamAsInt("TexturesCount", 16);}
        }

        public int UIWidth
        {
	        get { return GetParamAsInt("ui_width", 203);}
        }

        public int ModelsCount
        {
            get { return GetParamAsInt("ModelsCount", 6);}
        }

        public int Shaders2DCount
        {
            get { return GetParamAsInt("Shaders2DCount", 10);}
        }

        public int Shaders3DCount
        {
            get { return GetParamAsInt("Shaders3DCount", 3);}
        }

        public int SoundtracksCount
        {
            get { return GetParamAsInt("soundtracks_count", 6);}
        }

        public int MaxBallsCount
        {
            get { return GetParamAsInt("MaxBallsCount", 100);}
        }

        public float SpeedUpFactor
        {
            get { return GetParamAsFloat("SpeedUpFactor", 1.5f);}
        }

        public float SpeedDownFactor
        {
            get { return GetParamAsFloat("SpeedDownFactor", 0.5f);}
        }

        public int SplashDuration
        {
            get { return GetParamAsInt("SplashDuration", 5); }
        }

        public int UIBtnWidth
        {
            get { return GetParamAsInt("UIBtnWidth",500); }
        }

        public int UIBtnHeight
        {
            get { return GetParamAsInt("UIBtnHeight",60); }
        }

        public bool UseFullScreen
        {
            get { return GetParamAsBool("fullscreen", false); }
        }

        public float MouseAmplifier
        {
            get { return GetParamAsFloat("mouse_amplifier", 1.0f);}
        }

        public float MouseWheelAmplifier
        {
            get { return GetParamAsFloat("mouse_wheelamplifier", 1.0f);}
        }

        public float PadAmplifier
        {
            get { return GetParamAsFloat("pad_amplifier", 10.0f);}
        }

        public float KeyboardAmplifier
        {
            get { return GetParamAsFloat("keyboard_amplifier", 15.0f);}
        }

        public int BallsLife
        {
            get { return GetParamAsInt("BallsLife", 900);}
        }

        public int PadDamageSpeed
        { 
            get { return GetParamAsInt("pad_damage_speed", 20);}
        }

        /// <summary>
        /// Registers this instance as the shared Params; creating a second instance replaces the
        /// first in that field.
        /// </summary>
        public AXParams()
        {
            Params = this;
        }

        /// <summary>
        /// The indexer gives null for an absent name, and any exception is also treated as absent.
        /// </summary>
        public bool HasParam(string p_Name)
        {
            string tValue;
            try
            {
                tValue = this[p_Name];
            }
            catch (Exception)
            {
                return false;
            }
            return (tValue != null);
        }

        /// <summary>
        /// Returns p_Default only when the name is absent; a present but empty value comes back as
        /// an empty string.
        /// </summary>
        public string GetParam(string p_Name, string p_Default)
        {
            if (!HasParam(p_Name)) return p_Default;
            return this[p_Name];
        }

        /// <summary>
        /// Only "true" or "1", in any letter case, read as true. Any other present value, such as
        /// "yes", reads as false even when p_Default is true.
        /// </summary>
        public Boolean GetParamAsBool(string p_Name, Boolean p_Default)
        {
            if (!HasParam(p_Name)) return p_Default;
            string v = this.GetParam(p_Name, "");
            v = v.ToLower();
            return (v == "true" || v == "1");
        }

        /// <summary>
        /// Absent and empty values both return p_Default, because GetParam is given an empty
        /// fallback. Parsing uses integer style, so a value such as "12.5" throws and also yields
        /// the default.
        /// </summary>
        public int GetParamAsInt(string p_Name, int p_Default )
        {
            int v;
            string tV = GetParam(p_Name, "");
            if (tV == "") return p_Default;
            try
            {
                v = int.Parse(tV);
            }
            catch (Exception)
            {
                v = p_Default;
            }
            return v;
        }
        /// <summary>
        /// Follows the same flow as GetParamAsInt, but parsing is culture-invariant, so "0.5" works
        /// under any system locale; bad or overflowing text yields p_Default.
        /// </summary>
        public double GetParamAsDouble(string p_Name, double p_Default)
        {
            double v;
            string tV = GetParam(p_Name, "");
            if (tV == "") return p_Default;
            try
            {
                v = double.Parse(tV, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                v = p_Default;
            }
            return v;
        }

        /// <summary>
        /// Mirrors GetParamAsDouble for float: "0.01" parses to 0.01f, and "abc" returns p_Default.
        /// </summary>
        public float GetParamAsFloat(string p_Name, float p_Default)
        {
            float v;
            string tV = GetParam(p_Name, "");
            if (tV == "") return p_Default;
            try
            {
                v = float.Parse(tV, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                v = p_Default;
            }
            return v;
        }

        /// <summary>
        /// Clears first, so if the file cannot be loaded or parsed, the method returns false with
        /// an empty collection and every property falls back to its default.
        /// </summary>
        public Boolean LoadFromFile(string p_FileName)
        {
            Clear();
            XmlDocument lXML = new XmlDocument();
            // With no resolver, external DTDs and entities referenced by the file are not fetched.
            lXML.XmlResolver = null;
            try
            {
                lXML.Load(p_FileName);
            }
            catch (Exception)
            {
                return false;
            }

            XmlNode lRoot = lXML.DocumentElement;
            // Only direct children of the root element are visited; nested elements are not, and
            // comment and text nodes are skipped by the type check.
            lRoot = lRoot.FirstChild;
            while (lRoot != null)
            {
                if (lRoot.NodeType == XmlNodeType.Element)
                {
                    XmlElement lElt = (XmlElement)lRoot;
                    // GetAttribute returns an empty string for a missing attribute, so an entry
                    // without a value reads as absent in the typed getters. Add appends rather
                    // than replaces: a name listed twice makes the indexer return "10,20", which
                    // int.Parse rejects, so the default is used.
                    Add(lElt.GetAttribute("name"), lElt.GetAttribute("value"));
                }
                lRoot = lRoot.NextSibling;
            }
            return true;
        }
    }
}
