/*
 * Shows a two-page help screen over the main menu's background. When the frame is open and the
 * cooldown has reached zero, Update reads the pads: A on page 1 moves to page 2, B on page 2 goes
 * back to page 1, and B on page 1 closes the frame and returns to the main menu. Each page change
 * sets a 20-update cooldown so one press can't flip pages on successive updates. Draw picks the
 * help texture that matches the current page.
 */
namespace ArkX
{
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;


    public class AXHelpPage : AXUIFrame
    {

        /// <summary>
        /// Counted down once per Update call, so 20 means twenty updates before input is read
        /// again.
        /// </summary>
        protected int          m_ActionTimeOut;

        protected int          m_Page = 1;

        public AXHelpPage():base()
        {

            m_Title = "ArkX::How to Play";
            m_OpenPosition = new Vector4(10, 10, 980, 780 );

        }

        public override void Update(GameTime gameTime)
        {
            if (m_ActionTimeOut > 0)
            {
                m_ActionTimeOut -= 1;
            }

            if (IsOpened() && m_ActionTimeOut == 0)
            {
                // A only matters on page 1; on page 2 an A press falls through to the B check and
                // does nothing.
                if( AXController.WhoPressedAButton() != AXControllerType.NoOne && m_Page == 1)
                {
                    m_Page = 2;
                    m_ActionTimeOut = 20;
                }
                else if (AXController.WhoPressedBButton() != AXControllerType.NoOne)
                {
                    if (m_Page == 2)
                    {
                        m_Page = 1;
                        m_ActionTimeOut = 20;
                    }
                    else
                    {
                        // Closing only happens from page 1, so the page is already 1 the next time
                        // the frame opens.
                        Hide();
                        AXObject.m_Game.DispMainMenu();
                    }
                }

            }

            base.Update(gameTime);
        }

        public override void Activate()
        {
            // The cursor is turned on before the base activation runs.
            AXObject.m_Game.m_Cursor.Enabled = true;
            base.Activate();
        }


        public override void Draw(GameTime p_GT)
        {
            // The menu background is drawn first so the frame and the help image appear on top of
            // it.
            AXObject.m_Game.m_MainMenu.DrawBG(p_GT);
            
            base.Draw(p_GT);

            
            if (IsOpened())
            {
                BeginDraw();

                // Every help page is drawn into this same fixed rectangle inside the frame.
                Rectangle helpRect = new Rectangle(15, 45, 970, 742);

                if (m_Page == 1)
                {
                    m_Sprite.Draw(AXObject.m_Game.m_ResMgr.m_HelpTexture, helpRect, Color.White);
                }
                else
                {
                    m_Sprite.Draw(AXObject.m_Game.m_ResMgr.m_HelpTexture2, helpRect, Color.White);
                }


                EndDraw();
            }

        }
    }

}
