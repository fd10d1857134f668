/*
 * Models one brick of a brick-breaker level: it is read from an XML element, LoadContent then
 * picks its texture or 3D boss model and starts a fade-in, and each Update runs timers, boss
 * tinting, speed damping and one movement behavior. A ball hit goes through BounceBall, which
 * bounces, redirects or teleports the ball and then calls Damage. Damage handles death or respawn,
 * explosions, bonus drops, scoring and trophies. TestCollide resolves brick-to-brick pushes by
 * weight and brick-to-pad contacts. LoadFromXml must run before LoadContent, which reads m_Type,
 * m_BonusDropped and m_ExplosionRadius, and FindLinkedBloc must run once the level's brick list is
 * filled, so Warp has a target.
 */
#region Using Directives

using System;
using System.Xml;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

#endregion Using Directives

namespace ArkX
{
    public class AXBrick : AXSprite
    {
        #region Initialization

        protected static Texture2D g_TextureNormal;
        protected static Texture2D g_TextureNoBreak;
        protected static Texture2D g_TextureBomb;
        protected static Texture2D g_TextureWarp;

        /// <summary>
        /// Loads the shared brick textures into static fields. Call it once before any brick's
        /// LoadContent, because LoadContent assigns the bomb and warp textures straight from these
        /// fields.
        /// </summary>
        public static void InitTextures(ContentManager p_ContentMgr, GraphicsDeviceManager p_GfxMgr)
        {
            g_TextureNormal = p_ContentMgr.Load<Texture2D>("textures\\bloc_normal");
            g_TextureNoBreak = p_ContentMgr.Load<Texture2D>("textures\\bloc_nobreak");
            g_TextureBomb = p_ContentMgr.Load<Texture2D>("textures\\bloc_bomb");
            g_TextureWarp = p_ContentMgr.Load<Texture2D>("textures\\bloc_warp");
        }

        #endregion Initialization

        #region Accessors

        /// <summary>
        /// Name of the brick that a warp brick sends objects to. FindLinkedBloc turns it into
        /// m_LinkedBloc, and an empty name means no link.
        /// </summary>
        protected string m_LinkedBlocName = "";
        /// <summary>
        /// m_InitialLife is the value restored on respawn. It also sets the boss tint ratio, the
        /// points scored and whether the crack overlay is drawn.
        /// </summary>
        public int m_Life = 1;
        public int m_InitialLife = 1;
        public AXBrick m_LinkedBloc = null;

        public AXBlocType m_Type = AXBlocType.Normal;
        public AXBlocBehavior m_BehaviorType = AXBlocBehavior.None;

        /// <summary>
        /// Stays null when the XML bonus attribute is missing or unparsable, and then a random
        /// bonus is rolled on break. A bonus of type none means nothing drops.
        /// </summary>
        protected AXBonus m_BonusDropped = null;
        protected bool m_ShowBonusDropped = true;
        protected bool m_HomingBonus = false;

        /// <summary>
        /// m_LastBall is passed to the level explosion. Delayed damage is credited to m_LastPad,
        /// which LoadContent resets to null.
        /// </summary>
        public AXBall m_LastBall = null;
        public AXPad m_LastPad;

        /// <summary>
        /// m_Respawn is in seconds. m_CurTime is the millisecond countdown to regeneration, and 0
        /// means no regeneration is running.
        /// </summary>
        public int m_Respawn;
        public int m_CurTime = 0;
        public int m_Amplitude = 0;
        public Vector2 m_BehaviorCenter = Vector2.Zero;
        public Vector2 m_Direction = Vector2.Zero;

        /// <summary>
        /// Values as read from XML. m_XmlColor is also the starting colour of the boss's fade to
        /// red.
        /// </summary>
        public Vector4 m_XmlPosition = Vector4.Zero;
        public Color m_XmlColor = Color.Black;

        /// <summary>
        /// m_Delay counts Updates until the delayed damage applies, and -1 means none is pending.
        /// An m_ExplosionRadius of zero or less is replaced by the global default in LoadContent.
        /// </summary>
        protected int m_Delay = -1;
        protected int m_DelayedDamage;
        protected int m_BehaviorStep;
        protected int m_ExplosionRadius = -1;
        protected int m_ExplosionDamage = 3;
        /// <summary>
        /// m_Weight sets how a collision push is shared between bricks and divides the speed a ball
        /// gives a push brick. m_Viscosity is the fraction of speed lost on each Update.
        /// </summary>
        public int m_Weight = 1;
        public float m_Viscosity = 0.5f;

