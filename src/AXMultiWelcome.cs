/*
 * Drives the multiplayer join screen. Each frame it polls controllers: A adds that controller's
 * player, B removes it, START begins level loading once at least two players have joined, and BACK
 * returns to the main menu. Four AXPlayerIcon slots, tied to player indices 0–3, read the shared
 * player list every frame and show each player's colour and name, or a dim grey box for an empty
 * slot. The main menu's background is updated and drawn beneath, and the icons are drawn only
 * while the frame is opened.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

namespace ArkX
{
    public class AXPlayerIcon : AXSprite
    {
        protected int m_Id;
        public AXPlayerIcon(int p_X, int p_Y, int p_Id)
        {
            m_Position = new Vector4(p_X, p_Y, 200, 180);
            m_Id = p_Id;
            m_Texture = m_Game.m_ResMgr.m_BlocTexture;
        }
        public override void Update( GameTime p_GT )
        {
            // Looking the player up by index every frame lets the icon follow joins and leaves
            // without being rebuilt.
            AXPlayer tPlayer = m_Game.m_Players.Get( m_Id );
            if ( tPlayer != null )
            {
                m_FGColor = tPlayer.m_Color;
                m_Name = tPlayer.Name;
            }
            else
            {
                // An empty slot is drawn in translucent dark grey with no name.
                m_FGColor = new Color( 20, 20, 20, 120 );
                m_Name = "";
            }
            base.Update( p_GT );
        }

        public override void Draw( GameTime p_GT )
        {
            base.Draw( p_GT );
            if ( m_Name != "" )
                DrawString( m_Name, 30, 40, new Color( 0, 0, 0, 200 ) );
        }
    }
    public class AXMultiWelcome : AXUIFrame
    {
        protected SpriteFont m_SpriteFont;
        protected AXPlayerIcon m_Player1;
        protected AXPlayerIcon m_Player2;
        protected AXPlayerIcon m_Player3;
        protected AXPlayerIcon m_Player4;
        public AXGameState NextState = AXGameState.MainMenu;
        protected string m_SubText = "";

        public override bool LoadContent()
        {
            base.LoadContent();
            m_Title = "ArX::Multiplayers Battle";
            m_MainText = "Press A to join, B to cancel, BACK to return to the main menu \nand START to begin.";
            m_OpenPosition.X = 10;
            m_OpenPosition.Y = 10;
            m_OpenPosition.Z = 980;
            m_OpenPosition.W = 780;

            m_SpriteFont = m_Game.m_ResMgr.m_SpriteFont;

            // The slots form a 2×2 grid of 200×180 boxes, with columns at x 280 and 500 and rows
            // at y 200 and 400.
            m_Player1 = new AXPlayerIcon( 280, 200, 0 );
            m_Player2 = new AXPlayerIcon( 500, 200, 1 );
            m_Player3 = new AXPlayerIcon( 280, 400, 2 );
            m_Player4 = new AXPlayerIcon( 500, 400, 3 );
            m_Player1.LoadContent();
            m_Player2.LoadContent();
            m_Player3.LoadContent();
            m_Player4.LoadContent();

            return true;
        }
        public override void Update( GameTime p_GT )
        {
            m_Game.m_MainMenu.UpdateBG( p_GT );

            // All four button checks run in the same frame, so a controller that presses A and B
            // together is added and then removed.
            AXControllerType tType = AXController.WhoPressedAButton();
            if ( tType != AXControllerType.NoOne )
            {
                m_Game.m_Players.AddPlayer( tType );
            }
            tType = AXController.WhoPressedBButton();
            if ( tType != AXControllerType.NoOne )
            {
                m_Game.m_Players.RmPlayer( tType );
            }
            tType = AXController.WhoPressedStartButton();
            if ( tType != AXControllerType.NoOne )
            {
                // START from any controller starts the match only when two or more players are
                // listed; with fewer it is ignored.
                if ( m_Game.m_Players.Count >= 2 )
                {
                    Hide();
                    m_Game.SetGameState( AXGameState.LoadingLevel, null );
                }
            }
            tType = AXController.WhoPressedBackButton();
            if ( tType != AXControllerType.NoOne )
            {
                Hide();
                m_Game.DispMainMenu();
            }
            m_Player1.Update( p_GT );
            m_Player2.Update( p_GT );
            m_Player3.Update( p_GT );
            m_Player4.Update( p_GT );
            base.Update( p_GT );
        }
        public override void Draw( GameTime p_GT )
        {
            m_Game.m_MainMenu.DrawBG( p_GT );
            base.Draw( p_GT );
            // Icons stay hidden until the frame reports itself opened.
            if ( IsOpened() )
            {
                m_Player1.Draw( p_GT );
                m_Player2.Draw( p_GT );
                m_Player3.Draw( p_GT );
                m_Player4.Draw( p_GT );
            }
        }
    }
}
