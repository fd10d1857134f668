/*
 * Sets up the pause frame's background image, position, title and message text, then hands loading
 * over to the base frame.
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

    public class AXPauseScreen : AXUIFrame
    {

        public override bool LoadContent()
        {
            // These fields are set before base.LoadContent so the base call already sees them.
            m_FileName  = "single_pixel";
            m_OpenPosition = new Vector4(100, 300, 600, 200);
            m_Title = "Game Paused...";
            m_MainText = "Press start to resume, or back to give up and\nshamefully return to the main menu.";
            
            return base.LoadContent();
        }

    }

}
