/*
 * Models a game ball. It is placed from level XML or beside a pad, then each frame it either rides
 * its owning pad while taped or moves freely, leaving a trail particle, until it times out after a
 * set number of frames without a touch. Collisions are resolved in TestCollide by dispatching on
 * the exact type of the other object: pad and brick bounces are handed to those objects, and
 * dead-zone hits are scored here. Touch resets the combo, killed-boss and idle counters, and pads
 * call it on every bounce and launch. SetOwnerPad and the taped branch of Update share one
 * placement rule: centre the ball on the pad, then push it out along the pad's normal.
 */
using System;
using System.Xml;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

namespace ArkX
{
    // Ball class
    public class AXBall : AXSprite
    {
        /// <summary>
        /// Player credited with this ball, taken from the pad in SetOwnerPad and on every pad
        /// bounce; when null, a dead-zone hit charges only the zone owner.
        /// </summary>
        public AXPlayer m_Owner;
        public bool IsBlocThru = false;
        public AXPad m_OwnerPad;
        /// <summary>
        /// While true the ball follows its pad in Update and TestCollide ignores every object;
        /// AXPad clears it when it fires the ball.
        /// </summary>
        public bool m_IsTaped = false;
        public bool m_BeingWarped = false;
        public int m_Combo = 1;
        public int m_Power = 1;
        public AXBrick m_KilledBoss = null;
        /// <summary>
        /// A cursor ball is held motionless each frame and plays no sound on touching the bounds.
        /// </summary>
        public bool m_IsCursor = false;

        /// <summary>
        /// Free-moving frames since the last Touch, incremented once per Update and compared
        /// against AXParams.Params.BallsLife to time the ball out.
        /// </summary>
        public int m_LastTouch = 0;

        /// <summary>
        /// Called when a pad bounces or launches the ball: the combo drops back to 1, the boss
        /// reference is cleared and the idle counter restarts.
        /// </summary>
        public void Touch(GameTime p_GT)
        {
            m_KilledBoss = null;
            m_Combo = 1;
            m_LastTouch = 0;
        }

        public AXBall()
        {
            SetBoundingRect(0, 0, 800, 800);
            // The default vector (1, -5) has length sqrt(26) ≈ 5.10, which becomes the scalar
            // speed that bounces later preserve.
            m_SpeedVect = new Vector2(1, -5);
            m_Speed = m_SpeedVect.Length();
            // Z and W are the ball's width and height (15 × 15), which the pad-normal offset uses
            // to place the ball clear of the pad.
            m_Position.Z = 15;
            m_Position.W = 15;
            LoadContent();
        }

        public static void InitTextures(ContentManager p_ContentMgr,
            GraphicsDeviceManager p_GfxMgr)
        {
        }

        public override bool LoadContent()
        {
            m_Texture = m_Game.m_ResMgr.m_BallTexture;
            m_Sprite = m_Game.m_ResMgr.m_SpriteBatch;
            return true;
        }
        public bool LoadFromXml(XmlElement p_Node)
        {
            // With no ball node the ball still loads at (50, 50), keeps the constructor's speed
            // and returns true.
            if (p_Node == null)
            {
                AXHelper.TraceError("Ball node is missing in the level file");
                m_Position.X = 50;
                m_Position.Y = 50;
            }
            else
            {
                XmlElement tBallPos = (XmlElement)p_Node.SelectSingleNode("position");
                m_Position.X = AXHelper.ParseInt(tBallPos.GetAttribute("x"));
                m_Position.Y = AXHelper.ParseInt(tBallPos.GetAttribute("y"));
                m_SpeedVect = AXHelper.ParseVector2(tBallPos.GetAttribute("speed"));
                m_Speed = m_SpeedVect.Length();
                // A zero-length speed vector falls back to (1, -6), length sqrt(37) ≈ 6.08, so the
                // ball never starts stationary.
                if (m_Speed == 0)
                {
                    m_SpeedVect = new Vector2(1, -6);
                    m_Speed = m_SpeedVect.Length();
                }

            }
            return true;
        }

        public override void Update(GameTime p_GT)
        {
            if (m_IsTaped == true && m_OwnerPad != null)
            {
                // A taped ball is re-centred on its pad every frame, then offset along the normal
                // by height + 1 = 16. With the default normal (0, -1) it sits 16 pixels above the
                // pad centre, and the offsets are truncated to int.
                SetCenter(m_OwnerPad.GetCenter());
                Vector2 y = m_OwnerPad.m_Normal;
                y *= (m_Position.W + 1);
                m_Position.Y += (int)y.Y;
                m_Position.X += (int)y.X;
            }
            else
            {
                if (m_IsCursor == true)
                {
                    m_Speed = 0;
                    m_SpeedVect = Vector2.Zero;
                }

                // The position before moving is kept, so the trail particle appears where the ball
                // was rather than where it ends up.
                Vector2 tVect = new Vector2(m_Position.X, m_Position.Y);
                base.Update(p_GT);
                if (m_BoundingTouched == true && m_IsCursor == false)
                    AXAudio.Instance.PlaySE(AXSoundEffect.BlocBroken);


                // One trail particle per frame, in the ball's colour with alpha 200.
                m_Level.m_ParticleEngine.EmitSingleParticle(tVect, 10).m_FGColor =
                    new Color(m_FGColor.R, m_FGColor.G, m_FGColor.B, 200);

                // Once BallsLife is exceeded the ball dies and the owner gets back the life that
                // LoadBall took for it. Because the check runs before the increment, with
                // BallsLife 600 the ball dies on the 602nd free update after its last Touch.
                if (m_LastTouch > AXParams.Params.BallsLife)
                {
                    if (m_Owner != null)
                        m_Owner.Lifes++;
                    m_Status = AXObjectStatus.Dead;
                    m_Level.m_ParticleEngine.EmitText(GetCenter(), "Ball Timeout!", Color.LightGreen, 125);
                }
                m_LastTouch++;
            }
        }