        public bool m_CastShadow = true;

        #endregion Accessors

        #region Main Methods

        public override bool LoadContent()
        {
            // Clears the pad credited with delayed damage, so any later damage starts with no pad
            // until one is assigned.
            m_LastPad = null;

            // Exploding and warp bricks use the shared static textures. The boss renders a 3D
            // model with a perspective camera 500 units away looking at the origin. Every other
            // type uses a frame from the shared brick sheet.
            if (m_Type == AXBlocType.Exploding)
                m_Texture = g_TextureBomb;
            else if (m_Type == AXBlocType.Warp)
                m_Texture = g_TextureWarp;
            else if (m_Type == AXBlocType.Boss)
            {
                m_Model = AXObject.m_Game.m_ResMgr.m_BossModel;
                m_3DEffect = AXObject.m_Game.m_ResMgr.m_BossEffect;
                m_ProjMatrix = Matrix.CreatePerspectiveFieldOfView(
                    MathHelper.PiOver4 ,
                    AXObject.m_GfxMgr.GraphicsDevice.Viewport.AspectRatio,0.2f, 500.0f);
                m_ViewMatrix = Matrix.CreateLookAt(new Vector3(0,0,500), new Vector3(0,0,0), new Vector3(0,1,0));
            }
            else
                SetFrameSet(AXObject.m_Game.m_ResMgr.m_BlocsTexture, AXParams.Params.TextureBlocCount);

            // The dropped-bonus preview starts fully transparent and fades to alpha 200 over 20
            // steps.
            if (m_BonusDropped != null)
            {
                m_BonusDropped.LoadContent();
                m_BonusDropped.m_FGColor = new Color(255, 255, 255, 0);
                m_BonusDropped.FadeTo(new Color(255, 255, 255, 200), 20);
            }

            // Starts from transparent black and fades to the XML tint, which was stored in
            // m_FGColor by LoadFromXml.
            Color _OriginalColor = m_FGColor;
            m_FGColor = new Color(0, 0, 0, 0);

            FadeTo(_OriginalColor, 20);

            // Covers an XML radius of zero or less and the initial -1 of a brick never loaded from
            // XML.
            if (m_ExplosionRadius <= 0)
                m_ExplosionRadius = AXParams.Params.ExplosionRadius;

            return base.LoadContent();
        }

        /// <summary>
        /// Schedules damage for a later Update and overwrites any damage still pending. With
        /// p_Delay 2, the counter goes 2→1 and then 1→0, and the damage lands on the third Update.
        /// </summary>
        public void DelayDamage(int p_Damage, int p_Delay)
        {
            m_DelayedDamage = p_Damage;
            m_Delay = p_Delay;
        }

        public override void Update(GameTime p_GT)
        {
            // Milliseconds component of this frame's elapsed time, used only by the respawn
            // countdown.
            int _ElapsedTime = p_GT.ElapsedGameTime.Milliseconds;

            base.Update(p_GT);

            // Applies the pending damage when the counter hits 0, then drops it to -1 so it fires
            // only once.
            if (m_Delay == 0)
            {
                Damage(m_DelayedDamage, m_LastPad, null);
                --m_Delay;
            }
            else if (m_Delay > 0)
                --m_Delay;

            // When the respawn countdown crosses zero, the brick fades and moves back to its saved
            // state, emits a particle burst and refills its life.
            if (m_CurTime > 0)
            {
                m_CurTime -= _ElapsedTime;
                if (m_CurTime <= 0)
                {
                    FadeBack();
                    MoveBack();
                    AXObject.m_Level.m_ParticleEngine.EmitInvBomb(GetCenter());
                    m_Status = AXObjectStatus.Normal;
                    m_Life = m_InitialLife;
                }
            }

            // The boss spins and moves toward red as it loses life. With InitialLife 10 and Life
            // 4, the ratio is 0.6, so the colour sits 60% along the smooth step from the XML tint
            // to red.
            if (m_Type == AXBlocType.Boss)
            {
                m_Rotations.X += 1;
                m_Rotations.Y += 2;
                float _Ratio = m_InitialLife - m_Life;
                _Ratio /= m_InitialLife;
                Vector4 _NewColor = Vector4.SmoothStep(m_XmlColor.ToVector4(), Color.Red.ToVector4(), _Ratio);
                m_FGColor = new Color(_NewColor);
            }

            // Speed decays geometrically. With viscosity 0.5, a speed of 4 becomes 2 and then 1
            // over the next Updates.
            if (m_Speed > 0)
            {
                m_SpeedVect *= 1.0f - m_Viscosity;
                m_Speed *= 1.0f - m_Viscosity;
            }
            
            // Behaviors with no case here, such as Falling, get no per-frame handler. Falling
            // relies on the target position set in LoadFromXml.
            switch (m_BehaviorType)
            {
                default:
                    break;
                case AXBlocBehavior.SinLeftRight:
                    ApplySinLeftRight(p_GT);
                    break;
                case AXBlocBehavior.SinUpDown:
                    ApplySinUpDown(p_GT);
                    break;
                case AXBlocBehavior.Circular:
                    ApplyCircular(p_GT);
                    break;
                case AXBlocBehavior.LeftRight:
                    ApplyLeftRight(p_GT);
                    break;
                case AXBlocBehavior.UpDown:
                    ApplyUpDown(p_GT);
                    break;
                case AXBlocBehavior.Anchored:
                    ApplyAnchored(p_GT);
                    break;
                case AXBlocBehavior.MoveToward:
                    ApplyMoveToward(p_GT);
                    break;
            }

        }

