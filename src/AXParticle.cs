/*
 * Draws a short-lived sprite that fades out over a fixed number of Updates. Init loads one shared
 * texture and sprite batch, and LoadContent assigns both to each particle. Update lowers the
 * remaining life, scales alpha by it and caches the rectangle, and marks the particle Dead at
 * zero. Draw renders that cached rectangle and colour.
 */
#region Using Directives


using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

#endregion Using Directives

namespace ArkX
{
	public class AXParticle : AXSprite
	{
        #region Initialization

        public static SpriteBatch g_ParticleSprite = null; 
        public static Texture2D g_ParticleTexture = null;

        /// <summary>
        /// Must run before any particle's LoadContent, which copies these static fields.
        /// </summary>
        public static void Init()
        {
            g_ParticleTexture = AXObject.m_ContentMgr.Load<Texture2D>("textures\\particle");
            g_ParticleSprite = new SpriteBatch(AXObject.m_GfxMgr.GraphicsDevice);
        }
        #endregion Initialization

        #region Access

        /// <summary>
        /// m_Life is the total count of Updates and m_CurLife the count remaining. SetLife sets
        /// both.
        /// </summary>
        public int m_Life = 10;
        public int m_CurLife = 10;

        protected Rectangle m_CurPos;
        protected Color m_CurColor;

        public void SetLife(int p_Life)
        {
            m_Life = m_CurLife = p_Life;
        }

        #endregion Access

        #region Methods
        public override bool LoadContent()
        {
            m_Texture = g_ParticleTexture;
            m_Sprite = g_ParticleSprite;
            return true;
        }

        public override void Update(GameTime p_GT)
        {
            m_CurLife--;
            if (m_CurLife <= 0)
            {
                m_Status = AXObjectStatus.Dead;
                return;
            }

            // Alpha scales with the remaining life: life 10, 4 remaining and alpha 200 give 80.
            float _Ratio = m_CurLife;
            _Ratio /= m_Life;
            m_CurColor = new Color(m_FGColor.R, m_FGColor.G, m_FGColor.B, (byte)(m_FGColor.A * _Ratio));
            m_CurPos = Position;

            base.Update(p_GT);
        }

        public override void Draw(GameTime p_GT)
        {
            m_Sprite.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None, m_Transform);

            if (m_Texture != null)
            {
                m_Sprite.Draw(		// Draw the particle
                        m_Texture,       // Particle texture
                        m_CurPos,       // Position of particle
                        m_CurColor);    // Modulate particle color with its own alpha
	        }

            m_Sprite.End();
		}
        #endregion Methods
    }
}
