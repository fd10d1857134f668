/*
 * Shows the splash image, fading it from black to full brightness and back over frame counts, then
 * hands control to the main menu; at the midpoint frame it asks the game to complete loading.
 */
namespace ArkX
{
    /// <summary>
    /// Class displaying the splash screen
    /// </summary>
    class AXSplashScreen : AXBackGround
    {
        /// <summary>
        /// The length in frames of each half of the fade, so the whole splash lasts twice this many
        /// frames.
        /// </summary>
        public int m_FadeTime = 60;

        /// <summary>
        /// Constructor
        /// </summary>
        public AXSplashScreen()
            : base()
        {
        }

        public override bool LoadContent()
        {
            m_FGColor = Microsoft.Xna.Framework.Graphics.Color.Black;
            m_FileName = "splash";
            
            return base.LoadContent();
        }

        public override void Update(Microsoft.Xna.Framework.GameTime p_GT)
        {
            float ShadeVal = 0;

            // With m_FadeTime at 60: frames 0 to 59 ramp up, frame 60 holds full brightness and
            // calls CompleteLoad, frames 61 to 119 ramp down, and from frame 120 on each call goes
            // to the main menu without advancing the counter.
            if (m_CurFrame < m_FadeTime)
            {
                ShadeVal = m_CurFrame;
            }
            else if (m_CurFrame >= m_FadeTime << 1)
            {
                // Once the fade-in/fade-out is complete, switch to main menu
                m_Game.DispMainMenu();
                return;
            }
            else if(m_CurFrame > m_FadeTime)
            {
                // We are fading out
                ShadeVal = m_FadeTime * 2 - m_CurFrame;
            }
            else
            {
                // This branch covers only the single frame equal to m_FadeTime, so CompleteLoad
                // runs once.
                ShadeVal = m_FadeTime;
                m_Game.CompleteLoad();
            }

            // Scales the shade to the range 0 to 1. Example: frame 90 gives (120 - 90) / 60 = 0.5.
            ShadeVal /= m_FadeTime;

            ++ m_CurFrame;

            // The image is drawn as an equal-grey tint, with black hiding it and white showing it
            // at full brightness.
            m_FGColor = new Microsoft.Xna.Framework.Graphics.Color(new Microsoft.Xna.Framework.Vector3(ShadeVal,ShadeVal,ShadeVal));

            base.Update(p_GT);
        }
    }
}
