/*
 * Draws floating text such as a score popup as a particle. It reuses the shared particle sprite
 * batch, rises at 0.4 per step, and draws its text in the fading colour computed by the base
 * Update.
 */
#region Using Directives


using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

#endregion Using Directives

namespace ArkX
{
	public class AXTextParticle : AXParticle
	{
        #region Access

        public string m_Text = "";

        #endregion Access

        #region Methods

        public override bool LoadContent()
        {
            // The particle sprite batch comes from AXParticle.Init, which must have run first.
            m_Texture = AXObject.m_Game.m_ResMgr.m_SinglePixelTexture;
            m_Sprite = AXParticle.g_ParticleSprite;
            m_Speed = 0.4f;
            m_SpeedVect.Y = -0.4f;
            return true;
        }

        public override void Draw(GameTime p_GT)
        {
            DrawString(m_Text, 0, 0, m_CurColor);
        }

        public override void Update(GameTime p_GT)
        {
            base.Update(p_GT);
        }

        #endregion Methods
    }
}
