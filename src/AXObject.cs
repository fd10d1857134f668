/*
 * Defines game objects drawn with XNA: a base object with static content and graphics managers,
 * level and game references shared by every instance, plus a status; a sprite; and a UI frame. The
 * sprite moves by a speed vector and bounces inside an optional bounding rectangle. It eases its
 * colour and position over a count of Update calls, and draws a texture whole, as one frame of a
 * horizontal strip, or through an effect. The sprite constructor reads m_Game.m_ResMgr, so m_Game
 * must be assigned before any sprite is created. When a model is set, FirstPassDraw renders it
 * into a render target and swaps in that texture, so it must run before Draw for the current frame
 * of the model to be shown.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ArkX
{
	public class AXObject
	{
		public String m_Name = "";
		/// <summary>
		/// Static, so one value is shared by all objects; SetManagers assigns this and the graphics
		/// manager, and LoadContent reads both.
		/// </summary>
		public static ContentManager m_ContentMgr = null;
		public static GraphicsDeviceManager m_GfxMgr = null;
		public static AXLevel m_Level = null;
		public static AXGame m_Game = null;
		public AXObjectStatus m_Status = AXObjectStatus.Normal;

		public static void SetManagers(ContentManager p_Content, GraphicsDeviceManager p_Gfx)
		{
			m_ContentMgr = p_Content;
			m_GfxMgr = p_Gfx;
		}

		public virtual void Activate()
		{
		}

		public virtual void Deactivate()
		{
		}
	};

	public class AXSprite : AXObject
	{
		protected SpriteBatch m_Sprite = null;
		public Texture2D m_Texture = null;
		protected Rectangle m_BoundingRect = new Rectangle();
		protected Color m_RefColor = Color.White;
		protected Color m_OrgColor = Color.White;
		/// <summary>
		/// Target of the current MoveTo, and the position held when it was called; MoveBack returns
		/// to the latter.
		/// </summary>
		protected Vector4 m_RefPosition;
		protected Vector4 m_OrgPosition;
		protected Vector4 m_CurPosition;
		/// <summary>
		/// Each morph pair holds the total step count and the steps remaining; their ratio falls to
		/// 0 as Update eases toward the target.
		/// </summary>
		protected int m_PositionMorphAge = 0;
		protected int m_CurPositionMorphAge = 0;
		protected int m_ColorMorphAge = 0;
		protected int m_CurColorMorphAge = 0;
		protected Effect m_Effect = null;
		protected Effect m_3DEffect = null;
		protected Model m_Model = null;
		protected RenderTarget2D m_RenderTarget = null;
		protected Matrix m_ProjMatrix;
		protected int m_CurFrame = 0;
		protected bool m_BoundingTouched = false;
		public Color m_FGColor = Color.White;
		public Color m_BGColor = Color.TransparentWhite;
		protected String m_FileName = "";
		public bool Visible = true;
		public Matrix m_Transform = Matrix.Identity;
		protected String m_EffectName = "";
		/// <summary>
		/// A rectangle view of m_Position with Z as width and W as height; the getter truncates, so
		/// an X of 10.7 gives 10.
		/// </summary>
		public Rectangle Position
		{
			get
			{
				return new Rectangle((int)m_Position.X, (int)m_Position.Y, (int)m_Position.Z, (int)m_Position.W);
			}
			set
			{
				m_Position = new Vector4(value.X, value.Y, value.Width, value.Height);
			}
		}
		public Vector3 m_Rotations = Vector3.Zero;
		protected Matrix m_ViewMatrix = Matrix.Identity;
		protected SpriteBlendMode m_BlendMode = SpriteBlendMode.AlphaBlend;
		public float m_TileX = 1;
		public float m_TileY = 1;
		protected int m_FrameCount = 1;

		/// <summary>
		/// X and Y are the top-left corner, Z the width and W the height, in untransformed sprite
		/// space.
		/// </summary>
		public Vector4 m_Position = new Vector4(0, 0, 50, 15);
		public Vector2 m_SpeedVect = new Vector2(0, 0);
		public Vector2 m_CollideVect = new Vector2(0, 0);
		public float m_Speed = 0;
		public float m_XmlSpeed = 0;
		/// <summary>
		/// Only used while m_UseTargetPosition is set; Update steers the sprite's centre toward
		/// this point.
		/// </summary>
		public Vector2 m_TargetPosition = new Vector2(-1, -1);
		public bool m_UseTargetPosition;

		public AXSprite()
		{
			m_Transform = AXHelper.GetSpriteTransform();
			m_Sprite = m_Game.m_ResMgr.m_SpriteBatch;
		}

		public void BeginDraw()
		{
			// Immediate mode with the sprite transform; every call must be matched by EndDraw.
			m_Sprite.Begin(m_BlendMode, SpriteSortMode.Immediate, SaveStateMode.None, m_Transform);
		}

		public void EndDraw()
		{
			m_Sprite.End();
		}

		public void SetFrameSet(Texture2D p_Texture, int p_FrameCount)
		{
			m_Texture = p_Texture;
			m_FrameCount = p_FrameCount;
		}

		public void SetCurFrame(int p_Frame)
		{
			m_CurFrame = p_Frame;
		}

		public void DrawString(String p_String, int p_X, int p_Y, Color p_Col)
		{
			DrawString(p_String, new Vector2(p_X, p_Y), p_Col);
		}

		/// <summary>
		/// p_Pos is relative to the sprite's top-left. The transform's scale and translation are
		/// applied by hand, because the plain Begin uses no matrix; rotation terms are ignored.
		/// Example: position (100,50), offset (10,2), scale 0.5 and no translation give (55,26).
		/// </summary>
		public void DrawString(String p_String, Vector2 p_Pos, Color p_Col)
		{
			Vector4 pos = m_Position;

			pos.X += p_Pos.X;
			pos.Y += p_Pos.Y;

			pos.X *= m_Transform.M11;
			pos.Y *= m_Transform.M22;
			pos.X += m_Transform.M41;
			pos.Y += m_Transform.M42;

			m_Sprite.Begin();
			m_Sprite.DrawString(m_Game.m_ResMgr.m_SpriteFont, p_String, new Vector2(pos.X, pos.Y), p_Col, 0, Vector2.Zero, AXHelper.TextScale, SpriteEffects.None, 0);
			m_Sprite.End();
		}

		/// <summary>
		/// Remembers the current colour as the origin and sets the step count; a p_Iter of 0 or
		/// less leaves the colour unchanged, because Update only morphs while steps remain.
		/// </summary>
		public void FadeTo(Color p_Col, int p_Iter)
		{
			m_CurColorMorphAge = m_ColorMorphAge = p_Iter;
			m_RefColor = p_Col;
			m_OrgColor = m_FGColor;
		}

		/// <summary>
		/// Records the current position as the origin; Update then eases toward p_Dest over p_Iter
		/// calls.
		/// </summary>
		public void MoveTo(Vector4 p_Dest, int p_Iter)
		{
			m_RefPosition = p_Dest;
			m_CurPositionMorphAge = m_PositionMorphAge = p_Iter;
			m_OrgPosition = m_Position;
		}

		/// <summary>
		/// Stops a move in progress, leaving the sprite wherever it has reached.
		/// </summary>
		public void ResetMoveTo()
		{
			m_PositionMorphAge = m_CurPositionMorphAge = 0;
		}

		/// <summary>
		/// FadeTo stores the current colour as the new origin, so calling this again fades back to
		/// the colour in effect at this call.
		/// </summary>
		public void FadeBack()
		{
			FadeTo(m_OrgColor, m_ColorMorphAge);
		}

		public void MoveBack()
		{
			MoveTo(m_OrgPosition, m_PositionMorphAge);
		}

		public void SetPosition(int p_X, int p_Y, int p_Width, int p_Height)
		{
			m_Position = new Vector4(p_X, p_Y, p_Width, p_Height);
		}

		public void SetPosition(Vector4 p_Pos)
		{
			m_Position = new Vector4(p_Pos.X, p_Pos.Y, p_Pos.Z, p_Pos.W);
		}

		public void SetPosition(Vector2 p_Pos)
		{
			m_Position.X = p_Pos.X;
			m_Position.Y = p_Pos.Y;
		}

		public void Translate(Vector2 p_Offset)
		{
			m_Position.X += p_Offset.X;
			m_Position.Y += p_Offset.Y;
		}

		/// <summary>
		/// Falls back first to the shared sprite batch, then to a new one. Textures load from the
		/// textures folder and effects from the shaders folder. Any load exception is traced and
		/// gives false, possibly after the texture has already been replaced.
		/// </summary>
		public virtual bool LoadContent()
		{
			if (m_Sprite == null)
				m_Sprite = m_Game.m_ResMgr.m_SpriteBatch;
			if (m_Sprite == null)
				m_Sprite = new SpriteBatch(m_GfxMgr.GraphicsDevice);

			try
			{
				if (m_FileName != "")
					m_Texture = m_ContentMgr.Load<Texture2D>("textures\\" + m_FileName);
				if(m_EffectName != "")
					m_Effect = m_ContentMgr.Load<Effect>("shaders\\" + m_EffectName);
			}
			catch (System.Exception e)
			{
				AXHelper.TraceError(e.Message);
				return false;
			}

			if (m_Model != null)
			{
				PresentationParameters passParms = m_GfxMgr.GraphicsDevice.PresentationParameters;
				// Sized to the back buffer, with one mip level and Color format, so the model
				// renders at full screen resolution.
				m_RenderTarget = new RenderTarget2D(m_GfxMgr.GraphicsDevice, passParms.BackBufferWidth, passParms.BackBufferHeight, 1, SurfaceFormat.Color);
				foreach (ModelMesh mesh in m_Model.Meshes)
				{
					foreach (ModelMeshPart meshPart in mesh.MeshParts)
					{
						// Every mesh part gets m_3DEffect, which FirstPassDraw then feeds through
						// mesh.Effects.
						meshPart.Effect = m_3DEffect;
					}
				}
			}
			return true;
		}

		public virtual bool LoadContent(String p_FileName)
		{
			m_FileName = p_FileName;
			return LoadContent();
		}

		public virtual bool TestCollide(AXSprite p_Object, GameTime p_GT)
		{
			return Collide(p_Object);
		}

		/// <summary>
		/// Compares four gaps: own left to the other's right (+X), own top to the other's bottom
		/// (+Y), own right to the other's left (-X), and own bottom to the other's top (-Y). The
		/// smallest gap wins, and a tie keeps the earlier one. Example: own X 95 width 10 against
		/// other X 100 width 20 gives gaps of 25 and 5 on X, so the result is (-5,0), pushing the
		/// sprite out leftward.
		/// </summary>
		public void SetCollideVect(AXSprite p_Sprite)
		{
			float smallestDist;
			float dist;
			smallestDist = Math.Abs(m_Position.X - (p_Sprite.m_Position.X + p_Sprite.m_Position.Z));
			m_CollideVect = Vector2.UnitX;
			dist = Math.Abs(m_Position.Y - (p_Sprite.m_Position.Y + p_Sprite.m_Position.W));
			if (dist < smallestDist)
			{
				smallestDist = dist;
				m_CollideVect = Vector2.UnitY;
			}
			dist = Math.Abs(m_Position.X + m_Position.Z - p_Sprite.m_Position.X);
			if (dist < smallestDist)
			{
				smallestDist = dist;
				m_CollideVect = -Vector2.UnitX;
			}
			dist = Math.Abs(m_Position.Y + m_Position.W - p_Sprite.m_Position.Y);
			if (dist < smallestDist)
			{
				smallestDist = dist;
				m_CollideVect = -Vector2.UnitY;
			}

			m_CollideVect *= smallestDist;
		}

		public void ApplyCollideVect(AXSprite p_Sprite)
		{
			// Translates at once, then clears the vector so the next Update does not also use it
			// as speed.
			SetCollideVect(p_Sprite);
			Translate(m_CollideVect);
			m_CollideVect.X = m_CollideVect.Y = 0;
		}

		/// <summary>
		/// The order is: collision components that are non-zero replace speed for this step, the
		/// magnitude is recorded, the sprite moves, and the collision vector is cleared. Target
		/// steering, bounding, the colour morph, the position morph and model rotation follow.
		/// </summary>
		public virtual void Update(GameTime p_GT)
		{
			if (m_CollideVect.X != 0)
				m_SpeedVect.X = m_CollideVect.X;
			if (m_CollideVect.Y != 0)
				m_SpeedVect.Y = m_CollideVect.Y;
			m_Speed = m_SpeedVect.Length();
			Translate(m_SpeedVect);
			m_CollideVect = Vector2.Zero;

			if (m_UseTargetPosition)
			{
				// Steers toward the target while keeping the magnitude measured before the turn.
				// With the center already on the target, the zero vector is not normalized and the
				// sprite stays there.
				m_SpeedVect = m_TargetPosition - GetCenter();
				if (m_SpeedVect != Vector2.Zero)
					m_SpeedVect.Normalize();
				m_SpeedVect *= m_Speed;
			}

			// Runs only when the rectangle has a width. Each edge clamp forces the matching speed
			// component back inward. If the sprite is larger than the rectangle, the right and
			// bottom checks run last and decide the position.
			m_BoundingTouched = false;
			if (m_BoundingRect.Width > 0)
			{
				if (Position.Left < m_BoundingRect.Left)
				{
					m_Position.X = m_BoundingRect.Left;
					m_SpeedVect.X = Math.Abs(m_SpeedVect.X);
					m_BoundingTouched = true;
				}
				if (Position.Y < m_BoundingRect.Top)
				{
					m_Position.Y = m_BoundingRect.Top;
					m_SpeedVect.Y = Math.Abs(m_SpeedVect.Y);
					m_BoundingTouched = true;
				}
				if (Position.Right > m_BoundingRect.Right)
				{
					m_Position.X = m_BoundingRect.Right - Position.Width;
					m_SpeedVect.X = -Math.Abs(m_SpeedVect.X);
					m_BoundingTouched = true;
				}
				if (Position.Bottom > m_BoundingRect.Bottom)
				{
					m_Position.Y = m_BoundingRect.Bottom - Position.Height;
					m_SpeedVect.Y = -Math.Abs(m_SpeedVect.Y);
					m_BoundingTouched = true;
				}
			}

			// The ratio runs from (n-1)/n down to 0, and SmoothStep gives the target colour at 0.
			// With n=4 the ratios are 0.75, 0.5, 0.25 and 0, so the last step lands exactly on the
			// target.
			if (m_CurColorMorphAge > 0)
			{
				Vector4 tempCol;
				float morphVal;

				m_CurColorMorphAge--;
				morphVal = m_CurColorMorphAge;
				morphVal /= m_ColorMorphAge;
				tempCol = Vector4.SmoothStep(m_RefColor.ToVector4(), m_OrgColor.ToVector4(), morphVal);
				m_FGColor = new Color(tempCol);
			}

			if (m_CurPositionMorphAge > 0)
			{
				Vector4 tempPos;
				float morphVal;

				m_CurPositionMorphAge--;
				morphVal = m_CurPositionMorphAge;
				morphVal /= m_PositionMorphAge;
				// Eases between the target and the current position rather than the origin, so
				// each step closes part of the remaining gap; the ratio of 0 at the last step
				// still lands on the target.
				tempPos = Vector4.SmoothStep(m_RefPosition, m_Position, morphVal);
				SetPosition(tempPos);
			}

			if (m_Model != null)
			{
				// FirstPassDraw divides by 100, so the model turns 0.01 radians per Update.
				m_Rotations.Y += 1;
			}
		}

		public void SetBoundingRect(int p_X, int p_Y, int p_Width, int p_Height)
		{
			m_BoundingRect = new Rectangle(p_X, p_Y, p_Width, p_Height);
		}

		/// <summary>
		/// Saves the bound render target, draws the model into m_RenderTarget, restores the saved
		/// target and takes the result as m_Texture. The clear to transparent black lets Draw blend
		/// the model over what is already on screen.
		/// </summary>
		public virtual void FirstPassDraw(GameTime p_GT)
		{
			if (m_Model == null)
				return;

			float totalSeconds = (float)p_GT.TotalGameTime.TotalMilliseconds / 1000.0f;
			RenderTarget2D tempRT;
			tempRT = m_GfxMgr.GraphicsDevice.GetRenderTarget(0) as RenderTarget2D;
			m_GfxMgr.GraphicsDevice.SetRenderTarget(0, m_RenderTarget);

			m_GfxMgr.GraphicsDevice.Clear(ClearOptions.Target | ClearOptions.DepthBuffer, Color.TransparentBlack, 1.0f, 0);
			m_GfxMgr.GraphicsDevice.RenderState.CullMode = CullMode.CullCounterClockwiseFace;
			m_GfxMgr.GraphicsDevice.RenderState.DepthBufferEnable = true;
			m_GfxMgr.GraphicsDevice.RenderState.DepthBufferWriteEnable = true;

			Matrix worldMatrix = Matrix.CreateRotationY(m_Rotations.Y / 100.0f) *
								 Matrix.CreateRotationX(m_Rotations.X / 100.0f) *
								 Matrix.CreateRotationZ(m_Rotations.Z / 100.0f);
			foreach (ModelMesh mesh in m_Model.Meshes)
			{
				foreach (Effect effect in mesh.Effects)
				{
					// Every model effect must expose xTime, xTint, xWorld, xView and xProjection.
					effect.Parameters["xTime"].SetValue(totalSeconds);
					effect.Parameters["xTint"].SetValue(m_FGColor.ToVector4());
					effect.Parameters["xWorld"].SetValue(worldMatrix);
					effect.Parameters["xView"].SetValue(m_ViewMatrix);
					effect.Parameters["xProjection"].SetValue(m_ProjMatrix);
				}
				mesh.Draw();
			}
			m_GfxMgr.GraphicsDevice.SetRenderTarget(0, tempRT);

			m_Texture = m_RenderTarget.GetTexture();
		}

		public virtual void Draw(GameTime p_GT)
		{
			float totalSeconds = (float)p_GT.TotalGameTime.TotalMilliseconds / 1000.0f;
			if (m_Texture == null)
				return;

			if (m_Effect == null)
			{
				m_Sprite.Begin(m_BlendMode, SpriteSortMode.Texture, SaveStateMode.None, m_Transform);
				// The frame width comes from the texture width divided by the frame count.
				// Example: a 256-wide strip with 4 frames at frame 2 uses source X 128 and width
				// 64. m_CurFrame is not wrapped, so callers keep it within the frame count.
				if(m_FrameCount <= 1)
					m_Sprite.Draw(m_Texture, Position, m_FGColor);
				else
				{
					int frameWidth = m_Texture.Width / m_FrameCount;
					Rectangle srcRect = new Rectangle(frameWidth * m_CurFrame, 0, frameWidth, m_Texture.Height);
					m_Sprite.Draw(m_Texture, Position, srcRect, m_FGColor);
				}
				m_Sprite.End();
			}
			else
			{
				// Parameters are set before the pass begins, and Immediate mode sends the sprite
				// while the pass is active.
				m_Effect.Parameters["xTime"].SetValue(totalSeconds);
				// The tile factors go straight to the shader, which needs xTileX and xTileY
				// parameters alongside xTime and xTint.
				m_Effect.Parameters["xTileX"].SetValue(m_TileX);
				m_Effect.Parameters["xTileY"].SetValue(m_TileY);
				m_Effect.Parameters["xTint"].SetValue(m_FGColor.ToVector4());
				m_Sprite.Begin(m_BlendMode, SpriteSortMode.Immediate, SaveStateMode.None, m_Transform);
				m_Effect.Begin();
				m_Effect.CurrentTechnique.Passes[0].Begin();
				m_Sprite.Draw(m_Texture, Position, m_FGColor);
				m_Sprite.End();
				m_Effect.CurrentTechnique.Passes[0].End();
				m_Effect.End();
			}
		}

		/// <summary>
		/// Both objects must have Normal status; the test uses the truncated integer rectangles.
		/// </summary>
		public bool Collide(AXSprite p_Sprite)
		{
			if (m_Status != AXObjectStatus.Normal)
				return false;
			if (p_Sprite.m_Status != AXObjectStatus.Normal)
				return false;

			if (!Position.Intersects(p_Sprite.Position))
				return false;
			return true;
		}

		/// <summary>
		/// Example: position (10,20) with size 50x15 gives the centre (35,27.5); SetCenter reverses
		/// this using the current size.
		/// </summary>
		public Vector2 GetCenter()
		{
			Vector2 center = new Vector2(m_Position.X, m_Position.Y);

			center.X += m_Position.Z / 2.0f;
			center.Y += m_Position.W / 2.0f;

			return center;
		}

		public void SetCenter(Vector2 p_Vect)
		{
			m_Position.X = p_Vect.X;
			m_Position.Y = p_Vect.Y;

			m_Position.X -= m_Position.Z / 2.0f;
			m_Position.Y -= m_Position.W / 2.0f;
		}

		public int GetWidth()
		{
			return (int)m_Position.Z;
		}

		public int GetHeight()
		{
			return (int)m_Position.W;
		}

		public void InvertXSpeed()
		{
			m_SpeedVect.X = -m_SpeedVect.X;
		}

		public void InvertYSpeed()
		{
			m_SpeedVect.Y = -m_SpeedVect.Y;
		}

		/// <summary>
		/// Takes twice the speed's projection onto the normalized axis off the speed, so the
		/// component along the axis is negated; a zero axis cannot be normalized.
		/// </summary>
		public void ReflectSpeed(Vector2 p_Axis)
		{
			float dot;
			Vector2 reflect;

			p_Axis.Normalize();
			dot = Vector2.Dot(m_SpeedVect, p_Axis);
			reflect = p_Axis * (dot * 2);
			m_SpeedVect -= reflect;
		}

		/// <summary>
		/// p_NormDir should have unit length; the magnitude is the m_Speed recorded by the last
		/// Update, so before any Update the speed becomes zero.
		/// </summary>
		public void SetSpeedDirection(Vector2 p_NormDir)
		{
			m_SpeedVect = p_NormDir * m_Speed;
		}
	};

	/// <summary>
	/// Animates open and closed through m_OpenStatus, using m_CurFrame as a step counter. Its frame
	/// count stays 1, so Draw always shows the whole texture.
	/// </summary>
	public class AXUIFrame : AXSprite
	{
		public String m_Title = "";
		public String m_MainText = "";
		/// <summary>
		/// 0 is hidden, 1 widens to a line, 2 grows to full height, 3 is open, 4 shrinks to a line,
		/// and 5 shrinks to a point.
		/// </summary>
		public int m_OpenStatus = 0;
		public Vector4 m_OpenPosition = new Vector4(100, 100, 600, 600);
		/// <summary>
		/// Steps per phase; MoveTo gets the same count, so each move has finished by the time the
		/// counter reaches this value and the next phase starts.
		/// </summary>
		private int m_OpenSpeed = 20;

		public AXUIFrame()
		{
			// A tint for the resource manager's single-pixel texture, which is stretched over
			// Position as a translucent backdrop.
			m_FGColor = new Color(0, 0, 0, 180);
		}

		public void ResetFrame()
		{
			ResetMoveTo();
			m_OpenStatus = 0;
		}

		public bool IsOpened()
		{
			return m_OpenStatus == 3;
		}

		/// <summary>
		/// Skips file loading and uses shared resources, so it always succeeds.
		/// </summary>
		public override bool LoadContent()
		{
			m_Sprite = m_Game.m_ResMgr.m_SpriteBatch;
			m_Texture = m_Game.m_ResMgr.m_SinglePixelTexture;
			return true;
		}

		public override void Update(GameTime gameTime)
		{
			if (m_OpenStatus == 0)
				return;

			// The switch runs on the call where the counter reaches m_OpenSpeed, after base.Update
			// has finished that phase's move.
			if (m_CurFrame >= m_OpenSpeed)
			{
				switch (m_OpenStatus)
				{
					case 1:
						MoveTo(m_OpenPosition, m_OpenSpeed);
						m_OpenStatus = 2;
						m_CurFrame = 0;
						break;
					case 2:
						m_CurFrame = 0;
						m_OpenStatus = 3;
						break;
					case 4:
						Vector4 shutPos = new Vector4(m_OpenPosition.X + m_OpenPosition.Z / 2.0f, m_Position.Y, 0.0f, 3);
						MoveTo(shutPos, m_OpenSpeed);
						m_OpenStatus = 5;
						m_CurFrame = 0;
						break;
					case 5:
						m_OpenStatus = 0;
						m_CurFrame = 0;
						break;
				}
			}
			m_CurFrame++;

			base.Update(gameTime);
		}

		public override void Draw(GameTime p_GT)
		{
			if (m_OpenStatus == 0)
				return;

			base.Draw(p_GT);

			// The title bar is inset 2 pixels and is 34 high; it is drawn only when the frame is
			// taller, which skips it during the 3-pixel line phases. Example: a frame at
			// (100,100,600,600) gives a title bar at (102,102,596,34) and a body at Y 136 with
			// height 562.
			Rectangle titleRect = new Rectangle(Position.X + 2, Position.Y + 2, Position.Width - 4, 34);

			BeginDraw();
			if (titleRect.Height < Position.Height)
				m_Sprite.Draw(m_Game.m_ResMgr.m_VGradient2Texture, titleRect, new Color(100, 100, 180, 240));
			titleRect.Y += 34;
			titleRect.Height = (int)(m_Position.W - 34 - 4);
			if (titleRect.Height > 0)
				m_Sprite.Draw(m_Game.m_ResMgr.m_QuadGradientTexture, titleRect, new Color(220, 220, 250, 200));
			EndDraw();
			// Text is drawn only when fully open; DrawString offsets it from the frame's top-left.
			if (IsOpened())
			{
				Vector2 textPos = new Vector2(10, 2);
				DrawString(m_Title, textPos, Color.White);
				if (m_MainText != "")
				{
					textPos.X += 5;
					textPos.Y += 40;
					DrawString(m_MainText, textPos, new Color(60, 60, 80, 220));
				}
			}
		}

		/// <summary>
		/// Ignored while opening or open. From hidden or closing, it restarts from a zero-width
		/// point at the centre of m_OpenPosition.
		/// </summary>
		public void Show()
		{
			if ((m_OpenStatus > 0) && (m_OpenStatus <= 3))
				return;
			m_Position = new Vector4(m_OpenPosition.X + m_OpenPosition.Z / 2.0f, m_OpenPosition.Y + m_OpenPosition.W / 2.0f, 0, 3);
			Vector4 openPos = new Vector4(m_OpenPosition.X, m_OpenPosition.Y + m_OpenPosition.W / 2.0f, m_OpenPosition.Z, 3);
			MoveTo(openPos, m_OpenSpeed);
			m_OpenStatus = 1;
			m_CurFrame = 0;
		}

		/// <summary>
		/// Ignored when hidden or already closing; otherwise it first shrinks to a full-width line
		/// at the vertical middle.
		/// </summary>
		public void Hide()
		{
			if ((m_OpenStatus == 0) || (m_OpenStatus > 3))
				return;
			Vector4 closePos = new Vector4(m_OpenPosition.X, m_OpenPosition.Y + m_OpenPosition.W / 2.0f, m_OpenPosition.Z, 3);
			MoveTo(closePos, m_OpenSpeed);
			m_OpenStatus = 4;
			m_CurFrame = 0;
		}

		public bool IsVisible()
		{
			return m_OpenStatus != 0;
		}
	}
}
