/*
 * Shows the trophy list as a UI frame. When opened it draws the name and description of trophies 0
 * through 10, gold for earned ones and faded for locked ones. Any Start, A or B press then closes
 * it and returns to the main menu. The main menu background is drawn and updated only while the
 * game state is TrophyRoom.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

namespace ArkX
{
    public class AXTrophyRoom : AXUIFrame
    {
        public AXTrophyRoom()
        {
            m_Title = "Trophy Room";
            m_OpenPosition.X = 10;
            m_OpenPosition.Y = 10;
            m_OpenPosition.Z = 980;
            m_OpenPosition.W = 780;
        }

        // overrides
        public override void Draw( GameTime p_GT )
        {
            Vector2 tPos = new Vector2(20,50);

            if ( m_Game.GameState == AXGameState.TrophyRoom )
                m_Game.m_MainMenu.DrawBG( p_GT );
            base.Draw( p_GT );

            if ( IsOpened() )
            {
                // Eleven trophy values are cast from ints. Each row takes 65 pixels, 25 below the
                // name and 40 below the description, so rows start at y 50, 115, 180 and so on.
                for ( int i = 0; i < 11; i++ )
                {
                    AXTrophy tT = (AXTrophy)i;
                    Color tColor = Color.Gold;
                    Color tDColor = new Color( 20, 20, 20, 230 );
                    // A locked trophy keeps its row but is drawn translucent.
                    if ( m_Game.m_Save.HasTrophy( tT ) == false )
                    {
                        tColor = new Color( 100, 120, 120, 100 );
                        tDColor = new Color( 20, 20, 20, 100 );
                    }

                    DrawString( m_Game.m_TrophyMgr.GetTrophyName( tT ), tPos, tColor );
                    tPos.Y += 25;
                    DrawString( " - " + m_Game.m_TrophyMgr.GetTrophyDescr( tT ), tPos, tDColor );
                    tPos.Y += 40;
                }
            }
        }

        public override void Update( GameTime p_GT )
        {
            if ( m_Game.GameState == AXGameState.TrophyRoom )
                m_Game.m_MainMenu.UpdateBG( p_GT );
            bool tPress = false;
            // Input is read only once the frame is opened, so presses before then are ignored.
            if ( IsOpened() )
            {
                
                if ( AXController.AnyonePressStart() )
                    tPress = true;
                if ( AXController.WhoPressedAButton() != AXControllerType.NoOne)
                    tPress = true;
                if ( AXController.WhoPressedBButton() != AXControllerType.NoOne)
                    tPress = true;

                if (tPress)
                {
                    m_Game.DispMainMenu();
                    Hide();
                }
            }
            base.Update( p_GT );
        }
    }
}
