/*
 * Draws a full-screen background sprite, either as a plain tinted sprite or through a 2D shader
 * effect that receives the time, the tint colours and extra textures. LoadFromXml fills the
 * configuration fields from an XML element and turns "random" or empty names into generated
 * content names. LoadContent then loads the shared noise volume, creates a render target the size
 * of the back buffer, and loads the alternate image. The alternate image loads only when a name is
 * set, which by default happens through LoadFromXml, so LoadFromXml must run before LoadContent.
 */
namespace ArkX
{
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Xml;
   
    public class AXBackGround : AXSprite
    {
        /// <summary>
        /// Shared by every instance and loaded only by the first LoadContent call that finds it
        /// null.
        /// </summary>
        protected static Texture3D g_NoiseTexture;

        protected RenderTarget2D m_RenderTarget2D;
        /// <summary>
        /// When set, Draw binds this texture to texture slot 3 for the effect.
        /// </summary>
        protected Texture2D m_LastTexture;

        protected Texture2D m_AltTexture;
        protected Color m_AltColor = Color.Black;
        protected string m_AltFileName = "";

        protected string m_3DEffectName = "";
        protected string m_3DObjectName = "obj_001";
        /// <summary>
        /// Used as the fallback whenever the XML gives a scale of zero or less.
        /// </summary>
        protected float m_ObjectScale = 0.1f;

        public AXBackGround()
        {
            m_FGColor = Color.White;
            m_Position = new Vector4(0, 0, 1000, 800);
        }

        public override bool LoadContent()
        {
            if (g_NoiseTexture == null)
            {
              g_NoiseTexture = m_ContentMgr.Load<Texture3D>("textures\\NoiseVolume");
            }
            PresentationParameters PP = m_GfxMgr.GraphicsDevice.PresentationParameters;
            // Matches the back buffer's width, height and display format, with one mip level.
            m_RenderTarget2D = new RenderTarget2D(m_GfxMgr.GraphicsDevice, PP.BackBufferWidth, PP.BackBufferHeight, 1, m_GfxMgr.GraphicsDevice.DisplayMode.Format);
            // An empty name leaves m_AltTexture null, so Draw does not touch texture slot 1.
            if (m_AltFileName != "")
            {
              m_AltTexture = m_ContentMgr.Load<Texture2D>("textures\\" + m_AltFileName);
            }

            return base.LoadContent();
        }


        public override void Draw(GameTime p_GT)
        {
            // Converts total game time to seconds for xTime; for example, 2500 ms becomes 2.5.
            float elapsedTime = (float) p_GT.TotalGameTime.TotalMilliseconds;
            elapsedTime /= 1000;

            // The screen is cleared before the texture check, so a missing texture still gives a
            // black frame.
            m_GfxMgr.GraphicsDevice.Clear(Color.Black);

            if (m_Texture == null)
            {
                return;
            }

            if (m_Effect == null)
            {
              m_Sprite.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.BackToFront, SaveStateMode.None, m_Transform);
              m_Sprite.Draw(m_Texture, Position, m_FGColor);
              m_Sprite.End();
              return;
            }

            // Slots 1 and 3 are set only when their textures exist; otherwise they keep whatever
            // was bound before.
            if (m_AltTexture != null)
            {
                m_GfxMgr.GraphicsDevice.Textures[1] = m_AltTexture;
            }
            if (m_LastTexture != null)
            {
                m_GfxMgr.GraphicsDevice.Textures[3] = m_LastTexture;
            }
            m_GfxMgr.GraphicsDevice.Textures[2] = g_NoiseTexture;

            m_Effect.Parameters["xTime"].SetValue(elapsedTime);
            m_Effect.Parameters["xTint"].SetValue(m_FGColor.ToVector4());
            m_Effect.Parameters["xBGTint"].SetValue(m_BGColor.ToVector4());

            // Immediate mode applies the sprite batch's device state at Begin, so the pass begun
            // afterwards replaces its shaders for the draw that follows.
            m_Sprite.Begin( SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.None, m_Transform);
            m_Effect.Begin();

            m_Effect.CurrentTechnique.Passes[0].Begin();
            m_Sprite.Draw(m_Texture, Position, m_FGColor);
            m_Sprite.End();
            m_Effect.CurrentTechnique.Passes[0].End();

            m_Effect.End();
        }

        public bool LoadFromXml(XmlElement p_Node)
        {
            // A missing attribute reads as an empty string, so each field below gets "" unless a
            // rule replaces it.
            m_BGColor = AXHelper.ParseColor(p_Node.GetAttribute("color"));
            m_FGColor = AXHelper.ParseColor(p_Node.GetAttribute("tint"));

            m_AltColor = AXHelper.ParseColor(p_Node.GetAttribute("alt_tint"));
            m_FileName = p_Node.GetAttribute("img");

            m_AltFileName = p_Node.GetAttribute("alt_img");
            m_EffectName = p_Node.GetAttribute("effect2d");
            m_3DEffectName = p_Node.GetAttribute("effect3d");
            m_3DObjectName = p_Node.GetAttribute("object");

            m_ObjectScale = AXHelper.GetAttribAsFloat( p_Node, "object_scale");
            if (m_ObjectScale <= 0)
            {
                m_ObjectScale = 0.1f;
            }

            // "random" becomes a generated name such as "fx2d_007", and "none" becomes an empty
            // name; any other value, including empty, is kept as written.
            if (m_EffectName == "random") 
            {
                m_EffectName = Make2DEffectName();
            }
            else 
            if (m_EffectName == "none") 
            {
                m_EffectName = "";
            }

            if (m_3DEffectName == "random") 
            {
                m_3DEffectName = Make3DEffectName();
            }
            else
            if (m_3DEffectName == "none") 
            {
                m_3DEffectName = "";
            }

            // Unlike the effect names, the object and image names treat an empty value the same as
            // "random".
            if (m_3DObjectName == "random" || m_3DObjectName == "") 
            {
                m_3DObjectName = Make3DObjectName();
            }

            if (m_FileName == "random" || m_FileName == "") 
            {
                m_FileName = MakeBGName();
            }

            if (m_AltFileName == "random" || m_AltFileName == "") 
            {
                m_AltFileName = MakeBGName();
            }


            return true;
        }

        /// <summary>
        /// Formats the random index to three digits, so 7 gives "bg_007"; the range comes from the
        /// configured texture count.
        /// </summary>
        public static string MakeBGName()
        {
            int tmp = AXHelper.Rand(1, AXParams.Params.TexturesCount);
            string name = "bg_" + tmp.ToString("D3");
            
            return name;
        }

        /// <summary>
        /// Same scheme as MakeBGName with the "fx2d_" prefix, drawn from the 2D shader count.
        /// </summary>
        public static string Make2DEffectName()
        {
            int tmp = AXHelper.Rand(1, AXParams.Params.Shaders2DCount);
            string name = "fx2d_" + tmp.ToString("D3");
            
            return name;
        }

        /// <summary>
        /// Same scheme with the "fx3d_" prefix, drawn from the 3D shader count.
        /// </summary>
        public static string Make3DEffectName()
        {
            int tmp = AXHelper.Rand(1, AXParams.Params.Shaders3DCount);
            string name = "fx3d_" + tmp.ToString("D3");
            
            return name;
        }

        /// <summary>
        /// Same scheme with the "obj_" prefix, drawn from the model count.
        /// </summary>
        public static string Make3DObjectName()
        {
            int tmp = AXHelper.Rand(1, AXParams.Params.ModelsCount);
            string name = "obj_" + tmp.ToString("D3");
            
            return name;
        }

    }


}
