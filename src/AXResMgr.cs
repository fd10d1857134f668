/*
 * Loads and holds shared graphics resources, so other code reads them from public fields:
 * textures, a font, a 3D model with its effect, and a SpriteBatch. LoadContent fills every field
 * using the content manager and graphics device inherited from AXObject. It then marks the manager
 * as loaded, so later calls return at once.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ArkX
{
    public class AXResMgr : AXObject
    {
        /// <summary>
        /// Set only after every load has succeeded. If any Load throws, it stays false and the next
        /// call reloads everything from the start.
        /// </summary>
        public bool m_IsLoaded;

        public Texture2D m_PadTexture;
        public Texture2D m_PadVTexture;
        public Texture2D m_SinglePixelTexture;
        public Texture2D m_RankTexture;
        public Texture2D m_BlocCrackedTexture;
        public Texture2D m_BlocTexture;
        public SpriteFont m_SpriteFont;
        public SpriteBatch m_SpriteBatch;
        public Model m_BossModel;
        public Texture2D m_BlocsTexture;
        public Effect m_BossEffect;
        public Texture2D m_BallTexture;
        public Texture2D m_BallInvisibleTexture;
        public Texture2D m_VGradientTexture;
        public Texture2D m_VGradient2Texture;
        public Texture2D m_QuadGradientTexture;
        public Texture2D m_UnknownLevelTexture;
        public Texture2D m_BlocShadowTexture;
        public Texture2D m_HelpTexture;
        public Texture2D m_HelpTexture2;

        /// <summary>
        /// Always returns true; a failure surfaces as an exception from the content manager, not as
        /// a false result. Calls after a success do nothing, which keeps a single SpriteBatch
        /// alive.
        /// </summary>
        public bool LoadContent()
        {
            if (m_IsLoaded)
            {
                return true;
            }

            m_PadTexture = m_ContentMgr.Load<Texture2D>("textures\\pad_1");
            m_PadVTexture = m_ContentMgr.Load<Texture2D>("textures\\pad_1v");
            m_SinglePixelTexture = m_ContentMgr.Load<Texture2D>("textures\\single_pixel");
            m_RankTexture = m_ContentMgr.Load<Texture2D>("textures\\ranks");
            m_BlocCrackedTexture = m_ContentMgr.Load<Texture2D>("textures\\bloc_crack");
            m_BlocsTexture = m_ContentMgr.Load<Texture2D>("textures\\blocsrow");
            m_BlocTexture = m_ContentMgr.Load<Texture2D>("textures\\bloc_normal");
            m_BossModel = m_ContentMgr.Load<Model>("models\\obj_006");
            m_BossEffect = m_ContentMgr.Load<Effect>("shaders\\fx3d_002");
            m_BallTexture = m_ContentMgr.Load<Texture2D>("textures\\ball_1");
            m_BallInvisibleTexture = m_ContentMgr.Load<Texture2D>("textures\\ball_2");
            m_VGradientTexture = m_ContentMgr.Load<Texture2D>("textures\\vgradient");
            m_VGradient2Texture = m_ContentMgr.Load<Texture2D>("textures\\vgradient2");
            m_QuadGradientTexture = m_ContentMgr.Load<Texture2D>("textures\\quad_gradient");
            m_UnknownLevelTexture = m_ContentMgr.Load<Texture2D>("textures\\levels_scr\\unknown");
            m_BlocShadowTexture = m_ContentMgr.Load<Texture2D>("textures\\bloc_shadow");
            m_HelpTexture = m_ContentMgr.Load<Texture2D>("textures\\help");
            m_HelpTexture2 = m_ContentMgr.Load<Texture2D>("textures\\help2");

            m_SpriteFont = m_ContentMgr.Load<SpriteFont>("PlayersFont");

            // The SpriteBatch is bound to the graphics device, so the device must exist before
            // this method runs.
            m_SpriteBatch = new SpriteBatch(m_GfxMgr.GraphicsDevice);
            m_IsLoaded = true;
            return true;
        }
    }
}