        /// <summary>
        /// Unbreakable, warp, push and drawing bricks never take damage. Other types take damage
        /// only while Normal, so dying or regenerating bricks ignore hits.
        /// </summary>
        public bool IsBreakable()
        {
            bool _IsBreakable = true;
            switch (m_Type)
            {
                case AXBlocType.Unbreakable:
                case AXBlocType.Warp:
                case AXBlocType.PushBloc:
                case AXBlocType.Drawing:
                    _IsBreakable = false;
                    break;
                default:
                    _IsBreakable = m_Status == AXObjectStatus.Normal;
                    break;
            }
            return _IsBreakable;
        }

        /// <summary>
        /// Draws the shadow texture 3 px down and right, 15% larger, at half the brick's alpha. A
        /// 40x20 brick at (100,50) gives the rectangle (103,53,46,23). It calls m_Sprite.Draw
        /// without Begin, so the caller must have begun the batch.
        /// </summary>
        public void DrawShadow(GameTime p_GT)
        {
            if (m_Status == AXObjectStatus.Normal
                && m_Type != AXBlocType.Boss
                && m_Type != AXBlocType.Drawing
                && m_Type != AXBlocType.Warp
                && m_CastShadow)
            {
                Vector4 dest = m_Position;
                dest.X += 3;
                dest.Y += 3;
                dest.Z *= 1.15f;
                dest.W *= 1.15f;
              
                Rectangle destRect = new Rectangle((int)dest.X, (int)dest.Y, (int)dest.Z, (int)dest.W);

                m_Sprite.Draw(
                        AXObject.m_Game.m_ResMgr.m_BlocShadowTexture,
                        destRect,
                        new Color(255, 255, 255, (byte)(m_FGColor.A >> 1)));
            }
        }