        /// <summary>
        /// Resets the bonus-driven state before AXPad.ApplyBonusesToBall reapplies the owner's
        /// current bonuses, so a bonus the owner no longer holds stops affecting the ball at its
        /// next pad bounce.
        /// </summary>
        public void ClearBonuses()
        {
            IsBlocThru = false;
            m_Texture = m_Game.m_ResMgr.m_BallTexture;
        }
        public void SetInvisible()
        {
            m_Texture = m_Game.m_ResMgr.m_BallInvisibleTexture;
        }

        /// <summary>
        /// Returns true when the hit was handled here and false for a taped ball, no overlap or an
        /// unknown type; for a bullet, the bullet's own result is returned.
        /// </summary>
        public override bool TestCollide(AXSprite p_Object, GameTime p_GT)
        {
            bool tRet = true;
            if (m_IsTaped == true)
                return false;
            if (!Collide(p_Object))
                return false;

            if (p_Object.GetType() == typeof(AXBall))
            {
                // maj speed vector
                Vector2 vb = GetCenter() - p_Object.GetCenter();
                // Ball against ball: the centre-to-centre vector is added to this ball and
                // subtracted from the other, then each is rescaled to its own speed, so only
                // direction changes. With centres 10 apart on X and velocities (0,5) and (0,-5),
                // this ball gets (10,5) scaled to length 5 and the other gets (-10,-5) scaled to
                // 5.
                m_SpeedVect += vb;
                p_Object.m_SpeedVect -= vb;
                m_SpeedVect.Normalize();
                m_SpeedVect *= m_Speed;
                p_Object.m_SpeedVect.Normalize();
                p_Object.m_SpeedVect *= p_Object.m_Speed;
                AXAudio.Instance.PlaySE(AXSoundEffect.Ball2Metal);
            }
            else if (p_Object.GetType() == typeof(AXPad))
            {
                AXPad tPad = (AXPad)p_Object;
                tPad.BounceBall(this, p_GT);
            }
            else if (p_Object.GetType() == typeof(AXBrick))
            {
                AXBrick tBloc = (AXBrick)p_Object;
                tBloc.BounceBall(this);
            }
            else if (p_Object.GetType() == typeof(AXDeadZone))
            {
                AXDeadZone tDZ = (AXDeadZone)p_Object;
                // Only Normal dead zones act; a hit on any other type returns true with no effect.
                if (tDZ.m_Type == AXDeadZoneType.Normal)
                {
                    if (tDZ.m_Owner != null)
                    {
                        // if the zone owner has a LifeSaver
                        if (tDZ.m_Owner.HasBonus(AXBonusType.life_saver) == true)
                        {
                            // With a life saver the zone owner gains a life, and the ball is still
                            // removed below, with no points or loss counted.
                            tDZ.m_Owner.Lifes++;
                            m_Level.m_ParticleEngine.EmitText(GetCenter(), "Catch!", Color.Silver, 125);
                        }
                        else
                        {
                            // add points to scorer
                            if (m_Owner != null)
                            {
                                // Dropping your own ball into your own zone costs a point; a
                                // rival's ball scores a point for the rival instead and takes
                                // nothing from the zone owner.
                                if (m_Owner == tDZ.m_Owner)
                                {
                                    m_Owner.Points--;
                                    m_Level.m_ParticleEngine.EmitText(GetCenter(), AXHelper.RandOops(), Color.Red, 125);
                                }
                                else
                                {
                                    if (m_OwnerPad != null)
                                        m_Level.m_ParticleEngine.EmitText(m_OwnerPad.GetCenter(), AXHelper.RandOwned(), Color.Green, 125);
                                    m_Owner.Points += 1;
                                }
                            }
                            else
                            {
                                // An ownerless ball charges the zone owner a point.
                                tDZ.m_Owner.Points--;
                            }
                            AXAudio.Instance.PlaySE(AXSoundEffect.BallLost);
                            m_Level.m_LossCount++;
                        }
                    }
                    else
                    {
                        // add points to scorer
                        if (m_Owner != null)
                        {
                            // A zone with no owner only credits the ball's owner and counts a
                            // loss.
                            m_Owner.Points += 1;
                        }
                        AXAudio.Instance.PlaySE(AXSoundEffect.BallLost);
                        m_Level.m_LossCount++;
                    }
                    // Every hit on a Normal dead zone removes the ball, whichever branch scored
                    // it.
                    m_Status = AXObjectStatus.Dead;
                }
            }
            else if (p_Object.GetType() == typeof(AXBullet))
            {
                tRet = p_Object.TestCollide(this, p_GT);
            }
            else
            {
                tRet = false;
            }
            return tRet;         // Tell the caller that this object has been sucessfully modified
        }

        /// <summary>
        /// Takes the pad's player and colour and places the ball against the pad face with the same
        /// offset as taped Update; it does not set m_IsTaped, which LoadBall does next.
        /// </summary>
        public void SetOwnerPad(AXPad p_Pad)
        {
            m_Owner = p_Pad.m_Owner;
            if (m_Owner != null)
                m_FGColor = m_Owner.m_Color;
            m_OwnerPad = p_Pad;
            SetCenter(p_Pad.GetCenter());
            Vector2 y = m_OwnerPad.m_Normal;
            y *= (m_Position.W + 1);
            m_Position.Y += (int)y.Y;
            m_Position.X += (int)y.X;
        }
    }
}
