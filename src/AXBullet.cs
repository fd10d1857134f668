/*
 * A small projectile that belongs to a player and a pad, and moves and collides like any other
 * sprite. The texture and sprite batch are shared statics filled by InitTextures, and the
 * constructor copies them through LoadContent, so InitTextures has to run before the first bullet
 * is built. Each Update leaves a particle in the owner's colour, moves through the base class and
 * flags the bullet Dead once it leaves the 0 to 800 square. TestCollide picks an effect by the
 * exact runtime type of what was hit and decides whether that hit ends the bullet.
 */
using System;

namespace ArkX
{
    public class AXBullet : AXSprite
    {
        public AXPlayer m_Owner;
        public AXPad m_OwnerPad;
        /// <summary>
        /// The bullet texture and sprite batch are shared by all bullets and stay null until
        /// InitTextures has run.
        /// </summary>
        protected static Microsoft.Xna.Framework.Graphics.Texture2D g_BulletTexture;
        protected static Microsoft.Xna.Framework.Graphics.SpriteBatch g_SpriteBatch;

        public static void InitTextures(Microsoft.Xna.Framework.Content.ContentManager p_ContentMgr, Microsoft.Xna.Framework.GraphicsDeviceManager p_GfxMgr)
        {
            g_BulletTexture = p_ContentMgr.Load<Microsoft.Xna.Framework.Graphics.Texture2D>(@"textures\ball_1");
            g_SpriteBatch = new Microsoft.Xna.Framework.Graphics.SpriteBatch(p_GfxMgr.GraphicsDevice);
        }

        public AXBullet()
        {
            // Z and W hold the width and height, so each bullet is a 5 by 5 square.
            m_Position.Z = m_Position.W = 5;
            LoadContent();
            // The speed is set after LoadContent and comes from the global parameters instead of
            // the sprite's default.
            m_Speed = AXParams.Params.BulletSpeed;
        }

        public override bool LoadContent()
        {
            m_Texture = g_BulletTexture;
            m_Sprite = g_SpriteBatch;

            return true;
        }

        /// <summary>
        /// Returns true only when the bullet is spent by this hit. It returns false both when
        /// nothing overlaps and when the bullet passes on.
        /// </summary>
        public override bool TestCollide(AXSprite p_Object, Microsoft.Xna.Framework.GameTime p_GT)
        {
            bool DeleteBullet = true;
            if (!Collide(p_Object))
            {
                return false;
            }

            // An exact type comparison, so a subclass of any listed type falls through to the last
            // branch and does not consume the bullet.
            if (p_Object.GetType() == typeof(AXBrick))
            {
                AXBrick BlocToDamage = (AXBrick)p_Object;
                if (BlocToDamage.m_Type == AXBlocType.Warp)
                {
                    BlocToDamage.Warp(this);
                    DeleteBullet = false; // Don't destroy the bullet
                }
                else if (BlocToDamage.m_Type == AXBlocType.PushBloc)
                {
                    // A weight of zero or less is clamped to 1 so that the division below never
                    // divides by zero and never reverses the push.
                    int BlocWeight = BlocToDamage.m_Weight;
                    if (BlocWeight <= 0)
                    {
                        BlocWeight = 1;
                    }
                    Microsoft.Xna.Framework.Vector2 PushSpeed = this.m_SpeedVect;
                    // Example: a bullet moving at (0,-8) hitting a brick of weight 4 gives the
                    // brick (0,-2), and m_Speed becomes 2.
                    PushSpeed /= BlocWeight;
                    BlocToDamage.m_SpeedVect = PushSpeed;
                    BlocToDamage.m_Speed = BlocToDamage.m_SpeedVect.Length();
                }
                else
                {
                    // Score goes to the bullet's owner only when Damage reports true. Example: a
                    // brick with initial life 3 and PointsPerBloc 10 adds 30.
                    if (BlocToDamage.Damage(AXParams.Params.BulletDamage, m_OwnerPad, null))
                    {
                        m_Owner.Score += BlocToDamage.m_InitialLife * AXParams.Params.PointsPerBloc;
                    }
                }
            }
            else if (p_Object.GetType() == typeof(AXPad))
            {
                if (p_Object == m_OwnerPad) // Allow yourself to shoot ;)
                {
                    // We don't ball-hit our pad but keep moving to prevent instant kamikaze
                    DeleteBullet = false;
                }
                else
                {
                    // Hitting another player's pad applies a wizz_owner bonus aimed at that pad.
                    // The bonus is added to that pad owner's list and started at once, and the
                    // bullet is spent.
                    AXBonus TheBonus = new AXBonus(AXBonusType.wizz_owner);
                    TheBonus.m_TargetPad = (AXPad)p_Object;
                    ((AXPad)p_Object).m_Owner.Bonuses.Add(TheBonus);
                    TheBonus.Start();
                }
            }
            else if (p_Object.GetType() == typeof(AXBall))
            {
                // The ball is pushed away along the line from the bullet's centre to the ball's
                // centre, at maximum ball speed. The bullet is spent.
                Microsoft.Xna.Framework.Vector2 BallSpeedDirection = p_Object.GetCenter();
                BallSpeedDirection -= this.GetCenter();
                BallSpeedDirection.Normalize();
                p_Object.m_Speed = AXParams.Params.BallMaxSpeed; 
                p_Object.SetSpeedDirection(BallSpeedDirection);
            }
            else if (p_Object.GetType() == typeof(AXDeadZone))
            {
                // The bullet is spent only on a Normal dead zone; PushBlocIn and PushBlocOut zones
                // let it through.
                DeleteBullet = ((AXDeadZone)p_Object).m_Type == AXDeadZoneType.Normal;
            }
            else
            {
                DeleteBullet = false;
            }

            if (DeleteBullet)
            {
                Die();
            }

            return DeleteBullet;
        }

        public override void Update(Microsoft.Xna.Framework.GameTime p_GT)
        {
            // The particle is emitted at the bullet's top-left corner before the move, with the
            // owner's colour and a size of 10.
            Microsoft.Xna.Framework.Vector2 PPos = new Microsoft.Xna.Framework.Vector2(m_Position.X, m_Position.Y);
            AXParticle p = AXObject.m_Level.m_ParticleEngine.EmitSingleParticle(PPos,20);
            p.m_FGColor = this.m_Owner.m_Color;
            p.m_Position.Z = p.m_Position.W = 10;
            base.Update(p_GT);
            // The bounds are checked after base.Update has moved the bullet. Either coordinate
            // below 0 or above 800 ends it.
            if (m_Position.X < 0 || m_Position.X > 800 || m_Position.Y < 0 || m_Position.Y > 800)
            {
				Die();
            }
        }

        /// <summary>
        /// Die only flags the status. The bullet is not removed from any list here.
        /// </summary>
        public void Die()
        {
            m_Status = AXObjectStatus.Dead;
        }
    }
}