        /// <summary>
        /// Fills the brick from its XML element. Respawn and explosion damage fall back to the
        /// level or global values when they are zero or less. The explosion radius is stored raw
        /// and replaced later in LoadContent. The visual and behavior child elements must exist,
        /// because GetAttribute is called on them directly.
        /// </summary>
        public bool LoadFromXml(XmlElement p_Node)
        {
            m_Life = AXHelper.GetAttribAsInt(p_Node, "life");
            m_InitialLife = m_Life;
            m_CastShadow = !AXHelper.GetAttribAsBool(p_Node, "no_shadow");

            m_Respawn = AXHelper.GetAttribAsInt(p_Node, "respawn");
            if (m_Respawn <= 0)
                m_Respawn = AXObject.m_Level.m_Respawn;

            m_ExplosionRadius = AXHelper.GetAttribAsInt(p_Node, "explosion_radius");

            m_ExplosionDamage = AXHelper.GetAttribAsInt(p_Node, "explosion_damage");
            if (m_ExplosionDamage <= 0)
                m_ExplosionDamage = AXParams.Params.ExplosionDamage;

            // The type parse ignores case and is not caught, so a missing or unknown type throws
            // out of this method.
            m_Type = (AXBlocType)Enum.Parse(typeof(AXBlocType), p_Node.GetAttribute("type"), true);
            try
            {
                // The bonus parse is case-sensitive, and any failure leaves a null bonus, which
                // later means a random drop.
                m_BonusDropped = new AXBonus((AXBonusType)Enum.Parse(typeof(AXBonusType), p_Node.GetAttribute("bonus_dropped"), false));
            }
            catch(Exception)
            {
                m_BonusDropped = null;
            }
            m_ShowBonusDropped = !AXHelper.GetAttribAsBool(p_Node, "hide_bonus");

            m_HomingBonus = AXHelper.GetAttribAsBool(p_Node, "homing_bonus");
            m_LinkedBlocName = p_Node.GetAttribute("linked_bloc");

            m_Name = p_Node.GetAttribute("name");

            // Position is stored as x, y, width and height in the vector's four components.
            XmlElement _ItemNode = (XmlElement) p_Node.SelectSingleNode("position");
            m_Position.X = AXHelper.GetAttribAsInt(_ItemNode, "x");
            m_Position.Y = AXHelper.GetAttribAsInt(_ItemNode, "y");
            m_Position.Z = AXHelper.GetAttribAsInt(_ItemNode, "width");
            m_Position.W = AXHelper.GetAttribAsInt(_ItemNode, "height");
            m_XmlPosition = m_Position;

            _ItemNode = (XmlElement) p_Node.SelectSingleNode("visual");
            m_XmlColor = m_FGColor = AXHelper.ParseColor(_ItemNode.GetAttribute("tint"));

            SetCurFrame(AXHelper.GetAttribAsInt(_ItemNode, "texture"));

            _ItemNode = (XmlElement)p_Node.SelectSingleNode("behavior");
            // The weight is clamped to at least 1 because it is used as a divisor in collisions.
            m_Weight = AXHelper.GetAttribAsInt(_ItemNode, "weight");
            if (m_Weight <= 0)
                m_Weight = 1;

            m_Viscosity = AXHelper.GetAttribAsFloat(_ItemNode, "viscosity");

            m_Direction = AXHelper.GetAttribAsVector2(_ItemNode, "direction");
            m_XmlSpeed = m_Speed = AXHelper.GetAttribAsFloat(_ItemNode, "speed");
            SetBoundingRect(0, 0, 800, 800);

            try
            {
                m_BehaviorType = (AXBlocBehavior)Enum.Parse(typeof(AXBlocBehavior), _ItemNode.GetAttribute("type"), false);
            }
            catch (Exception)
            {
                m_BehaviorType = AXBlocBehavior.None;
            }

            m_Amplitude = AXHelper.GetAttribAsInt(_ItemNode, "amplitude");
            m_BehaviorCenter = AXHelper.GetAttribAsVector2(_ItemNode, "center");

            // Derives per-behavior start values. For Circular, the radius is the distance from the
            // brick centre to the behavior centre, so (300,200) against (200,200) gives 100.
            // LeftRight and UpDown start along one axis at the XML speed. Falling heads to the
            // centre as its target. MoveToward starts with the raw direction, which
            // ApplyMoveToward later scales.
            switch (m_BehaviorType)
            {
                case AXBlocBehavior.Circular:
                    Vector2 _Distance = GetCenter();
                    _Distance -= m_BehaviorCenter;
                    m_Amplitude = (int)_Distance.Length();
                    break;
                case AXBlocBehavior.LeftRight:
                    m_SpeedVect = Vector2.UnitX * m_Speed;
                    break;
                case AXBlocBehavior.UpDown:
                    m_SpeedVect = Vector2.UnitY * m_Speed;
                    break;
                case AXBlocBehavior.Falling:
                    m_TargetPosition = m_BehaviorCenter;
                    m_UseTargetPosition = true;
                    break;
                case AXBlocBehavior.MoveToward:
                    m_SpeedVect = m_Direction;
                    break;
            }
            return true;
        }

        #endregion Main Methods

        #region Process

        /// <summary>
        /// Moves the object by the offset between this brick's centre and the linked brick's
        /// centre. It then steps the object with a null GameTime until it no longer overlaps the
        /// linked brick. Nothing happens without a link.
        /// </summary>
        public void Warp(AXSprite p_Obj)
        {
            if(m_LinkedBloc != null)
            {
                Vector2 _Dist = m_LinkedBloc.GetCenter() - GetCenter();
                p_Obj.Translate(_Dist);
                do
                {
                    p_Obj.Update(null);
                } while (p_Obj.Collide(m_LinkedBloc));
            }
        }

