/*
 * Runs the game as a state machine over a set of screen objects. The constructor reads the params
 * file and hands the content and graphics managers, and this game, to AXObject before any screen
 * exists. Initialize builds every screen but loads only the splash; CompleteLoad loads the
 * resource manager and then the rest. Update and Draw switch on m_GameState, and the trophy
 * manager and cursor run after the current screen on every frame. SetGameState moves activation
 * from one frame to the next.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace ArkX
{
    /// <summary>
    /// Main program class
    /// </summary>
    public class AXGame : Microsoft.Xna.Framework.Game
    {
        //XNA Stuffs
        GraphicsDeviceManager graphics;
        /// <summary>
        /// MainController is the pad AXSave uses when it reopens the storage selector after a
        /// failed save.
        /// </summary>
        public bool IsMainControllerUsable = false;
        public PlayerIndex MainController;

        //ArkX Stuffs
        public AXPlayersPool m_Players = new AXPlayersPool();
        AXAudio audio = new AXAudio();

        AXLevel level;
        /// <summary>
        /// A non-empty value skips the splash and menus and goes straight to that level file.
        /// </summary>
        public string StartLevel = "";
        AXParams m_Params = null;
        public AXResMgr m_ResMgr = new AXResMgr();
        public AXSave m_Save = new AXSave();
        AXGameState m_GameState;
        /// <summary>
        /// The one-based number of the next single-player level, read when the state is
        /// LoadingLevel.
        /// </summary>
        public int m_NextLevel = 1;
        AXSplashScreen m_SplashScreen = null;
        public AXResults m_Results = null;
        public AXMultiWelcome m_MultiWelcome = null;
        public AXMainMenu m_MainMenu = null;
        public AXTrophyMgr m_TrophyMgr = null;
        public AXTrophyRoom m_TrophyRoom = null;
        public AXSingleWelcome m_SingleWelcome = null;
        public AXShop m_Shop = null;
        public AXHelpPage m_Help = null;
        public AXCursor m_Cursor = null;
        /// <summary>
        /// The frame activated by the last SetGameState call; it is deactivated by the next one.
        /// </summary>
        public AXObject m_GameStateFrame = null;
 
        GamerServicesComponent m_GSC;

        #region Accessors

        public AXGameState GameState
        {
            get { return this.m_GameState; }
            set { this.m_GameState = value; }
        }

        #endregion

        /// <summary>
        /// Default constructor
        /// </summary>
        public AXGame()
        {
            // The gamer services component is created first; it is added to Components and also
            // initialized and updated by hand below.
            m_GSC = new GamerServicesComponent(this);
            this.Components.Add(m_GSC);

            //XNA Stuffs
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";

            //ArkX Stuffs
            m_Params = new AXParams();
            // The params file is read from the working folder before the fullscreen flag below
            // reads AXParams.Params.
            m_Params.LoadFromFile("arkx_params.xml");

            // AXObject holds these as statics, and other objects reach the game through
            // AXObject.m_Game, so both must be set before any of them loads.
            AXObject.SetManagers(Content, graphics);
            AXObject.m_Game = this;

            //Configure Fullscreen
            graphics.IsFullScreen = AXParams.Params.UseFullScreen;
        }

        /// <summary>
        /// Shows the main menu
        /// </summary>
        public void DispMainMenu()
        {
            // Returns to the menu and activates it as the state's frame.
            SetGameState(AXGameState.MainMenu, m_MainMenu);
        }

        /// <summary>
        /// Switches to a new game state and activates the frame attached to it
        /// </summary>
        public void SetGameState(AXGameState p_GS, AXObject p_Frame)
        {
            // The cursor is disabled on every change, so a screen that wants it must enable it
            // again.
            m_Cursor.Enabled = false;
            // The old frame is deactivated before the new one is activated; a null frame is
            // allowed and just leaves no frame active.
            if (m_GameStateFrame != null)
            {
                m_GameStateFrame.Deactivate();
            }
            m_GameStateFrame = p_Frame;
            if (m_GameStateFrame != null)
            {
                m_GameStateFrame.Activate();
            }
            // The state changes last, after the frames have been swapped.
            m_GameState = p_GS;
        }

        /// <summary>
        /// Inits the XNA software/hardware objects needed for the game
        /// </summary>
        protected override void Initialize()
        {
            m_GSC.Initialize();

            //if Startlevel -> forward game state to loading level
            if (StartLevel != "")
            {
                AXHelper.TraceInfo("startlevel : " + StartLevel);
                // The debug state is chosen here; the level itself is loaded on the first Update.
                m_GameState = AXGameState.LoadingDebugLevel;
            }

            // Init reads the viewport size, so it needs the graphics device already set up.
            AXHelper.Init();
            m_SplashScreen = new AXSplashScreen();
            m_Results = new AXResults();
            m_MultiWelcome = new AXMultiWelcome();
            m_MainMenu = new AXMainMenu();
            m_TrophyRoom = new AXTrophyRoom();
            m_Shop = new AXShop();
            m_SingleWelcome = new AXSingleWelcome();
            m_Help = new AXHelpPage();
            m_Cursor = new AXCursor();
            // This flag marks this object as the cursor.
            m_Cursor.m_IsCursor = true;
            level = new AXLevel();
            m_TrophyMgr = new AXTrophyMgr();

            // Only the splash screen's content is loaded at this point; everything else waits for
            // CompleteLoad.
            m_SplashScreen.LoadContent();

            // A debug start has no splash screen to lead into CompleteLoad, so it loads everything
            // now.
            if (StartLevel != "")
            {
                CompleteLoad();
            }
        }

        /// <summary>
        /// Loads the content required for Ark X (minus the Resource manager)
        /// </summary>
        protected override void LoadContent()
        {
            // Initilializing static objects        
            AXBonus.InitTextures(AXObject.m_ContentMgr);
            // Static textures for bonuses, balls, bricks and bullets are loaded before the
            // screens.
            AXBall.InitTextures(AXObject.m_ContentMgr, AXObject.m_GfxMgr);
            AXBrick.InitTextures(AXObject.m_ContentMgr, AXObject.m_GfxMgr);
            AXBullet.InitTextures(AXObject.m_ContentMgr, AXObject.m_GfxMgr);

            m_MainMenu.LoadContent();
            m_Results.LoadContent();
            m_MultiWelcome.LoadContent();
            m_TrophyRoom.LoadContent();
            m_TrophyMgr.LoadContent();
            m_SingleWelcome.LoadContent();
            m_Shop.LoadContent();
            m_Help.LoadContent();
            m_Cursor.LoadContent();
        }

        /// <summary>
        /// Finishes initializing the program (RM)
        /// </summary>
        public void CompleteLoad()
        {
            // The resource manager loads before the screens and static textures that follow.
            m_ResMgr.LoadContent();
            LoadContent();
        }


        protected override void UnloadContent()
        {
        }

        protected override void Update(GameTime gameTime)
        {
            m_GSC.Update(gameTime);
            switch (m_GameState)
            {
                case AXGameState.SplashScreen:
                    m_SplashScreen.Update(gameTime);
                    break;
                case AXGameState.MainMenu:
                    // While the main menu shows, the trophy room is updated alongside it.
                    m_TrophyRoom.Update(gameTime);
                    m_MainMenu.Update(gameTime);
                    break;
                case AXGameState.LoadingDebugLevel:
                    // Debug levels always run with one Mouse player, steered with pad one, and level id -1.
                    m_Players.AddPlayer(AXControllerType.Mouse);
                    // The name is used as the file as given; the id is -1.
                    level.LoadLevel(StartLevel, -1);
                    level.LoadContent();
                    // Moving to the playing state right away makes the load happen only once.
                    m_GameState = AXGameState.PlayingDebugLevel;
                    break;
                case AXGameState.StartSingle:
                    // Show is called on every frame of this state, before the update.
                    m_SingleWelcome.Show();
                    m_SingleWelcome.Update(gameTime);
                    break;
                case AXGameState.StartMulti:
                    m_MultiWelcome.Update(gameTime);
                    break;
                case AXGameState.LoadingLevel:
                    // The player count picks the level family; any count other than 1 to 4 leaves
                    // the state unchanged.
                    if (m_Players.Count == 1)
                    {
                        int lvl = m_NextLevel;
                        if (lvl <= AXParams.Params.SingleLevelsCount)
                        {
                            // Levels 37 and above also need the code "level" plus the number, such
                            // as "level37"; without it the game returns to the menu.
                            if (lvl >= 37 && !m_Save.IsCodeUnlocked("level" + lvl.ToString()))
                            {
                                DispMainMenu();
                            }
                            else
                            {
                                // D3 pads the number to three digits, so level 5 loads
                                // "single_005.xml".
                                level.LoadLevel("single_" + lvl.ToString("D3") + ".xml", lvl);
                                level.LoadContent();
                                m_GameState = AXGameState.PlayingSingle;
                            }
                        }
                        else
                        {
                            // Once the number passes SingleLevelsCount, play goes back to the main
                            // menu.
                            DispMainMenu();
                        }
                    }
                    else if (m_Players.Count == 2)
                    {
                        m_Players.ResetScore();
                        // Rand includes both bounds, so with 5 levels any of 1 to 5 can be drawn.
                        int lvl = AXHelper.Rand(1, AXParams.Params.MultiLevelsCount2P);
                        // Without the "2p" code the draw is shifted down and held at 1: with 5
                        // levels, draws 1 and 2 both give 1 and level 5 is never chosen.
                        if (!m_Save.IsCodeUnlocked("2p"))
                        {
                            lvl--;
                            if (lvl <= 0)
                            lvl = 1;
                        }
                        level.LoadLevel("multi2_" + lvl.ToString("D3") + ".xml", lvl);
                        level.LoadContent();
                        m_GameState = AXGameState.PlayingMulti;
                    }
                    else if (m_Players.Count == 3)
                    {
                        m_Players.ResetScore();
                        // Three-player levels have no lock code.
                        int lvl = AXHelper.Rand(1, AXParams.Params.MultiLevelsCount3P);
                        level.LoadLevel("multi3_" + lvl.ToString("D3") + ".xml", lvl);
                        level.LoadContent();
                        m_GameState = AXGameState.PlayingMulti;
                    }
                    else if (m_Players.Count == 4)
                    {
                        m_Players.ResetScore();
                        int lvl = AXHelper.Rand(1, AXParams.Params.MultiLevelsCount4P);
                        // The same shift as for two players, keyed on the "4p" code.
                        if (!m_Save.IsCodeUnlocked("4p"))
                        {
                            lvl--;
                            if (lvl <= 0)
                            lvl = 1;
                        }
                        level.LoadLevel("multi4_" + lvl.ToString("D3") + ".xml", lvl);
                        level.LoadContent();
                        m_GameState = AXGameState.PlayingMulti;
                    }
                    break;
                case AXGameState.PlayingSingle:
                case AXGameState.PlayingMulti:
                case AXGameState.PlayingDebugLevel:
                    // All three playing states share the level's update; only the state value
                    // differs between them.
                    level.Update(gameTime);
                    break;
                case AXGameState.LevelCleared:
                case AXGameState.LevelLost:
                case AXGameState.ResultsMulti:
                    // Cleared, lost and multiplayer results all use the results screen.
                    m_Results.Update(gameTime);
                    break;
                case AXGameState.Exiting:
                    // QuitGame saves before calling Exit.
                    QuitGame();
                    break;
                case AXGameState.TrophyRoom:
                    m_TrophyRoom.Show();
                    m_TrophyRoom.Update(gameTime);
                    break;
                case AXGameState.Shop:
                    m_Shop.Show();
                    m_Shop.Update(gameTime);
                    break;
                case AXGameState.Help:
                    m_Help.Show();
                    m_Help.Update(gameTime);
                    break;
            }
            // These run in every state, after the state's own screen.
            m_TrophyMgr.Update(gameTime);
            m_Cursor.Update(gameTime);

            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            switch (m_GameState)
            {
                case AXGameState.SplashScreen:
                    m_SplashScreen.Draw(gameTime);
                    break;
                case AXGameState.MainMenu:
                    // In the main menu state this also calls the trophy room's Update before
                    // drawing the menu.
                    m_TrophyRoom.Update(gameTime);
                    m_MainMenu.Draw(gameTime);
                    break;
                case AXGameState.PlayingSingle:
                case AXGameState.PlayingMulti:
                case AXGameState.PlayingDebugLevel:
                    level.Draw(gameTime);
                    break;
                case AXGameState.LevelCleared:
                case AXGameState.LevelLost:
                case AXGameState.ResultsMulti:
                    m_Results.Draw(gameTime);
                    break;
                case AXGameState.StartMulti:
                    // The multiplayer welcome is shown from Draw, while the single-player one is
                    // shown from Update.
                    m_MultiWelcome.Show();
                    m_MultiWelcome.Draw(gameTime);
                    break;
                case AXGameState.TrophyRoom:
                    m_TrophyRoom.Draw(gameTime);
                    break;
                case AXGameState.Shop:
                    m_Shop.Draw(gameTime);
                    break;
                case AXGameState.Help:
                    m_Help.Draw(gameTime);
                    break;
                case AXGameState.StartSingle:
                    m_SingleWelcome.Draw(gameTime);
                    break;
            }
            // Drawn last, so trophy notices and the cursor appear over the current screen.
            m_TrophyMgr.Draw(gameTime);
            m_Cursor.Draw(gameTime);
        }

        // Quitting sequence
        public void QuitGame()
        {
            // Save writes nothing in trial mode or while the save object is busy; the game exits
            // either way.
            m_Save.Save();
            Exit();
        }

    }
}
