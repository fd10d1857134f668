/*
 * Holds every object of one board: it loads them from an XML file, steps and draws them each
 * frame, and decides when the board is won or lost. LoadLevel first calls ClearLevel, then reads
 * the file and registers each object through an Add method, which puts it both in its own typed
 * list and in the shared m_Objects list; RemoveObject takes it out of both. LoadContent must come
 * after LoadLevel, because it uses m_BackGround, which LoadLevel assigns, and loads content only
 * for objects already registered. Update handles pause and the get-ready countdown, then moves
 * objects, tests each pair for collision, drops dead objects and finally calls TestLevelCleared,
 * which may switch the game state. Bonus and explosion methods act on the current balls and
 * bricks.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Collections.Generic;
using System.Xml;

namespace ArkX
{
    /// <summary>
    /// This class represent a level
    /// </summary>
    public class AXLevel : AXObject
    {
        /// <summary>
        /// Copy of the pause screen's visibility, refreshed at the start of every Update; Draw
        /// reads it to decide whether to draw the pause screen, so it lags one frame behind a Show
        /// or Hide call.
        /// </summary>
        protected bool m_Paused;
        /// <summary>
        /// Set to true by ExplodeAll and back to false by ClearLevel.
        /// </summary>
        public bool m_IsExploding;
        public int m_LossCount;
        /// <summary>
        /// Both survival flags come from the "modifiers" element and are listed in the overlay
        /// sub-text.
        /// </summary>
        public bool m_SizeSurvival;
        public bool m_LightSurvival;
        /// <summary>
        /// Highest number of balls present at once since the last ClearLevel, raised by AddBall
        /// whenever the ball count passes it.
        /// </summary>
        public int m_BallsCountMax;
        // This is the background of the level (colored, gradient, image), can be animated
        public AXBackGround m_BackGround;
        
        // Level type (SIMPLE, BOSS, BATTLE, PUSH_BLOC_TO_OUT)
        public AXLevelType m_LevelType;

        // ****** Level Objects :
        // - Objects : all the objects
        // - BackGround : the background object (not a sprite)
        // - Ball : the ball object who is not a sprite
        // - Blocs : the blocs
        // - Pads : the players pad
        // - Bonus : the bonuses
        // - Bullets : the bullets
        // - Overlay : the shaded Background object
        // - DeadZones : Location where the ball is gone without life lost
        protected List<AXSprite> m_Objects = new List<AXSprite>();
        /// <summary>
        /// Every object in one of these typed lists is also in m_Objects; the Add and Remove
        /// methods below keep the two in step, so objects should not be put into or taken out of
        /// these lists directly.
        /// </summary>
        public List<AXPad> m_Pads = new List<AXPad>();
        public List<AXBullet> m_Bullets = new List<AXBullet>();
        public List<AXBonus> m_Bonus = new List<AXBonus>();
        public List<AXBall> m_Balls = new List<AXBall>();
        public List<AXBrick> m_Blocs = new List<AXBrick>();
        public List<AXDeadZone> m_DeadZones = new List<AXDeadZone>();
        /// <summary>
        /// The level owns these screen parts: LoadContent loads them, and Update and Draw step and
        /// render them alongside the game objects.
        /// </summary>
        protected AXUIInGame m_InGameUI = new AXUIInGame();
        public AXParticleEngine m_ParticleEngine = new AXParticleEngine();
        protected AXPauseScreen m_PauseScreen = new AXPauseScreen();
        protected AXOverlay m_Overlay = new AXOverlay();

        // A coeficient used to modify scoring (0 or -1 to dont modify)
        public int m_ModifiersCoef = 1;
        // Level id
        public int m_ID = 1;
        /// <summary>
        /// Game time, in whole seconds, before which another Start press cannot toggle pause; it
        /// starts at 0, so the first toggle is only held back by the get-ready period.
        /// </summary>
        protected int m_NextStart;
        /// <summary>
        /// Read from the "respawn" attribute of the "blocs" element.
        /// </summary>
        public int m_Respawn;
        // Default 4 minutes per levels
        public float m_Timeout = 240000;
        /// <summary>
        /// Timeout in milliseconds as loaded, kept because m_Timeout itself counts down during
        /// play.
        /// </summary>
        public float m_InitialTimeout = 240000;
        /// <summary>
        /// Recounted from zero on every running frame from breakable objects of exact type AXBrick;
        /// zero after a pass means a Simple level is cleared.
        /// </summary>
        protected int m_ValidBlocsCount;
        /// <summary>
        /// Milliseconds of get-ready time; ClearLevel sets it to 3000, so this initial 2000 is
        /// replaced before any level plays. While it is above zero, game objects do not move and
        /// Start presses are ignored.
        /// </summary>
        protected int m_GetReadyTimeout = 2000;

        // List of odds for each bonus to pop.
        protected List<AXBonusTypeOdds> m_BonusOdds = new List<AXBonusTypeOdds>();
        protected Color m_FGColor = Color.White;

        /// <summary>
        /// Level object constructor : Initialize object variables
        /// </summary>
        public AXLevel()
        {
            // Publishes this instance as the static current level; creating another AXLevel
            // replaces it for every object.
            AXObject.m_Level = this;
        }

        /// <summary>
        /// Empties all object lists and resets counters, overlay and pause frame; it also clears
        /// the players' bonuses through AXObject.m_Game, so the game must exist before this runs.
        /// m_BonusOdds is not cleared here; LoadLevel clears it.
        /// </summary>
        public void ClearLevel()
        {
            m_Objects.Clear();
            m_Bonus.Clear();
            m_Balls.Clear();
            m_Blocs.Clear();
            m_Pads.Clear();
            m_Bullets.Clear();
            m_DeadZones.Clear();
            m_ParticleEngine.Clear();
            m_ValidBlocsCount = 0;
            m_Timeout = 240;
            m_Paused = false;
            m_LossCount = 0;
            m_Overlay.Clear();
            // Each newly cleared level starts with three seconds of get-ready time.
            m_GetReadyTimeout = 3000;
            m_Overlay.m_Text = "";
            // Resetting to Simple means a file without a "type" attribute plays as a Simple level.
            m_LevelType = AXLevelType.Simple;
            AXObject.m_Game.m_Players.ClearBonuses();
            m_BallsCountMax = 0;
            m_PauseScreen.ResetFrame();
            m_IsExploding = false;
        }

        /// <summary>
        /// Chargement d'un niveau à partir de données XML
        /// </summary>
        /// <param name="p_FileName">Nom du fichier</param>
        /// <returns>True en cas de succès</returns>
        public bool LoadLevel(string p_FileName, int p_Id)
        {
            // Clearing happens before the file is opened, so a failed load still leaves an empty
            // level and returns false.
            ClearLevel();

            string l_Type;
            XmlDocument l_Doc = new XmlDocument();

            // An empty name loads "current.xml".
            if (p_FileName == "")
                p_FileName = "current.xml";

            // The path is relative to the working directory, under content/levels.
            p_FileName = System.IO.Path.Combine("content", "levels", p_FileName);
            try
            {
                // Only errors while reading or parsing the file are caught here; after this, the
                // "background", "deadzones", "bonuses", "player_pads", "modifiers" and "blocs"
                // elements are used without a null check and must be present, while "balls" and
                // "name" are optional.
                l_Doc.Load(p_FileName);
            }
            catch (Exception p_Ex)
            {
                AXHelper.TraceError(p_Ex.Message);
                return false;
            }

            // The id is set only once the file has loaded.
            m_ID = p_Id;

            XmlElement l_Root = l_Doc.DocumentElement;
            // Lecture des paramètres du niveau
            m_Timeout = AXHelper.GetAttribAsInt(l_Root, "timeout");
            // The attribute is in seconds and is turned into milliseconds: 90 gives 90000, and 0
            // or a negative value gives the default 240000, four minutes.
            if (m_Timeout <= 0)
                m_Timeout = 240000;
            else
                m_Timeout = m_Timeout * 1000;

            m_InitialTimeout = m_Timeout;

            if (l_Root.HasAttribute("type"))
                l_Type = l_Root.GetAttribute("type");
            else
                l_Type = "";

            // Enum.Parse ignores case here, so "boss" and "Boss" both work; a name that is not an
            // AXLevelType member throws ArgumentException, which is not caught.
            if (l_Type != "")
                m_LevelType = (AXLevelType) Enum.Parse(typeof(AXLevelType), l_Type, true); 

            // The sub-text is built in two lines: the rule for the level type, then the list of
            // modifiers added further down.
            m_Overlay.m_SubText = "Rules : ";
            switch (m_LevelType)
            {
                case AXLevelType.Simple:
                    m_Overlay.m_SubText += "Break all the blocs";
                    break;
                case AXLevelType.Boss:
                    m_Overlay.m_SubText += "Kill the boss";
                    break;
                case AXLevelType.PushBloc:
                    m_Overlay.m_SubText += "Push the blocs";
                    break;
                case AXLevelType.Battle:
                    m_Overlay.m_SubText += "Battle";
                    break;
            }

            // The level number is the last three characters of the file name without ".xml", so
            // "content/levels/level012.xml" gives "012" and then 12. The name needs at least three
            // characters before ".xml", or Substring throws.
            l_Type = p_FileName.Replace(".xml", "");
            // Substring(Length - 3, 3) takes the last three characters once ".xml" is removed;
            // ParseInt then drops leading zeros.
            l_Type = l_Type.Substring(l_Type.Length - 3, 3);
            int l_Nb = AXHelper.ParseInt(l_Type);
            l_Type = "";

            XmlElement l_Elem = (XmlElement)l_Root.SelectSingleNode("name");
            if (l_Elem != null)
                l_Type = l_Elem.InnerText;

            // Example titles are "Level #12" or, with a name element, "Level #12 : Ice Cave".
            m_Overlay.m_Text = "Level #" + l_Nb;
            if (l_Type != "")
                m_Overlay.m_Text += " : " + l_Type;

            // Couleur de fond :
            l_Elem = (XmlElement)l_Root.SelectSingleNode("background");
            // The background element is required; only type "3d_object" selects the 3D background,
            // any other value the plain one.
            if (l_Elem.GetAttribute("type") == "3d_object")
                m_BackGround = new AX3DBackground();
            else
                m_BackGround = new AXBackGround();

            m_BackGround.LoadFromXml(l_Elem);
            m_BackGround.m_Position.Z = 810;

            // Deadzone
            l_Elem = (XmlElement)l_Root.SelectSingleNode("deadzones");
            // Children are walked through NextSibling with an XmlElement cast, so every child must
            // be an element; a comment node between them makes the cast throw. The same holds for
            // each list read below.
            l_Elem = (XmlElement)l_Elem.FirstChild;

            while (l_Elem != null)
            {
                AXDeadZone l_DZ = new AXDeadZone();
                l_DZ.LoadFromXml(l_Elem);
                AddDeadzone(l_DZ);
                l_Elem = (XmlElement)l_Elem.NextSibling;
            }

            // Balls are optional in the file; without them, Update asks the pads to load a ball
            // once the get-ready time is over.
            l_Elem = (XmlElement)l_Root.SelectSingleNode("balls");
            if (l_Elem != null)
            {
                l_Elem = (XmlElement)l_Elem.FirstChild;
                while (l_Elem != null)
                {
                    AXBall l_Ball = new AXBall();
                    l_Ball.LoadFromXml(l_Elem);
                    AddBall(l_Ball);
                    l_Elem = (XmlElement)l_Elem.NextSibling;
                }
            }

            // les bonus
            l_Elem = (XmlElement)l_Root.SelectSingleNode("bonuses");
            l_Elem = (XmlElement)l_Elem.FirstChild;

            // The odds list is emptied here, since ClearLevel leaves it alone.
            m_BonusOdds.Clear();
            while (l_Elem != null)
            {
                AXBonusTypeOdds l_Bonus = new AXBonusTypeOdds();
                // The "value" attribute is this bonus's share in SelectRandBonus; the element name
                // itself must be an AXBonusType name with matching case.
                l_Bonus.Odds = AXHelper.GetAttribAsInt(l_Elem, "value");
                try
                {
                    l_Bonus.Type = (AXBonusType)Enum.Parse(typeof(AXBonusType), l_Elem.Name, false);
                }
                catch (Exception)
                {
                    // An element whose name is not a bonus type is skipped rather than failing the
                    // load.
                    l_Bonus = null;
                }

                if (l_Bonus != null)
                    m_BonusOdds.Add(l_Bonus);

                l_Elem = (XmlElement)l_Elem.NextSibling;
            }

            // les pads
            l_Elem = (XmlElement)l_Root.SelectSingleNode("player_pads");
            l_Elem = (XmlElement)l_Elem.FirstChild;

            while (l_Elem != null)
            {
                AXPad l_Pad = new AXPad();
                l_Pad.LoadFromXml(l_Elem);
                AddPad(l_Pad);
                l_Elem = (XmlElement)l_Elem.NextSibling;
            }

            // les modifiers
            l_Elem = (XmlElement)l_Root.SelectSingleNode("modifiers");
            // Values below 1 are raised to 1, so a missing, 0 or -1 coefficient all give 1.
            m_ModifiersCoef = AXHelper.GetAttribAsInt(l_Elem,"modifiers_coef");
            if (m_ModifiersCoef < 1)
                m_ModifiersCoef = 1;

            m_LightSurvival = AXHelper.GetAttribAsBool(l_Elem, "light_survival");
            m_SizeSurvival = AXHelper.GetAttribAsBool(l_Elem, "size_survival");

            // With both flags set, the second line reads "Modifiers : Light Survival, Size
            // Survival"; with neither, it reads "None".
            m_Overlay.m_SubText += "\nModifiers : ";
            if (m_LightSurvival)
            {
                m_Overlay.m_SubText += "Light Survival";
                if (m_SizeSurvival)
                    m_Overlay.m_SubText += ", Size Survival";
            }
            else if (m_SizeSurvival)
                m_Overlay.m_SubText += "Size Survival";
            else
                m_Overlay.m_SubText += "None";

            // les blocs
            l_Elem = (XmlElement)l_Root.SelectSingleNode("blocs");
            m_Respawn = AXHelper.GetAttribAsInt(l_Elem, "respawn");

            l_Elem = (XmlElement)l_Elem.FirstChild;
            while (l_Elem != null)
            {
                AXBrick l_Bloc = new AXBrick();
                l_Bloc.LoadFromXml(l_Elem);
                AddBloc(l_Bloc);
                l_Elem = (XmlElement)l_Elem.NextSibling;
            }

            // Link all the linked blocks
            foreach (AXBrick l_Brick in m_Blocs)
                l_Brick.FindLinkedBloc();

            return true;
        }

        /// <summary>
        /// Méthode mettant à jour tous les éléments du niveau
        /// </summary>
        /// <param name="p_GT">GameTime contenant le temps écoulé depuis la dernière mise à jour</param>
        /// <returns>True en cas de succès</returns>
        ///

        public bool Update(GameTime p_GT)
        {
            // first, update BackGround if any
            m_BackGround.Update(p_GT);

            // Update UI
            m_InGameUI.Update(p_GT);

            // Update sounds if any (loop Wizz in case of level battle for example)
            AXAudio.Instance.KeepPlaying();

            // Shade level 1 dims the board while paused; during get-ready, the branch below raises
            // it to 2.
            m_Paused = m_PauseScreen.IsVisible();
            m_Overlay.m_ShadeLevel = m_Paused?1:0;

            AXObject.m_Game.m_Players.Update(p_GT);

            // A press toggles pause only if the get-ready time is over and the game time has
            // passed m_NextStart.
            if (AXController.AnyonePressStart())
            {
                if (m_NextStart < p_GT.TotalGameTime.TotalSeconds && m_GetReadyTimeout <= 0)
                {
                    // The cast truncates, so a toggle at 65.4 s sets 67, and the next toggle is
                    // allowed once the time passes 67 s.
                    m_NextStart = (int)(p_GT.TotalGameTime.TotalSeconds + 2);

                    if (m_Paused)
                        m_PauseScreen.Hide();
                    else
                        m_PauseScreen.Show();
                }
            }

            // if someone leave the game, display the pause screen
            if (AXObject.m_Game.m_Players.IsAnyoneDisconnected() || !AXObject.m_Game.IsActive)
            {
                // Runs after the Start toggle, so while a player is disconnected or the window is
                // inactive, a Hide from Start is undone in the same frame and the pause screen
                // stays up.
                m_PauseScreen.Show();
            }

            // If Back is pressed, skip to Main Menu
            if (m_Paused)
            {
                // The level title stays on screen while paused during get-ready and is cleared
                // once that time is over.
                if (m_GetReadyTimeout <= 0)
                    m_Overlay.m_Text = "";

                // Back while paused leaves for the main menu at once and returns before the pause
                // screen is updated.
                if (AXController.AnyonePressBack())
                {
                    AXObject.m_Game.DispMainMenu();
                    return true;
                }
                m_PauseScreen.Update(p_GT);
            }
            else
            {
                // Milliseconds is only the millisecond part of the elapsed time, so a 16.7 ms
                // frame takes off 16, and 3000 ms lasts about 188 such frames; no game object
                // moves until it reaches zero or below.
                if (m_GetReadyTimeout > 0)
                {
                    m_GetReadyTimeout -= p_GT.ElapsedGameTime.Milliseconds;
                    m_Overlay.m_ShadeLevel = 2;
                }
                else
                {
                    // J'affiche le texte du level si en attente de quelque chose
                    m_Overlay.Update(p_GT);
                    m_Overlay.m_Text = "";

                    // The level clock runs only here, never while paused or during get-ready.
                    m_Timeout -= p_GT.ElapsedGameTime.Milliseconds;
                    m_ValidBlocsCount = 0;
                    int l_CountX;
                    for (int X = 0; X < m_Objects.Count; X++)
                    {
                        // Update the object
                        m_Objects[X].Update(p_GT);
                        // Est-ce un mur dont JE suis responsable
                        if (m_Objects[X].GetType() == typeof(AXBrick) && ((AXBrick)m_Objects[X]).IsBreakable())
                        {
                            m_ValidBlocsCount++;
                        }
                        // Each object is tested only against the ones after it, so each pair is
                        // tested once per frame, from the earlier object's side.
                        for (l_CountX = X + 1; l_CountX < m_Objects.Count; l_CountX++)
                        {
                            m_Objects[X].TestCollide(m_Objects[l_CountX], p_GT);
                        }

                        // A dead object is removed after its own collision tests; X-- makes the
                        // loop revisit this index, which now holds the next object.
                        if (m_Objects[X].m_Status == AXObjectStatus.Dead)
                        {
                            RemoveObject(m_Objects[X]);
                            X--;
                        }
                    }

                    // Update particle engine
                    m_ParticleEngine.Update(p_GT);

                    // Check if all players are dead. Must do that after players updates
                    if (m_Balls.Count == 0)
                    {
                        // With no ball left, pads are asked in list order to load one, and the
                        // first that accepts stops the search, so earlier pads go first.
                        for (int X = 0; X < m_Pads.Count; X++)
                        {
                            if (m_Pads[X].LoadBall())
                                break;
                        }
                    }
                    
                    // Checked after the objects, particles and ball reload, so it sees this
                    // frame's brick count and ball list.
                    TestLevelCleared();
                }
            }

            // Always returns true, both after leaving for the menu and after a normal frame.
            return true;
        }

        /// <summary>
        /// Affiche le rendu du niveau
        /// </summary>
        /// <param name="p_GT">GameTime correspondant à l'instant du rendu</param>
        public void Draw(GameTime p_GT)
        {
            // First pass background objects draw
            m_BackGround.FirstPassDraw(p_GT);
            // Every first pass runs before any real drawing; the real pass follows in layers, each
            // drawn over the last: background, brick shadows, particles, objects, overlay, in-game
            // UI, then the pause screen.
            for (int X = 0; X < m_Objects.Count; X++)
            {
                m_Objects[X].FirstPassDraw(p_GT);
            }
            m_InGameUI.FirstPassDraw(p_GT);
            if (m_Paused)
                m_PauseScreen.FirstPassDraw(p_GT);

            // Real draw, backgrounded
            m_BackGround.Draw(p_GT);

            // Draw all the shadows
            AXObject.m_Game.m_ResMgr.m_SpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None, AXHelper.GetSpriteTransform());
            // All shadows are drawn in their own sprite batch before any object, so no shadow is
            // drawn over a ball, pad or brick.
            for (int X = 0; X < m_Blocs.Count; X++)
            {
                m_Blocs[X].DrawShadow(p_GT);
            }
            AXObject.m_Game.m_ResMgr.m_SpriteBatch.End();

            // Draw particle engine
            m_ParticleEngine.Draw(p_GT);
            // Objects are drawn in insertion order; for a freshly loaded file that is dead zones,
            // balls, pads, then bricks, followed by objects added during play.
            for (int X = 0; X < m_Objects.Count; X++)
            {
                m_Objects[X].Draw(p_GT);
            }

            // Draw il overlay
            m_Overlay.Draw(p_GT);
            m_InGameUI.Draw(p_GT);
            if (m_Paused)
                m_PauseScreen.Draw(p_GT);
        }

        /// <summary>
        /// Chargement du contenu du niveau
        /// </summary>
        /// <returns>True en cas de chargement res</returns>
        public bool LoadContent()
        {
            // Load universes content
            m_BackGround.LoadContent();
            // These loads need m_BackGround, which exists only after LoadLevel.
            m_InGameUI.LoadContent();
            m_Overlay.LoadContent();
            m_PauseScreen.LoadContent();

            AXAudio.Instance.StartPlay(AXSoundEffect.Loop_02);

            // Puis les objets
            for (int X = 0; X < m_Objects.Count; X++)
            {
                // Only objects already in m_Objects get content here; LoadContent is not called on
                // objects added later by the methods in this class.
                m_Objects[X].LoadContent();
            }
            // The background's own foreground color is kept, set to transparent black, and then
            // faded back in over 30, while the UI fades from transparent to white.
            Color l_Color = m_BackGround.m_FGColor;

            m_BackGround.m_FGColor = new Color(0, 0, 0, 0);
            m_BackGround.FadeTo(l_Color, 30);
            m_InGameUI.m_FGColor = new Color(0, 0, 0, 0);
            m_InGameUI.FadeTo(Color.White, 30);

            return true;
        }

        /// <summary>
        /// Extract a randbonus from the list of odds fo this level
        /// </summary>
        /// <returns>A random bonus</returns>
        public AXBonus SelectRandBonus()
        {
            // Odds are added up in list order and the first bonus whose running total passes the
            // drawn value wins: with odds 10 and 20, values 0 to 9 give the first, 10 to 29 the
            // second, and 30 or more give null, so totals under 100 leave room for no bonus.
            int l_Total = 0;
            int l_RandVal = AXHelper.Rand(0, 100);

            for(int X=0;X<m_BonusOdds.Count;X++)
            {
                l_Total += m_BonusOdds[X].Odds;
                if (l_RandVal < l_Total)
                    return new AXBonus(m_BonusOdds[X].Type);
            }
            return null;
        }

        /// <summary>
        /// Apply a bonus modification to the other player
        /// </summary>
        /// <param name="p_From">The pad where the modification come from</param>
        /// <param name="p_Bonus">The bonus</param>
        public void ApplyBonusToOthers(AXPad p_From, AXBonusType p_Bonus)
        {
            // One bonus is made for each pad with a different owner, starting at the source pad's
            // center and flying to that pad; pads sharing the source's owner, including the
            // source, get nothing.
            foreach (AXPad l_Pad in m_Pads)
            {
                if (l_Pad.m_Owner != p_From.m_Owner)
                {
                    AXBonus l_Bonus = new AXBonus(p_Bonus);
                    l_Bonus.SetCenter(p_From.GetCenter());
                    l_Bonus.FlyToward(p_From, l_Pad);
                    AddBonus(l_Bonus);
                }
            }
        }

        /// <summary>
        /// Bonus modification function : SpeedUp
        /// </summary>
        public void BonusSpeedUp()
        {
            // Speed is scaled, then the direction vector is rescaled to it: speed 5 with factor
            // 1.2 becomes 6, and (3,4) becomes (0.6,0.8) times 6, so (3.6,4.8).
            int l_Count = m_Balls.Count;
            for (int X = 0; X < l_Count; X++)
            {
                AXBall l_Ball = m_Balls[X];
                l_Ball.m_Speed *= AXParams.Params.SpeedUpFactor;
                l_Ball.m_SpeedVect.Normalize();
                l_Ball.m_SpeedVect *= l_Ball.m_Speed;
            }
        }

        /// <summary>
        /// Bonus modification function : SpeedDown
        /// </summary>
        public void BonusSpeedDown()
        {
            // The same as BonusSpeedUp, with SpeedDownFactor in place of SpeedUpFactor.
            int l_Count = m_Balls.Count;
            for (int X = 0; X < l_Count; X++)
            {
                AXBall l_Ball = m_Balls[X];
                l_Ball.m_Speed *= AXParams.Params.SpeedDownFactor;
                l_Ball.m_SpeedVect.Normalize();
                l_Ball.m_SpeedVect *= l_Ball.m_Speed;
            }
        }

        /// <summary>
        /// Bonus modification function : Triple Ball
        /// </summary>
        public void BonusTripleBall()
        {
            // The limit is compared with the count before splitting, and the loop stops at that
            // count, so balls made here are not split again in the same call.
            int l_Count = m_Balls.Count;
            if (l_Count >= AXParams.Params.MaxBallsCount)
                return;

            for (int X = 0; X < l_Count; X++)
            {
                AXBall l_Ball = m_Balls[X];
                // Only balls not held on a pad are split; each gets two new balls at its position
                // with the same owners and speed, one heading along +X and one along +Y, while it
                // keeps its own course.
                if (l_Ball.m_IsTaped == false)
                {
                    AXBall l_Ball1 = new AXBall();
                    AXBall l_Ball2 = new AXBall();
                    l_Ball2.m_Position = l_Ball1.m_Position = l_Ball.m_Position;
                    l_Ball1.m_OwnerPad = l_Ball2.m_OwnerPad = l_Ball.m_OwnerPad;
                    l_Ball1.m_Owner = l_Ball2.m_Owner = l_Ball.m_Owner;
                    l_Ball1.m_LastTouch = l_Ball2.m_LastTouch = l_Ball.m_LastTouch + 5;

                    l_Ball1.m_Speed = l_Ball2.m_Speed = l_Ball.m_Speed;
                    l_Ball1.m_SpeedVect = new Vector2(l_Ball.m_Speed, 0);
                    l_Ball2.m_SpeedVect = new Vector2(0, l_Ball.m_Speed);
                    l_Ball2.Update(null);
                    l_Ball1.Update(null);

                    AddBall(l_Ball1);
                    AddBall(l_Ball2);
                }
            }
        }

        /// <summary>
        /// The rule for the level type decides a win first; only when that fails are the
        /// no-balls-and-no-lives and timeout loss conditions checked, so a win on the last frame
        /// still counts as a win.
        /// </summary>
        public void TestLevelCleared()
        {
            bool l_Cleared = false;

            switch (m_LevelType)
            {
                case AXLevelType.Battle:
                    l_Cleared = IsLevelBattleCleared();
                    break;

                case AXLevelType.Simple:
                    l_Cleared = IsLevelNormalCleared();
                    break;

                case AXLevelType.Boss:
                    l_Cleared = IsLevelBossCleared();
                    break;

                case AXLevelType.PushBloc:
                    l_Cleared = IsLevelPushBlocCleared();
                    break;
            }
            if (l_Cleared)
            {
                AXObject.m_Game.m_Players.StopWizz();
                //Level cleared
                if (AXObject.m_Game.GameState == AXGameState.PlayingSingle)
                {
                    // Level cleared
                    // Save some stats
                    AXObject.m_Game.m_Players.Get(0).ClearedLevels++;
                    // The time bonus is remaining milliseconds over 100, so 95000 ms left adds 950
                    // points.
                    AXObject.m_Game.m_Players.Get(0).Score += (int) (this.m_Timeout / 100);
                    foreach (AXBall l_Ball in m_Balls)
                    {
                        if (l_Ball.m_Owner != null)
                        {
                            // Each remaining ball with an owner gives that owner one life, capped
                            // at MaxLives, so two balls of one owner give two.
                            l_Ball.m_Owner.Lifes++;
                            if (l_Ball.m_Owner.Lifes > AXParams.Params.MaxLives)
                                l_Ball.m_Owner.Lifes = AXParams.Params.MaxLives;
                        }
                    }
                    // NextState is set before SetGameState in every branch.
                    AXObject.m_Game.m_Results.NextState = AXGameState.LoadingLevel;
                    AXObject.m_Game.SetGameState(AXGameState.LevelCleared, null);
                }
                else if (AXObject.m_Game.GameState == AXGameState.PlayingMulti)
                {
                    // Level battle cleared
                    AXObject.m_Game.m_Save.m_Data.m_MultiCount++;
                    // The multiplayer count is saved data, so it adds up across sessions until it
                    // reaches MultiMultiValue and the trophy is granted.
                    if (AXObject.m_Game.m_Save.m_Data.m_MultiCount >= AXParams.Params.MultiMultiValue)
                    {
                        AXObject.m_Game.m_TrophyMgr.GrantTrophy(AXTrophy.MultiMulti);
                    }
                    AXObject.m_Game.m_Results.NextState = AXGameState.LoadingLevel;
                    AXObject.m_Game.SetGameState(AXGameState.ResultsMulti, null);
                }
                else if (AXObject.m_Game.GameState == AXGameState.PlayingDebugLevel)
                {
                    // Level battle cleared
                    AXObject.m_Game.m_Results.NextState = AXGameState.Exiting;
                    // In debug play, a cleared level leads to the exit state instead of the next
                    // level.
                    AXObject.m_Game.SetGameState(AXGameState.LevelCleared, null);
                }
                // The results screen is activated as a win after any cleared branch.
                AXObject.m_Game.m_Results.Activate(true);
                return;
            }
            else if ((this.m_Balls.Count == 0 && AXObject.m_Game.m_Players.GetTotalLivesCount() == 0) || m_Timeout <= 0)
            {
                AXObject.m_Game.m_Players.StopWizz();

                // Last ball lost, level lost, or timeout
                if (AXObject.m_Game.m_Players.Count == 1)
                {
                    // One player means a plain loss followed by the main menu; with several
                    // players the results screen is shown as a win and the next level loads.
                    AXObject.m_Game.m_Results.NextState = AXGameState.MainMenu;
                    AXObject.m_Game.SetGameState(AXGameState.LevelLost, null);
                    AXObject.m_Game.m_Results.Activate(false);
                }
                else
                {
                    AXObject.m_Game.m_Results.NextState = AXGameState.LoadingLevel;
                    AXObject.m_Game.SetGameState(AXGameState.ResultsMulti, null);
                    AXObject.m_Game.m_Results.Activate(true);
                }
                if (AXObject.m_Game.GameState == AXGameState.PlayingDebugLevel)
                {
                    // Level battle cleared
                    AXObject.m_Game.m_Results.NextState = AXGameState.Exiting;
                    if (AXObject.m_Game.m_Players.Count > 1)
                        AXObject.m_Game.m_Results.Activate(true);
                    else
                        AXObject.m_Game.m_Results.Activate(false);
                }
            }
        }
        /// <summary>
        /// Cleared once no Boss brick still has Normal status; a level with no Boss bricks counts
        /// as cleared at once.
        /// </summary>
        public bool IsLevelBossCleared()
        {
            foreach (AXBrick l_Brick in this.m_Blocs)
            {
                if (l_Brick.m_Type == AXBlocType.Boss && l_Brick.m_Status == AXObjectStatus.Normal)
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Cleared only when no ball is in play and no player has a life left.
        /// </summary>
        public bool IsLevelBattleCleared()
        {
            if (m_Balls.Count > 0)
                return false;
            if (AXObject.m_Game.m_Players.GetTotalLivesCount() == 0)
                return true;
            return false;
        }
        /// <summary>
        /// Every PushBloc brick must touch a PushBlocIn zone; zones are scanned in list order, and
        /// touching a PushBlocOut zone before an In zone is reached fails the level. A level with
        /// no PushBloc bricks counts as cleared.
        /// </summary>
        public bool IsLevelPushBlocCleared()
        {
            bool l_Ret = true;
            foreach (AXBrick l_Brick in this.m_Blocs)
            {
                if (l_Brick.m_Type == AXBlocType.PushBloc)
                {
                    l_Ret = false;
                    foreach (AXDeadZone l_DZone in m_DeadZones)
                    {
                        if (l_DZone.m_Type == AXDeadZoneType.PushBlocOut && l_DZone.Collide(l_Brick))
                            return false;
                        if (l_DZone.m_Type == AXDeadZoneType.PushBlocIn && l_DZone.Collide(l_Brick))
                            l_Ret = true;
                        if (l_Ret == true)
                            break;
                    }
                    if (l_Ret == false)
                        return false;
                }
            }

            return l_Ret;
        }

        /// <summary>
        /// Relies on Update having recounted breakable bricks this frame.
        /// </summary>
        public bool IsLevelNormalCleared()
        {
            return (this.m_ValidBlocsCount == 0);
        }

        // Implementation of some basic add and remove functions
        // to register objects into object list
        public void AddBall(AXBall p_Obj)
        {
            // Each addition may raise the peak ball count, so splits and reloads are counted too.
            m_Balls.Add(p_Obj);
            if (m_Balls.Count > m_BallsCountMax)
                m_BallsCountMax = m_Balls.Count;
            m_Objects.Add(p_Obj);
        }
        public void AddBloc(AXBrick p_Obj)
        {
            m_Blocs.Add(p_Obj);
            m_Objects.Add(p_Obj);
        }
        public void AddBonus(AXBonus p_Obj)
        {
            m_Bonus.Add(p_Obj);
            m_Objects.Add(p_Obj);
        }
        public void AddPad(AXPad p_Obj)
        {
            m_Pads.Add(p_Obj);
            m_Objects.Add(p_Obj);
        }
        public void AddBullet(AXBullet p_Obj)
        {
            m_Bullets.Add(p_Obj);
            m_Objects.Add(p_Obj);
        }
        public void AddDeadzone(AXDeadZone p_Obj)
        {
            m_DeadZones.Add(p_Obj);
            m_Objects.Add(p_Obj);
        }
        /// <summary>
        /// Each Remove method takes the object out of its typed list and out of m_Objects.
        /// </summary>
        public void RemoveBall(AXBall p_Obj)
        {
            m_Balls.Remove(p_Obj);
            m_Objects.Remove(p_Obj);
        }
        public void RemoveBloc(AXBrick p_Obj)
        {
            m_Blocs.Remove(p_Obj);
            m_Objects.Remove(p_Obj);
        }
        public void RemoveBonus(AXBonus p_Obj)
        {
            m_Bonus.Remove(p_Obj);
            m_Objects.Remove(p_Obj);
        }
        public void RemovePad(AXPad p_Obj)
        {
            m_Pads.Remove(p_Obj);
            m_Objects.Remove(p_Obj);
        }
        public void RemoveBullet(AXBullet p_Obj)
        {
            m_Bullets.Remove(p_Obj);
            m_Objects.Remove(p_Obj);
        }
        public void RemoveDeadzone(AXDeadZone p_Obj)
        {
            m_DeadZones.Remove(p_Obj);
            m_Objects.Remove(p_Obj);
        }
        /// <summary>
        /// Dispatches on the exact runtime type; only these six types are handled, and for any
        /// other type, subclasses included, nothing is removed.
        /// </summary>
        public void RemoveObject(AXSprite p_Obj)
        {
            if (p_Obj.GetType() == typeof(AXDeadZone))
            {
                RemoveDeadzone((AXDeadZone)p_Obj);
            }
            else if (p_Obj.GetType() == typeof(AXBullet))
            {
                RemoveBullet((AXBullet) p_Obj);
            }
            else if (p_Obj.GetType() == typeof(AXPad))
            {
                RemovePad((AXPad) p_Obj);
            }
            else if (p_Obj.GetType() == typeof(AXBonus))
            {
                RemoveBonus((AXBonus)p_Obj);
            }
            else if (p_Obj.GetType() == typeof(AXBrick))
            {
                RemoveBloc((AXBrick)p_Obj);
            }
            else if (p_Obj.GetType() == typeof(AXBall))
            {
                RemoveBall((AXBall)p_Obj);
            }
        }

        /// <summary>
        /// Make things happen around bomb explode
        /// </summary>
        /// <param name="p_Center">Bomb center</param>
        /// <param name="p_Radius">Explode radius</param>
        /// <param name="p_Damage">Damage (not radius related)</param>
        public void Explode(Vector2 p_Center, int p_Radius, int p_Damage, AXBall p_Ball)
        {
            // The particle amount comes from the radius shifted right by 3, so a radius of 80
            // gives 10.
            m_ParticleEngine.EmitBomb(p_Center, p_Radius >> 3);
            Vector2 l_CornerDist;
            for (int X = 0; X < m_Blocs.Count; X++)
            {
                AXBrick l_Bloc = m_Blocs[X];
                if (l_Bloc.IsBreakable())
                {
                    // The distance is measured to the nearest point of the brick, using Z and W of
                    // m_Position as its width and height: a 40 by 20 brick centered at (100,50)
                    // and a bomb at (130,50) give offsets 30-20=10 and 0-10, raised to 0, so a
                    // distance of 10.
                    l_CornerDist = l_Bloc.GetCenter();
                    l_CornerDist -= p_Center;
                    l_CornerDist.X = Math.Abs(l_CornerDist.X);
                    l_CornerDist.Y = Math.Abs(l_CornerDist.Y);
                    l_CornerDist.X -= l_Bloc.m_Position.Z / 2;
                    l_CornerDist.Y -= l_Bloc.m_Position.W / 2;
                    if (l_CornerDist.X < 0)
                        l_CornerDist.X = 0;
                    if (l_CornerDist.Y < 0)
                        l_CornerDist.Y = 0;
                    float l_Dist = l_CornerDist.Length();
                    if (l_Dist <= p_Radius)
                    {
                        l_Bloc.m_LastBall = p_Ball;
                        if (p_Ball != null)
                            l_Bloc.m_LastPad = p_Ball.m_OwnerPad;
                        // Farther bricks are hit later: the delay is the distance over 8, so a
                        // distance of 10 gives 1 and a distance of 80 gives 10.
                        l_Bloc.DelayDamage(p_Damage, (int)(l_Dist/8));
                    }
                }
            }
        }

        /// <summary>
        /// Make all the breakable blocs explode
        /// </summary>
        /// <param name="p_Pad">Pad who triggered the explosion</param>
        public void ExplodeAll(AXPad p_Pad)
        {
            // Every breakable brick is turned into an Exploding one and given one more damage
            // point than it has life left.
            m_IsExploding = true;
            for (int X = 0; X < m_Blocs.Count; X++)
            {
                AXBrick l_Brick = m_Blocs[X];
                if (l_Brick.IsBreakable())
                {
                    l_Brick.m_Type = AXBlocType.Exploding;
                    Vector2 l_CornerDist = l_Brick.GetCenter();
                    // The delay grows with the distance from the point (400,400): a brick centered
                    // at (460,480) is 100 away and gets a delay of 5.
                    l_CornerDist.X = Math.Abs(l_CornerDist.X - 400);
                    l_CornerDist.Y = Math.Abs(l_CornerDist.Y - 400);
                    l_Brick.m_LastPad = p_Pad;
                    l_Brick.DelayDamage(l_Brick.m_Life +1, (int)(l_CornerDist.Length() / 20));
                }
            }
        }

        /// <summary>
        /// Animation involved in BonusScore
        /// </summary>
        public void LightUp()
        {
            // Passes the light-up effect on to the overlay.
            m_Overlay.LightUp();
        }
        /// <summary>
        /// A lower rank is better, and a negative stored rank means none has been recorded yet;
        /// after updating it, the next level id is unlocked and the game's next-level counter goes
        /// up by one.
        /// </summary>
        public void SaveStats(int p_Rank)
        {
            AXLevelInfo l_Level = AXObject.m_Game.m_Save.GetOrCreateLevelInfo(this.m_ID);
            if (l_Level == null)
                return ;
            if (l_Level.m_BestRank < 0)
                l_Level.m_BestRank = p_Rank;
            else
            {
                if (p_Rank < l_Level.m_BestRank)
                    l_Level.m_BestRank = p_Rank;
            }
            // The next level's record is made if needed, so it is unlocked even if it has never
            // been played.
            l_Level = AXObject.m_Game.m_Save.GetOrCreateLevelInfo(this.m_ID+1);
            if (l_Level != null)
                l_Level.m_Unlocked = true;
            AXObject.m_Game.m_NextLevel++;
        }
    }
}