        /// <summary>
        /// Returns false when the ball should ignore this brick: the brick is not Normal, or the
        /// ball misses the boss core. Otherwise it returns true. A warp brick teleports the ball
        /// and deals no damage.
        /// </summary>
        public bool BounceBall(AXBall p_Ball)
        {
            if (m_Status != AXObjectStatus.Normal)
                return false;

            m_LastBall = p_Ball;

            if (m_Type == AXBlocType.Warp)
            {
                Warp(p_Ball);
                return true;
            }
            if (m_Type == AXBlocType.Boss)
            {
                // The boss counts a hit only inside a core of one sixth of its height, for example
                // 20 px when the height is 120. The ball's new direction is the normalized sum of
                // its offset from the centre and its velocity.
                Vector2 _Dist = p_Ball.GetCenter() - GetCenter();
                if (_Dist.Length() < (m_Position.W / 6))
                {
                    _Dist += p_Ball.m_SpeedVect;
                    _Dist.Normalize();
                    p_Ball.SetSpeedDirection(_Dist);
                    AXAudio.Instance.PlaySE(AXSoundEffect.BossHit);
                }
                else
                    return false;
            }
            else if (m_Type == AXBlocType.PushBloc)
            {
                // The push brick gains the ball's velocity divided by its weight. A ball velocity
                // of (4,-2) against weight 2 adds (2,-1).
                Vector2 _SpeedReport = p_Ball.m_SpeedVect;
                if (m_Weight > 0)
                    _SpeedReport /= m_Weight;

                m_SpeedVect += _SpeedReport;
                m_Speed = m_SpeedVect.Length();

                p_Ball.SetCollideVect(this);
                // The ball reflects only on an axis where it moves into the face, meaning its
                // speed and the collide vector have opposite signs or its speed is zero, so a ball
                // already leaving is not turned back.
                if (p_Ball.m_CollideVect.X != 0 && p_Ball.m_CollideVect.X * p_Ball.m_SpeedVect.X <= 0)
                    p_Ball.InvertXSpeed();
                else if (p_Ball.m_CollideVect.Y != 0 && p_Ball.m_SpeedVect.Y * p_Ball.m_CollideVect.Y <= 0)
                    p_Ball.InvertYSpeed();

                // Pushes the ball out by the overlap, then clears the vector so the push is not
                // applied again.
                p_Ball.Translate(p_Ball.m_CollideVect);
                p_Ball.m_CollideVect = Vector2.Zero;

                AXAudio.Instance.PlaySE(AXSoundEffect.BlocHit);
            }
            else
            {
                if (m_Type == AXBlocType.Unbreakable)
                {
                    AXAudio.Instance.PlaySE(AXSoundEffect.Ball2Metal);
                }

                // A ball set to pass through bricks keeps its course unless the brick is
                // unbreakable.
                if (!p_Ball.IsBlocThru || m_Type == AXBlocType.Unbreakable)
                {
                    p_Ball.SetCollideVect(this);
                    if (p_Ball.m_CollideVect.X != 0)
                        p_Ball.InvertXSpeed();
                    else
                        p_Ball.InvertYSpeed();

                    p_Ball.Translate(p_Ball.m_CollideVect);
                    p_Ball.m_CollideVect = Vector2.Zero;
                }
            }

            // Damage returns false when the brick survives or cannot break, and then the plain hit
            // sound plays. An unbreakable hit therefore plays both sounds.
            if (!Damage(p_Ball.m_Power, p_Ball.m_OwnerPad, p_Ball))
                AXAudio.Instance.PlaySE(AXSoundEffect.BlocHit);

            return true;
        }

        #endregion Process

        #region Rendering

        /// <summary>
        /// A Normal brick draws its sprite, the bonus preview and, once damaged, the crack overlay.
        /// Dying and regenerating bricks draw only the sprite, so the fade and shrink from Damage
        /// stay visible. Any other status draws nothing.
        /// </summary>
        public override void Draw(GameTime p_GT)
        {
            if (m_Status == AXObjectStatus.Normal)
            {
                base.Draw(p_GT);
                if (m_BonusDropped != null && m_ShowBonusDropped && m_BonusDropped.Type != AXBonusType.none)
                {
                    m_BonusDropped.SetCenter(GetCenter());
                    m_BonusDropped.Draw(p_GT);
                }

                if (m_InitialLife > m_Life && m_Type != AXBlocType.Boss)
                {
                    // The crack overlay uses its own Begin and End with the brick's transform.
                    m_Sprite.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None, m_Transform);
                    m_Sprite.Draw(AXObject.m_Game.m_ResMgr.m_BlocCrackedTexture, Position, Color.White);
                    m_Sprite.End();
                }
            }
            else if (m_Status == AXObjectStatus.Dying || m_Status == AXObjectStatus.Regenerating)
            {
                base.Draw(p_GT);
            }
            return;
        }

        #endregion Rendering

        #region Utility

