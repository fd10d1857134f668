/*
 * A full-screen black overlay that darkens on light-survival levels and can show a title and
 * subtitle. Update adds darkness each frame; LightUp removes a large amount at once, and Clear
 * resets it to zero. Draw adds a fixed amount for the shade level, caps the total at 1, and skips
 * drawing entirely when nothing is dark.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ArkX
{

    /// <summary>
    /// Overlay class. Represents a dark overlay used in wall ligh level
    /// </summary>
    public class AXOverlay : AXSprite
    {

        public float m_DarkNess;
        public string m_Text = "";
        public string m_SubText = "";
        public int m_ShadeLevel;

        public override bool LoadContent()
        {
            // The texture comes from the resource manager, so that manager must be loaded first.
            m_Texture = AXObject.m_Game.m_ResMgr.m_SinglePixelTexture;
            // The rectangle is x, y, width, height, covering 800 by 800 from the origin.
            m_Position = new Vector4(0, 0, 800, 800);
            return base.LoadContent();
        }

        public override void Update(GameTime p_GT)
        {
            if (AXObject.m_Level.m_LightSurvival)
            {
                // Darkness grows by step times the level's modifier on each update and is capped
                // at 1 (opaque black).
                m_DarkNess += (AXParams.Params.LightSurvivalStep * AXObject.m_Level.m_ModifiersCoef);
                if (m_DarkNess > 1.0f)
                {
                    m_DarkNess = 1.0f;
                }
            }
            base.Update(p_GT);
        }

        public void LightUp()
        {
            // One LightUp undoes 100 updates of darkening: a step of 0.001 with a modifier of 1
            // removes 0.1.
            m_DarkNess -= ((AXParams.Params.LightSurvivalStep * 100) * AXObject.m_Level.m_ModifiersCoef);
            if (m_DarkNess < 0.0f)
            {
                m_DarkNess = 0.0f;
            }
        }

        public override void Draw(GameTime p_GT)
        {
            float dark = m_DarkNess;
            // Shade levels add fixed darkness on top; the sum is capped at 1 (black).
            if (m_ShadeLevel == 1)
            {
                // Shade level 1 adds 0.1 of darkness; level 2, below, adds 0.6.
                dark += 0.1f;                               
            }
            else if (m_ShadeLevel == 2)
            {
                dark += 0.6f;                        
            }

            if (dark > 1.0f) dark = 1.0f;

            // Nothing is drawn, not even the text, while the total darkness is zero or less.
            if (dark <= 0) return;
            // Darkness maps to alpha, so 0.5 gives alpha 127.
            m_FGColor = new Color(0, 0, 0, (byte)(dark * 255));
            base.Draw(p_GT);

            if (m_Text != "")
            {
                // The text uses its own sprite batch pass, after the overlay has been drawn.
                m_Sprite.Begin();
                m_Sprite.DrawString(AXObject.m_Game.m_ResMgr.m_SpriteFont, m_Text,
                    new Vector2(200.0f, 220),
                    Color.White, 0.0f, Vector2.Zero, 1.2f, SpriteEffects.None, 0.0f);
                m_Sprite.DrawString(AXObject.m_Game.m_ResMgr.m_SpriteFont, m_SubText,
                    new Vector2(200.0f, 260),
                    Color.LightGray, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);
                m_Sprite.End();
            }
        }

        public void Clear()
        {
            // Only the darkness is reset; the shade level and text stay as they are.
            m_DarkNess = 0.0f;
        }

    }
}
