/*
 * Renders a slowly tumbling 3D model into an off-screen render target each frame and keeps the
 * captured image in m_Texture for the base background to use. Update advances three angle counters
 * by fixed steps. Draw turns the counters into a world matrix and can first lay m_AltTexture
 * underneath with the sprite batch. It then sets each mesh effect's time, tint and matrices,
 * restores the previous render target and captures the result. LoadContent must run before the
 * first Draw, because it builds the view and projection matrices and loads the model.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

namespace ArkX {
	public class AX3DBackground : AXBackGround {
		/// <summary>
		/// The counters grow by 0.5, 0.7 and 0.2 per update and are divided by 100 in Draw, so X
		/// turns 0.005 radians per update; after 100 updates X is 50, which is 0.5 radians.
		/// </summary>
		public override void Update ( GameTime p_GT ) {
			m_Rotations.X += 0.5F;
			m_Rotations.Y += 0.7F;
			m_Rotations.Z += 0.2F;

			base.Update ( p_GT );
		}

		public override void Draw ( GameTime p_GT ) {
			// Total game time in milliseconds divided by 1000 gives seconds for the shader's
			// xTime; for example, 2500 ms becomes 2.5.
			float Seconds = (float)p_GT.TotalGameTime.TotalMilliseconds;
			Seconds = Seconds / 1000f;

			//Save the previous target and set a new one
			RenderTarget2D l_Prev = AXObject.m_GfxMgr.GraphicsDevice.GetRenderTarget ( 0 ) as RenderTarget2D;
         AXObject.m_GfxMgr.GraphicsDevice.SetRenderTarget ( 0, m_RenderTarget );
			AXObject.m_GfxMgr.GraphicsDevice.Clear ( ClearOptions.Target | ClearOptions.DepthBuffer,
				m_BGColor, 1.0f, 0 );
         
			//Set the world
			Matrix l_World =
				Matrix.CreateRotationY ( m_Rotations.Y / 100f ) * Matrix.CreateRotationX ( m_Rotations.X / 100f ) * Matrix.CreateRotationZ ( m_Rotations.Z / 100f );

			l_World *= Matrix.CreateScale ( m_ObjectScale );

			//Show the original texture
			if ( m_AltTexture != null ) {
				this.BeginDraw ( );
				// This rectangle is the destination of the sprite draw and spans from -50,-50 to
				// 1050,850.
				Rectangle l_SrcRect = new Rectangle ( -50, -50, 1100, 900 );
				m_Sprite.Draw ( m_AltTexture, l_SrcRect, m_BGColor );
				this.EndDraw ( );
			}

			// These states are set after the sprite pass, so the mesh always draws with depth
			// testing and culling, whatever that pass left behind.
			AXObject.m_GfxMgr.GraphicsDevice.RenderState.CullMode = CullMode.CullCounterClockwiseFace;
			AXObject.m_GfxMgr.GraphicsDevice.RenderState.DepthBufferEnable = true;
			AXObject.m_GfxMgr.GraphicsDevice.RenderState.DepthBufferWriteEnable = true;
			// m_Texture is replaced only after this frame's render, so slot 1 holds the image
			// captured by the previous Draw.
			AXObject.m_GfxMgr.GraphicsDevice.Textures[ 1 ] = m_Texture;

			//Draw all the meshes
			foreach ( ModelMesh l_Mesh in m_Model.Meshes ) {
				foreach ( Effect l_Efct in l_Mesh.Effects ) {
					l_Efct.Parameters[ "xTime" ].SetValue ( Seconds );
					l_Efct.Parameters[ "xTint" ].SetValue ( m_AltColor.ToVector4 ( ) );
					l_Efct.Parameters[ "xWorld" ].SetValue ( l_World );
					l_Efct.Parameters[ "xView" ].SetValue ( m_ViewMatrix );
					l_Efct.Parameters[ "xProjection" ].SetValue ( m_ProjMatrix );
				}
				l_Mesh.Draw ( );
			}

			//Resset the previous target
			AXObject.m_GfxMgr.GraphicsDevice.SetRenderTarget ( 0, l_Prev );

			//Build the texture
			m_Texture = m_RenderTarget.GetTexture ( );

			AXHelper.Init ( );
			base.Draw ( p_GT );
		}

		public override bool LoadContent ( ) {
			// The projection uses a 45 degree field of view and a near plane of 0.2 and a far
			// plane of 500; the camera sits at z 10, looks at the origin and has Y up.
			m_ProjMatrix = Matrix.CreatePerspectiveFieldOfView ( MathHelper.PiOver4,
				AXObject.m_GfxMgr.GraphicsDevice.Viewport.AspectRatio, 0.2f, 500.0f );
			m_ViewMatrix = Matrix.CreateLookAt ( new Vector3 ( 0, 0, 10 ), new Vector3 ( 0, 0, 0 ), new Vector3 ( 0, 1, 0 ) );
			m_Model = AXObject.m_ContentMgr.Load<Model> ( "models\\" + m_3DObjectName );
			m_3DEffect = AXObject.m_ContentMgr.Load<Effect> ( "shaders\\" + m_3DEffectName );

			return base.LoadContent ( );
		}
	}
}