        /// <summary>
        /// Returns true only when this call leaves life at zero or below. Bricks that are not
        /// breakable return false without losing life.
        /// </summary>
        public bool Damage(int p_Damage, AXPad p_Pad, AXBall p_Ball)
        {
            if (!IsBreakable())
                return false;

            m_Life -= p_Damage;
            if (m_Life <= 0)
            {
                if (AXObject.m_Level.m_LightSurvival)
                    AXObject.m_Level.LightUp();

                if (AXObject.m_Level.m_SizeSurvival && p_Pad != null)		// Maximize Pad if size survival is on
                    p_Pad.MaximizePad(AXParams.Params.SizeSurvivalStep * 100);

                // The respawn time converts seconds to milliseconds, so 5 becomes a 5000 ms
                // countdown in Update. Without a respawn time the brick goes straight to Dying.
                if (m_Respawn > 0)
                {
                    m_CurTime = m_Respawn * 1000;
                    m_Status = AXObjectStatus.Regenerating;
                }
                else
                    m_Status = AXObjectStatus.Dying;

                if (m_Type == AXBlocType.Exploding || m_Type == AXBlocType.Boss)
                {
                    AXObject.m_Level.Explode(GetCenter(), m_ExplosionRadius, m_ExplosionDamage, m_LastBall);
                    AXAudio.Instance.PlaySE(AXSoundEffect.BlocExploded);
                }
                else
                    AXAudio.Instance.PlaySE(AXSoundEffect.BlocBroken);

                // Fades alpha to 0 over 20 steps and shrinks to a zero-size rectangle at the
                // centre over 40 steps. A (100,50,40,20) brick moves to (120,60,0,0).
                Color _NewColor = new Color(m_FGColor.R, m_FGColor.G, m_FGColor.B, 0);
                FadeTo(_NewColor, 20);
                Vector4 _Dest = new Vector4(m_Position.X + (GetWidth() >> 1), m_Position.Y + (GetHeight() >> 1), 0, 0);
                MoveTo(_Dest, 40);

                // No bonus drops while the level is exploding. A null bonus rolls a random one,
                // which may be null, a bonus of type none drops nothing, and any other type spawns
                // a new bonus of that type.
                AXBonus _AXBonus = null;
                if(!AXObject.m_Level.m_IsExploding)
                {
                    if(m_BonusDropped == null)
                        _AXBonus = AXObject.m_Level.SelectRandBonus();
                    else if(m_BonusDropped.Type != AXBonusType.none)
                        _AXBonus = new AXBonus(m_BonusDropped.Type);
                }

                if (_AXBonus != null)
                {
                    _AXBonus.m_CaptionLife = 120;
                    // Centres the bonus on the brick: the brick centre minus half the bonus size.
                    _AXBonus.m_Position.X = m_Position.X + m_Position.Z / 2;
                    _AXBonus.m_Position.Y = m_Position.Y + m_Position.W / 2;
                    _AXBonus.m_Position.X -= _AXBonus.m_Position.Z / 2;
                    _AXBonus.m_Position.Y -= _AXBonus.m_Position.W / 2;
                    _AXBonus.m_FGColor = Color.White;
                    
                    // Without a crediting pad, as with delayed damage, the bonus goes to a random
                    // pad, so the level needs at least one pad.
                    if (p_Pad == null)
                        p_Pad = AXObject.m_Level.m_Pads[AXHelper.Rand(0, AXObject.m_Level.m_Pads.Count - 1)];

                    if (m_HomingBonus)
                        _AXBonus.FlyToward(null, p_Pad);
                    else
                        _AXBonus.GoToward(p_Pad);
                    AXObject.m_Level.AddBonus(_AXBonus);
                }
                // Points are initial life times PointsPerBloc, multiplied by the ball's combo
                // before it increments. Life 2, 10 points per brick and combo 3 give 60, and the
                // combo becomes 4. The trophy thresholds are checked against this product.
                if (p_Pad != null && p_Pad.m_Owner != null)
                {
                    int _Points = m_InitialLife * AXParams.Params.PointsPerBloc;
                    if (p_Ball != null)
                    {
                        _Points *= p_Ball.m_Combo;
                        if (_Points >= AXParams.Params.NiceComboValue)
                            AXObject.m_Game.m_TrophyMgr.GrantTrophy(AXTrophy.NiceCombo);
                        if (_Points >= AXParams.Params.GreatComboValue)
                            AXObject.m_Game.m_TrophyMgr.GrantTrophy(AXTrophy.GreatCombo);
                        p_Ball.m_Combo++;
                    }
                    AXObject.m_Level.m_ParticleEngine.EmitText(GetCenter(), _Points.ToString(), Color.White, 40);
                    p_Pad.m_Owner.Score += _Points;
                }
                if (m_Type == AXBlocType.Boss)
                {
                    AXObject.m_Game.m_TrophyMgr.GrantTrophy(AXTrophy.FirstBoss);

                    if (p_Ball != null)
                    {
                        // A ball that already killed a different boss earns the boss-combo trophy.
                        if (p_Ball.m_KilledBoss != null && p_Ball.m_KilledBoss != this)
                            AXObject.m_Game.m_TrophyMgr.GrantTrophy(AXTrophy.BossCombo);

                        p_Ball.m_KilledBoss = this;
                    }
                }
            }
            return m_Life <= 0;
        }

