/*
 * Implements a player's paddle, horizontal or vertical, moved each frame from its owner's
 * controller and clamped to the 800×800 field. Balls taped to the pad wait in m_TapedBalls:
 * LoadBall creates one at the cost of a life, and the A button fires the oldest along the
 * targetter's direction. Otherwise A fires bullets while the gun bonus is held, and B applies a
 * stacked bonus. BounceBall reflects a ball, steers it by the hit point and the pad's motion, then
 * re-applies the owner's bonuses through ApplyBonusesToBall. ApplyBonus sends level-wide bonuses
 * to the level and stores lasting ones on the owner.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

namespace ArkX
{
    // Pad class
    public class AXPad : AXSprite
    {
        public AXPlayer m_Owner;
        protected AXPlayerID m_PlayerID;
        public AXPadType m_Type;
        /// <summary>
        /// While set, the pad jitters and ignores input; see Update.
        /// </summary>
        public bool m_Wizzed;
        public bool m_Gun;
        public bool m_RandBounce;
        public bool m_InvisibleBalls;
        /// <summary>
        /// Aim marker that gives launched balls and bullets their direction and bullets their start
        /// point; it is shown only while the pad has a gun or a taped ball.
        /// </summary>
        public AXTargetter m_Targetter;
        /// <summary>
        /// Game time in ms of the last launch or shot; both actions read it, so they share one
        /// ShotsInterval cooldown.
        /// </summary>
        protected double m_LastShotTime = 0;
        public bool m_Tape = false;
        /// <summary>
        /// Flips the sign of both movement and aim input.
        /// </summary>
        public bool m_Invert = false;
        /// <summary>
        /// Bonus held back for the B button; Draw shows it at the pad centre.
        /// </summary>
        public AXBonus m_StackedBonus = null;

        public override bool LoadContent()
        {
            // Horizontal pads are 100×25 and vertical ones 25×100; MaximizePad later changes only
            // the long side.
            if (m_Type == AXPadType.Horizontal)
            {
                m_Texture = m_Game.m_ResMgr.m_PadTexture;
                m_Position.Z = 100;
                m_Position.W = 25;
            }
            else
            {
                m_Texture = m_Game.m_ResMgr.m_PadVTexture;
                m_Position.Z = 25;
                m_Position.W = 100;
            }

            // Each LoadContent builds a fresh targetter, which stays hidden until Update decides
            // otherwise.
            m_Targetter = new AXTargetter(this);
            m_Targetter.LoadContent();
            m_Targetter.Visible = false;

            return base.LoadContent();
        }

        public override void Update(GameTime p_GT)
        {
            // A pad without an owner is frozen and skips even the targetter update.
            if (m_Owner == null)
                return;

            // Velocity is rebuilt from input every frame, so the pad never drifts once input
            // stops.
            m_Speed = 0;
            m_SpeedVect = Vector2.Zero;
            // In size survival the pad shrinks every frame by SizeSurvivalStep times the level's
            // modifier coefficient, bounded below by PadSizeMin inside MaximizePad.
            if (m_Level.m_SizeSurvival)
                MaximizePad((-AXParams.Params.SizeSurvivalStep) * m_Level.m_ModifiersCoef);
            if (m_Wizzed)
            {
                // Jitters the pad by -5 to +5 pixels along its axis while wizzed, and the player
                // gets no control.
                int tRnd = AXHelper.Rand(0, 10) - 5;
                if (m_Type == AXPadType.Horizontal)
                    m_Position.X += tRnd;
                else
                    m_Position.Y += tRnd;

                m_Owner.Controller.Wizz();
            }
            else
            {
                m_Owner.Controller.StopWizz();
                if (m_Type == AXPadType.Horizontal)
                {
                    // Shoulder buttons dash at a fixed DashValue and take priority over the
                    // stick's DX, while the secondary stick axis moves the targetter.
                    if (m_Owner.Controller.LBtn == true)
                        m_Speed = -AXParams.Params.DashValue;
                    else if (m_Owner.Controller.RBtn == true)
                        m_Speed = AXParams.Params.DashValue;
                    else
                        m_Speed = m_Owner.Controller.DX;

                    if (m_Invert)
                    {
                        m_SpeedVect.X = -m_Speed;
                        m_Targetter.MoveTargetRel(-m_Owner.Controller.DAltX);
                    }
                    else
                    {
                        m_SpeedVect.X = m_Speed;
                        m_Targetter.MoveTargetRel(m_Owner.Controller.DAltX);
                    }

                }
                else if (m_Type == AXPadType.Vertical)
                {
                    if (m_Owner.Controller.LBtn == true)
                        m_Speed = -AXParams.Params.DashValue;
                    else if (m_Owner.Controller.RBtn == true)
                        m_Speed = AXParams.Params.DashValue;
                    else
                        m_Speed = m_Owner.Controller.DY;

                    if (m_Invert)
                    {
                        m_SpeedVect.Y = -m_Speed;
                        m_Targetter.MoveTargetRel(-m_Owner.Controller.DAltY);
                    }
                    else
                    {
                        m_SpeedVect.Y = m_Speed;
                        m_Targetter.MoveTargetRel(m_Owner.Controller.DAltY);
                    }
                }
                // The sign stays in m_SpeedVect and m_Speed keeps only the magnitude; BounceBall
                // adds this vector to a ball it hits.
                if (m_Speed < 0)
                    m_Speed = -m_Speed;
                base.Update(p_GT);

                // The pad is clamped to the 800-pixel field on both axes; for example, a
                // horizontal pad 100 wide that reaches x 760 is pulled back to 700.
                if (m_Position.X < 0)
                    m_Position.X = 0;
                else if (m_Position.X + m_Position.Z > 800)
                    m_Position.X = 800 - m_Position.Z;
                if (m_Position.Y < 0)
                    m_Position.Y = 0;
                else if (m_Position.Y + m_Position.W > 800)
                    m_Position.Y = 800 - m_Position.W;

                // At most one action runs per frame. Launching a taped ball outranks the gun, and
                // both wait for the shared cooldown, so with ShotsInterval 250 and a last shot at
                // 1000 ms the next comes after 1250 ms. B applies the stacked bonus only on frames
                // when neither A branch runs.
                if ((m_TapedBalls.Count > 0) && m_Owner.Controller.ABtn == true &&
                    m_LastShotTime + AXParams.Params.ShotsInterval < p_GT.TotalGameTime.TotalMilliseconds)
                {
                    // Taped balls leave oldest first. The ball is removed from the list even if it
                    // is no longer taped, and nothing else happens that frame.
                    AXBall tBall = m_TapedBalls[0];
                    m_TapedBalls.RemoveAt(0);
                    if (tBall.m_IsTaped == true)
                    {
                        tBall.SetSpeedDirection(m_Targetter.Direction);
                        tBall.m_IsTaped = false;
                        // Two immediate updates move the launched ball away from the pad, and
                        // Touch restarts its combo and idle timer.
                        tBall.Update(p_GT);
                        tBall.Update(p_GT);
                        tBall.Touch(p_GT);
                        m_LastShotTime = p_GT.TotalGameTime.TotalMilliseconds;
                    }
                }
                else if (m_Gun == true && m_Owner.Controller.ABtn == true &&
                    m_LastShotTime + AXParams.Params.ShotsInterval < p_GT.TotalGameTime.TotalMilliseconds)
                {
                    AXAudio.Instance.PlaySE(AXSoundEffect.Shoot);
                    m_LastShotTime = p_GT.TotalGameTime.TotalMilliseconds;
                    AXBullet tBullet = new AXBullet();
                    tBullet.m_Owner = m_Owner;
                    tBullet.m_OwnerPad = this;
                    // The bullet starts at the targetter's position, moves along its direction at
                    // BulletSpeed and is advanced two steps before the level receives it.
                    tBullet.m_SpeedVect = m_Targetter.Direction * AXParams.Params.BulletSpeed;
                    tBullet.m_Speed = AXParams.Params.BulletSpeed;
                    tBullet.m_Position.X = m_Targetter.m_Position.X;
                    tBullet.m_Position.Y = m_Targetter.m_Position.Y;
                    tBullet.Update(p_GT);
                    tBullet.Update(p_GT);
                    m_Level.AddBullet(tBullet);
                }
                else if (m_Owner.Controller.BBtn == true && m_StackedBonus != null)
                {
                    AXAudio.Instance.PlaySE(AXSoundEffect.BonusPickup);
                    m_StackedBonus.m_FGColor = Color.White;
                    ApplyBonus(m_StackedBonus);
                    m_StackedBonus = null;
                }

            }


            // Visibility is recomputed after input, so the aim marker disappears as soon as the
            // last taped ball leaves and no gun is held.
            if (m_Gun == true || m_TapedBalls.Count > 0)
                m_Targetter.Visible = true;
            else
                m_Targetter.Visible = false;
            m_Targetter.Update(p_GT);
        }

        /// <summary>
        /// Gives the pad a new taped ball unless it already holds one or the owner has no lives;
        /// the ball costs a life, adds a point and is registered with the level. Returns whether a
        /// ball was made.
        /// </summary>
        public bool LoadBall()
        {
            if (m_TapedBalls.Count != 0)
                return false;
            if (m_Owner.Lifes <= 0)
                return false;

            // Create a new ball
            AXBall tBall = new AXBall();
            tBall.SetOwnerPad(this);
            // The ball is taped before the bonuses are applied, so a tape_pad bonus does not add
            // it to m_TapedBalls a second time.
            tBall.m_IsTaped = true;
            ApplyBonusesToBall(tBall);
            m_TapedBalls.Add(tBall);
            m_Level.AddBall(tBall);
            m_Owner.Lifes--;
            m_Owner.Points++;
            return true;
        }

        public bool BounceBall(AXBall p_Ball, GameTime p_GT)
        {
            // The ball takes the owner's colour even when taped, and a taped ball returns without
            // any change of course.
            p_Ball.m_FGColor = m_Owner.m_Color;
            if (p_Ball.m_IsTaped == true)
                return true;
            Vector2 hitOffset = p_Ball.GetCenter() - GetCenter();
            float ballSpeed = p_Ball.m_Speed;
            // bounce on a Horizontal pad
            if (m_Type == AXPadType.Horizontal)
            {
                // The hit offset becomes the steering term: its perpendicular part is forced to ±5
                // toward the ball's side, and its parallel part is divided by a sixteenth of the
                // pad length. On a 100-wide pad that divisor is 6.25, so a hit 25 px right of
                // centre adds 4 to X and an edge hit at 50 adds 8.
                if (hitOffset.Y > 0)
                    hitOffset.Y = +5;
                else
                    hitOffset.Y = -5;
                hitOffset.X = hitOffset.X / (m_Position.Z / 16);
                p_Ball.m_SpeedVect.Y = -p_Ball.m_SpeedVect.Y;
            }
            // bounce on a Vertical
            else
            {
                if (hitOffset.X > 0)
                    hitOffset.X = +5;
                else
                    hitOffset.X = -5;
                hitOffset.Y = hitOffset.Y / (m_Position.W / 16);
                p_Ball.m_SpeedVect.X = -p_Ball.m_SpeedVect.X;

            }
            // Adding the steering term and the pad's velocity, then rescaling to the earlier
            // speed, changes direction but never speed. For example, ball (2, 5) at ≈5.39 meeting
            // a still pad from above 25 px right of centre reflects to (2, -5), plus (4, -5) gives
            // (6, -10), rescaled to ≈(2.77, -4.62).
            p_Ball.m_SpeedVect += hitOffset;
            p_Ball.m_SpeedVect += m_SpeedVect;
            p_Ball.m_SpeedVect.Normalize();
            p_Ball.m_SpeedVect *= ballSpeed;
            // The ball now belongs to this player for scoring, and re-applying bonuses here may
            // tape it back onto this pad.
            p_Ball.m_Owner = m_Owner;
            p_Ball.Touch(p_GT);
            ApplyBonusesToBall(p_Ball);
            p_Ball.ApplyCollideVect(this);
            AXAudio.Instance.PlaySE(AXSoundEffect.BlocBroken);
            return true;
        }

        /// <summary>
        /// Points the bonus at this pad, then either triggers an immediate effect on the level or
        /// the pad, or, for any type not listed, stores it on the owner, where ApplyBonusesToBall
        /// finds ball bonuses. The *_others types become the matching owner-side type and go to the
        /// other pads through the level. Start runs on the bonus in every case.
        /// </summary>
        public bool ApplyBonus(AXBonus p_Bonus)
        {
            p_Bonus.m_TargetPad = this;
            if (p_Bonus.Type == AXBonusType.triple_ball)
            {
                m_Level.BonusTripleBall();
            }
            else if (p_Bonus.Type == AXBonusType.speed_up)
            {
                m_Level.BonusSpeedUp();
            }
            else if (p_Bonus.Type == AXBonusType.speed_down)
            {
                m_Level.BonusSpeedDown();
            }
            else if (p_Bonus.Type == AXBonusType.maximize_pad)
            {
                MaximizePad();
            }
            else if (p_Bonus.Type == AXBonusType.minimize_pad)
            {
                MinimizePad();
            }
            else if (p_Bonus.Type == AXBonusType.life_up)
            {
                m_Owner.Lifes++;
            }
            else if (p_Bonus.Type == AXBonusType.level_cleared)
            {
                m_Level.ExplodeAll(this);
            }
            else if (p_Bonus.Type == AXBonusType.wizz_others)
            {
                m_Level.ApplyBonusToOthers(this, AXBonusType.wizz_owner);
            }
            else if (p_Bonus.Type == AXBonusType.minimize_others)
            {
                m_Level.ApplyBonusToOthers(this, AXBonusType.minimize_pad);
            }
            else if (p_Bonus.Type == AXBonusType.invert_others)
            {
                m_Level.ApplyBonusToOthers(this, AXBonusType.invert_owner);
            }
            else
            {
                m_Owner.AddBonus(p_Bonus);
            }
            p_Bonus.Start();
            return true;
        }

        /// <summary>
        /// Clears the ball's bonus state and claims it for this pad, then sets block-through,
        /// invisibility and taping from the owner's stored bonuses; a ball that is already taped is
        /// not added to m_TapedBalls a second time.
        /// </summary>
        public void ApplyBonusesToBall(AXBall p_Ball)
        {
            p_Ball.ClearBonuses();
            p_Ball.m_OwnerPad = this;
            foreach (AXBonus tBonus in m_Owner.Bonuses)
            {
                if (tBonus.Type == AXBonusType.bloc_thru_ball)
                    p_Ball.IsBlocThru = true;
                if (tBonus.Type == AXBonusType.invisible_balls)
                    p_Ball.SetInvisible();
                if ((tBonus.Type == AXBonusType.tape_pad) &&
                    (p_Ball.m_IsTaped == false))
                {
                    p_Ball.m_IsTaped = true;
                    m_TapedBalls.Add(p_Ball);
                }
            }
        }

        /// <summary>
        /// Pads act only by delegating: for balls, bonuses, bullets and bricks the other object's
        /// TestCollide runs with this pad as its argument, and any other type returns false.
        /// </summary>
        public override bool TestCollide(AXSprite p_Object, GameTime p_GT)
        {
            // pads touch Balls ; Bonus
            if (p_Object.GetType() == typeof(AXBall))
                return p_Object.TestCollide(this, p_GT);
            else if (p_Object.GetType() == typeof(AXBonus))
                return p_Object.TestCollide(this, p_GT);
            else if (p_Object.GetType() == typeof(AXBullet))
                return p_Object.TestCollide(this, p_GT);
            else if (p_Object.GetType() == typeof(AXBrick))
                return p_Object.TestCollide(this, p_GT);
            return false;
        }

        /// <summary>
        /// Binds the pad to the player named in the player attribute and registers it in that
        /// player's pad list. The type is vertical only when the attribute reads "vertical" in any
        /// letter case; anything else is horizontal. Without a position node, or when the direction
        /// is zero, the normal keeps pointing up (0, -1), and balls are placed along that normal.
        /// </summary>
        public bool LoadFromXml(XmlElement p_Node)
        {
            m_Owner = m_Game.m_Players.Find(p_Node.GetAttribute("player"));
            m_Owner.Pads.Add(this);
            m_FGColor = m_Owner.m_Color;

            string tPType = p_Node.GetAttribute("type").ToLower();
            if (tPType == "vertical")
            {
                m_Type = AXPadType.Vertical;
            }
            else
            {
                m_Type = AXPadType.Horizontal;
            }

            XmlElement tPadPos = (XmlElement)p_Node.SelectSingleNode("position");
            if (tPadPos != null)
            {
                m_Position.X = AXHelper.GetAttribAsInt(tPadPos, "x");
                m_Position.Y = AXHelper.GetAttribAsInt(tPadPos, "y");
                m_Normal = AXHelper.GetAttribAsVector2(tPadPos, "direction");
                if (m_Normal == Vector2.Zero)
                    m_Normal = -Vector2.UnitY;
            }
            return true;
        }

        public void MaximizePad()
        {
            MaximizePad(AXParams.Params.PadSizeChangeStep);
        }

        public void MinimizePad()
        {
            MaximizePad(-AXParams.Params.PadSizeChangeStep);
        }
        /// <summary>
        /// Adds the amount to the pad's long side, positive to grow and negative to shrink, with a
        /// floor at PadSizeMin. The origin is not moved, so the pad resizes from its top-left end.
        /// </summary>
        public void MaximizePad(float p_Val)
        {
            if (m_Type == AXPadType.Horizontal)
            {
                m_Position.Z += p_Val;
                if (m_Position.Z < AXParams.Params.PadSizeMin)
                    m_Position.Z = AXParams.Params.PadSizeMin;
            }
            else
            {
                m_Position.W += p_Val;
                if (m_Position.W < AXParams.Params.PadSizeMin)
                    m_Position.W = AXParams.Params.PadSizeMin;
            }
        }

        public override void Draw(GameTime p_GT)
        {
            // The aim marker is drawn beneath the pad, and the stacked bonus is drawn on top after
            // being re-centred each frame.
            m_Targetter.Draw(p_GT);
            base.Draw(p_GT);
            if (m_StackedBonus != null)
            {
                m_StackedBonus.SetCenter(GetCenter());
                m_StackedBonus.Draw(p_GT);
            }
        }

        /// <summary>
        /// Balls held on the pad, oldest first: LoadBall and tape bonuses add them, and each launch
        /// removes one.
        /// </summary>
        protected List<AXBall> m_TapedBalls = new List<AXBall>();
        /// <summary>
        /// Outward face direction read from the level file; balls are offset along it.
        /// </summary>
        public Vector2 m_Normal = -Vector2.UnitY;
    }
}
