using System;
using System.IO;
using System.Xml;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace ArkX
{
    class AXHelper
    {
        protected static Random g_Rand = new Random();
        public static Vector2 TextScale = new Vector2(1.0f, 1.0f);
        protected static Matrix g_SpriteTransform;

        #region Language and Random functions

        /// <summary>
        /// Gets a Random int between p_Min and p_Max
        /// </summary>
        public static int Rand(int p_Min, int p_Max)
        {
            // Random.Next has an exclusive upper bound, so the +1 makes p_Max a possible result:
            // Rand(1, 3) gives 1, 2 or 3.
            return g_Rand.Next(p_Min, p_Max + 1);
        }

        /// <summary>
        /// True only for a signed-in Live gamer on that controller whose privileges allow content
        /// purchase.
        /// </summary>
        public static bool CanBuyGame(PlayerIndex player)
        {
            bool result = false;

            // Get the signed in user
            SignedInGamer gamer = Gamer.SignedInGamers[player];
            if (gamer == null)return false;

            if (!gamer.IsSignedInToLive) return false;

            // Check to see if the gamer is allowed to buy and download content
            result = gamer.Privileges.AllowPurchaseContent;
            return result;
        }

        public static String RandOops()
        {
            String str = "Oops!";
            // Rand(0, 6) has seven outcomes and only four have their own text, so the default text
            // comes up 3 times in 7.
            int r = Rand(0, 6);
            switch (r)
            {
                case 0:
                    str = "Stupid!";
                    break;
                case 1:
                    str = "Ouch!";
                    break;
                case 2:
                    str = "Nooooo!";
                    break;
                case 3:
                    str = "Was it my ball?";
                    break;
            }
            return str;
        }

        public static String RandOwned()
        {
            String str = "+1";
            // Same weighting as RandOops: the "+1" default comes up 3 times in 7.
            int r = Rand(0, 6);
            switch (r)
            {
                case 0:
                    str = "Owned!";
                    break;
                case 1:
                    str = "Head Shot!";
                    break;
                case 2:
                    str = "Nice!";
                    break;
                case 3:
                    str = "Unstoppable!";
                    break;
            }
            return str;

        }
        #endregion

        #region Parsing

        /// <summary>
        /// Parses a string to the in int it should contain
        /// </summary>
        /// <param name="p_String">string that should contain an int value</param>
        /// <returns>the int corresponding</returns>
        public static int ParseInt(string p_String)
        {
            // Any parse failure, including an empty or null string, gives 0, so missing attributes
            // read as 0.
            int v = 0;
            try
            {
                v = Int32.Parse(p_String);
            }
            catch (Exception e)
            {
            }
            return v;
        }

        /// <summary>
        /// Parse a string to the decimal value it represents
        /// </summary>
        /// <param name="p_String">the string to parse</param>
        /// <returns>the corresponding decimal</returns>
        public static int ParseHex(string p_String)
        {
            int v = 0;
            try
            {
                // Hex digits only, with no "0x" prefix allowed; bad input gives 0.
                v = Int32.Parse(p_String, System.Globalization.NumberStyles.HexNumber, null);
            }
            catch (Exception e)
            {
            }
            return v;
        }

        /// <summary>
        /// Parse a string to the float value it represents
        /// </summary>
        /// <param name="p_String">the string to parse</param>
        /// <returns>the float corresponding</returns>
        public static float ParseFloat(string p_String)
        {
            float v = 0.0f;
            try
            {
                // Data files write dot decimals whatever the culture; failure gives 0.
                v = float.Parse(p_String, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception e)
            {
            }
            return v;
        }

        /// <summary>
        /// Parse a string and returns the vector as approriate values for x and y
        /// the string will be something like "(2.4,4.5)" with x=2.4 and y=4.5.
        /// Accepted seperator is ','
        /// </summary>
        /// <param name="p_String">the string to parse</param>
        /// <returns>the vector as approriate</returns>
        public static Vector2 ParseVector2(string p_String)
        {
            Vector2 v = new Vector2(0, 0);
            // Direction keywords match in any case before the tuple form is tried.
            p_String = p_String.ToLower();
            switch (p_String)
            {
                case "down":
                    return Vector2.UnitY;
                case "up":
                    return -Vector2.UnitY;
                case "right":
                    return Vector2.UnitX;
                case "left":
                    return -Vector2.UnitX;
                default:
                    break;
            }
            string[] s;
            // Only the outer parentheses are removed, so "(2.4,4.5)" splits into "2.4" and "4.5".
            p_String = p_String.Trim(new char[] { '(' }).Trim(new char[] { ')' });
            s = p_String.Split(new char[] { ',' });
            // Input without a comma gives the zero vector; parts after the second are ignored.
            if (s.Length < 2)
            {
                return v;
            }
            v.X = ParseFloat(s[0].Trim());
            v.Y = ParseFloat(s[1].Trim());
            return v;
        }

        /// <summary>
        /// Parse a string and returns the colour it defines.
        /// The string could be a RGBRGB (hex) colour or a syntax used in Flash for example.
        /// Also a few predefined colour will be returned if asked
        /// (white, black, red, green, blue, gray).
        /// </summary>
        public static Color ParseColor(string p_Col)
        {
            // An empty string gives black, as does any unknown name.
            if (p_Col == "")
            {
                return Color.Black;
            }
            if (p_Col[0] == '#')
            {
                p_Col = p_Col.TrimStart(new char[] { '#' });
                int i = ParseHex(p_Col);
                // Six or fewer hex digits get full alpha by setting the top byte to 0xFF, so
                // "#FF0000" is opaque red. Eight digits are read as AARRGGBB.
                if (p_Col.Length <= 6)
                {
                    i |= unchecked((int)0xFF000000);
                }
                // Alpha is taken from the top byte, so "#80FF0000" gives alpha 0x80.
                return new Color((byte)((i & 0xFF0000) >> 16), (byte)((i & 0x00FF00) >> 8), (byte)(i & 0x0000FF), (byte)(i >> 24));
            }

            p_Col = p_Col.ToLower();
            switch (p_Col)
            {
                case "black":
                    return Color.Black;
                case "white":
                    return Color.White;
                case "red":
                    return Color.Red;
                case "green":
                    return Color.Green;
                case "blue":
                    return Color.Blue;
                case "gray":
                    return Color.Gray;
                default:
                    return Color.Black;
            }
        }

        /// <summary>
        /// Get the XMlElement attribute as an int
        /// </summary>
        /// <param name="p_Node">the xmlelement to get the attribute from</param>
        /// <param name="p_Name">the name of the attribute</param>
        /// <returns>the int value of the attribute</returns>
        public static int GetAttribAsInt(XmlElement p_Node, string p_Name)
        {
            string s = p_Node.GetAttribute(p_Name);
            return ParseInt(s);
        }

        /// <summary>
        /// Get the XMlElement attribute as a float
        /// </summary>
        /// <param name="p_Node">the xmlelement to get the attribute from</param>
        /// <param name="p_Name">the name of the attribute</param>
        /// <returns>the float value of the attribute</returns>
        public static float GetAttribAsFloat(XmlElement p_Node, string p_Name)
        {
            string s = p_Node.GetAttribute(p_Name);
            return ParseFloat(s);
        }

        /// <summary>
        /// Get the XMlElement attribute as a bool
        /// </summary>
        /// <param name="p_Node">the xmlelement to get the attribute from</param>
        /// <param name="p_Name">the name of the attribute</param>
        /// <returns>the bool value of the attribute</returns>
        public static bool GetAttribAsBool(XmlElement p_Node, string p_Name)
        {
            // Only "true" or "1", in any case, give true; a missing attribute gives false.
            string s = "";
            if (p_Node.HasAttribute(p_Name))
            {
                s = p_Node.GetAttribute(p_Name).ToLower();
            }

            return s == "true" || s == "1";
        }

        /// <summary>
        /// Get the XMlElement attribute as a Vector2
        /// </summary>
        /// <param name="p_Node">the xmlelement to get the attribute from</param>
        /// <param name="p_Name">the name of the attribute</param>
        /// <returns>the Vector2 value of the attribute</returns>
        public static Vector2 GetAttribAsVector2(XmlElement p_Node, string p_Name)
        {
            string s = p_Node.GetAttribute(p_Name);
            return ParseVector2(s);
        }
        #endregion

        #region Debug

        /// <summary>
        /// Makes the program's own folder the working folder, so the params and level files are
        /// found wherever the program is started from.
        /// </summary>
        public static void SetCWD()
        {
            Directory.SetCurrentDirectory(GetBinPath());
        }

        /// <summary>
        /// The program's folder, ending with a separator.
        /// </summary>
        public static string GetBinPath()
        {
            return AppContext.BaseDirectory;
        }

        public static void StartTrace()
        {
            TraceInfo("-------------------------------- Starting ArkX");
        }

        /// <summary>
        /// Appends the message, as a line, to trace.html in the working folder.
        /// </summary>
        public static void Trace(string p_Msg)
        {
            File.AppendAllText("trace.html", p_Msg + Environment.NewLine);
        }

        public static void TraceError(string p_Msg)
        {
            Trace("<font color=red>" + p_Msg + "</font>");
        }

        public static void TraceInfo(string p_Msg)
        {
            Trace("<font color=black>" + p_Msg + "</font>");
        }
        #endregion

        #region Screen

        /// <summary>
        /// Computes the text scale and the sprite transform from the screen size
        /// </summary>
        public static void Init()
        {
            // Scale factors map the game's 1100x900 layout onto the viewport: an 800-pixel-high
            // viewport gives y_scale of about 0.89.
            float x_scale = GetScreenWidth() / 1100.0f;
            float y_scale = GetScreenHeight() / 900.0f;
            AXHelper.TextScale = new Vector2(20.0f / 22.0f, 20.0f / 22.5f);

            // The 50-unit translation is applied before the scale, so the margin is scaled along
            // with the rest.
            g_SpriteTransform = Matrix.CreateTranslation(50.0f, 50.0f, 0.0f);
            g_SpriteTransform *= Matrix.CreateScale(x_scale, y_scale, 1.0f);
        }

        public static int GetScreenWidth()
        {
            return AXObject.m_GfxMgr.GraphicsDevice.Viewport.Width;
        }

        public static int GetScreenHeight()
        {
            return AXObject.m_GfxMgr.GraphicsDevice.Viewport.Height;
        }

        public static Matrix GetSpriteTransform()
        {
            return g_SpriteTransform;
        }
        #endregion

    }
}