        /// <summary>
        /// Drawing bricks never collide. Balls and bullets delegate to their own TestCollide. Types
        /// are compared exactly, so subclasses of these types fall through to false.
        /// </summary>
        public override bool TestCollide(AXSprite p_Object, GameTime p_GT)
        {
            if(m_Type == AXBlocType.Drawing)
                return false;

            if (p_Object.GetType() == typeof(AXBall))
                return p_Object.TestCollide(this, p_GT);
            
            if (p_Object.GetType() == typeof(AXBullet))
                return p_Object.TestCollide(this, p_GT);
            
            if (p_Object.GetType() == typeof(AXBrick))
            {
                AXBrick _Bloc = (AXBrick)p_Object;
                if (m_BehaviorType == AXBlocBehavior.Anchored && _Bloc.m_BehaviorType == AXBlocBehavior.Anchored)
                    return false;
                
                // Two still bricks, or two anchored ones, cannot push each other, so overlap
                // between them is left alone.
                if (m_Speed == 0 && _Bloc.m_Speed == 0)
                    return false;
                
                if(_Bloc.m_Type == AXBlocType.Drawing)
                    return false;

                if (!Collide(p_Object)) 
                    return false;

                // _ThisRatio is this brick's share of the total weight, forced to 1 or 0 when one
                // side is anchored. With weights 3 and 1 it is 0.75: the other brick takes 75% of
                // the overlap and 75% of this brick's velocity, while this brick keeps 25% of the
                // overlap and gets 25% of the other's velocity.
                float _ThisRatio = m_Weight;
                _ThisRatio /= (m_Weight + _Bloc.m_Weight);

                if(m_BehaviorType == AXBlocBehavior.Anchored)
                    _ThisRatio = 1;
                else if(_Bloc.m_BehaviorType == AXBlocBehavior.Anchored)
                    _ThisRatio = 0;
                
                SetCollideVect(_Bloc);
                _Bloc.m_CollideVect = m_CollideVect * -_ThisRatio;
                
                m_CollideVect *= (1.0f - _ThisRatio);
                
                Vector2 _SpeedReport = _Bloc.m_SpeedVect;
                _SpeedReport *= (1.0f - _ThisRatio);
                _Bloc.m_SpeedVect = _ThisRatio * m_SpeedVect;
                _Bloc.m_Speed = _Bloc.m_SpeedVect.Length();
                m_SpeedVect = _SpeedReport;
                m_Speed = m_SpeedVect.Length();

                return true;
            }
            if (p_Object.GetType() == typeof(AXPad))
            {
                if (!Collide(p_Object))
                    return false;
                AXPad _Pad = (AXPad)p_Object;
                
                _Pad.SetCollideVect(this);
                // A pad moving faster than PadDamageSpeed deals 1 damage, credited to that pad.
                if(_Pad.m_Speed > AXParams.Params.PadDamageSpeed)
                    Damage(1, _Pad, null);
                // When the contact has no component along the pad's own axis, an anchored brick
                // undoes the pad's last move. Otherwise the brick takes the opposite push. The
                // pad's push is then cleared.
                if ((_Pad.m_CollideVect.X == 0 && _Pad.m_Type == AXPadType.Horizontal) || (_Pad.m_CollideVect.Y == 0 && _Pad.m_Type == AXPadType.Vertical))
                {
                    if (m_BehaviorType == AXBlocBehavior.Anchored)
                    {
                        _Pad.m_Position.X -= _Pad.m_SpeedVect.X;
                        _Pad.m_Position.Y -= _Pad.m_SpeedVect.Y;
                    }
                    else
                        m_CollideVect = -_Pad.m_CollideVect;
                    
                    _Pad.m_CollideVect = Vector2.Zero;
                }

                // Keeps the pad's remaining push only along the axis it moves on.
                if(_Pad.m_Type == AXPadType.Horizontal)
                    _Pad.m_CollideVect.Y = 0;
                else
                    _Pad.m_CollideVect.X = 0;
                
                return true;
            }

            return false;
        }

        /// <summary>
        /// Picks the first brick whose name matches. If none matches, m_LinkedBloc keeps its
        /// previous value.
        /// </summary>
        public AXBrick FindLinkedBloc()
        {
            if(m_LinkedBlocName == "")
                m_LinkedBloc = null;
            else
            {
                foreach(AXBrick _CurBloc in AXObject.m_Level.m_Blocs)
                {
                    if(m_LinkedBlocName == _CurBloc.m_Name)
                    {
                        m_LinkedBloc = _CurBloc;
                        break;
                    }
                }
            }

            return m_LinkedBloc;
        }

        /// <summary>
        /// Keeps the direction sign but resets the magnitude to the XML speed, so viscosity and
        /// collisions cannot slow it. An X speed of zero becomes negative.
        /// </summary>
        public void ApplyLeftRight(GameTime p_GT)
        {
            if (m_SpeedVect.X > 0)
                m_SpeedVect.X = m_XmlSpeed;
            else
                m_SpeedVect.X = -m_XmlSpeed;
        }

        public void ApplyUpDown(GameTime p_GT)
        {
            if (m_SpeedVect.Y > 0)
                m_SpeedVect.Y = m_XmlSpeed;
            else
                m_SpeedVect.Y = -m_XmlSpeed;
        }

        /// <summary>
        /// The target Y is the behavior centre plus amplitude times the sine of (milliseconds ×
        /// speed / 1000). A speed of 2 gives 2 rad/s, and amplitude 30 gives ±30 px. X steps
        /// speed×10 ahead in the direction of travel.
        /// </summary>
        public void ApplySinLeftRight(GameTime p_GT)
        {
            Vector2 _NewPos = new Vector2(GetCenter().X, (float)Math.Sin(p_GT.TotalGameTime.TotalMilliseconds * m_Speed / 1000));

            _NewPos.Y *= m_Amplitude;
            _NewPos.Y += m_BehaviorCenter.Y;
            if (m_SpeedVect.X > 0)
                _NewPos.X += m_Speed * 10;
            else
                _NewPos.X -= m_Speed * 10;

            m_TargetPosition = _NewPos;
        }

        /// <summary>
        /// Same as the left-right wave with the axes swapped: X oscillates around the centre while
        /// Y advances.
        /// </summary>
        public void ApplySinUpDown(GameTime p_GT)
        {
            Vector2 _NewPos = new Vector2((float)Math.Sin(p_GT.TotalGameTime.TotalMilliseconds * m_Speed / 1000), GetCenter().Y);

            _NewPos.X *= m_Amplitude;
            _NewPos.X += m_BehaviorCenter.X;
            if (m_SpeedVect.Y > 0)
                _NewPos.Y += m_Speed * 10;
            else
                _NewPos.Y -= m_Speed * 10;
            
            m_TargetPosition = _NewPos;
        }

        /// <summary>
        /// The angle is step/500 × XML speed, counted per Update. At speed 1, one radian takes 500
        /// Updates and a full turn about 3142. The centre is placed directly on the circle.
        /// </summary>
        public void ApplyCircular(GameTime p_GT)
        {
            double _CurAngle = m_BehaviorStep;
            _CurAngle /= 500;
            _CurAngle *= m_XmlSpeed;

            Vector2 _NewPos = new Vector2((float)Math.Cos(_CurAngle), (float)Math.Sin(_CurAngle));
            _NewPos *= m_Amplitude;
            _NewPos += m_BehaviorCenter;
            SetCenter(_NewPos);

            ++m_BehaviorStep;
        }

        /// <summary>
        /// Waits while a collision push is pending, then restores velocity to direction × XML
        /// speed. Direction (1,0) at speed 3 gives (3,0).
        /// </summary>
        public void ApplyMoveToward(GameTime p_GT)
        {
            if (m_CollideVect != Vector2.Zero)
                return;

            m_SpeedVect = m_Direction;
            m_Speed = m_XmlSpeed;
            m_SpeedVect *= m_Speed;
        }

        /// <summary>
        /// Zeroes motion on every Update, so pushes never build up.
        /// </summary>
        public void ApplyAnchored(GameTime p_GT)
        {
            m_Speed = 0;
            m_SpeedVect = Vector2.Zero;
        }
        #endregion Utility
    }
}
