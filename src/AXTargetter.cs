/*
 * An aiming line attached to a pad: a single-pixel texture stretched to 50 by 2, drawn from the
 * pad's centre and rotated by m_Angle. MoveTargetRel turns relative input into an aim direction
 * and angle. Update keeps the line on the pad's centre, and Draw renders it. All three do nothing
 * while the sprite is hidden.
 */
using System;

namespace ArkX
{
    public class AXTargetter : AXSprite
    {
        public AXPad m_OwnerPad;
        public Microsoft.Xna.Framework.Vector2 Direction = new Microsoft.Xna.Framework.Vector2(0, -1);
        /// <summary>
        /// The rotation in radians used by Draw. It keeps this starting value until MoveTargetRel
        /// is first called.
        /// </summary>
        protected float m_Angle = 1.4f;
        protected float m_TotalMoves = 0;

        /// <summary>
        /// The pad is dereferenced here, so it must not be null.
        /// </summary>
        public AXTargetter(AXPad p_Owner)
        {
            m_OwnerPad = p_Owner;
            Direction = m_OwnerPad.m_Normal;
        }

        /// <summary>
        /// Accumulates input into an offset along the pad's tangent, which is the pad's normal with
        /// its components swapped and made positive. The aim is the normal plus that offset.
        /// Example: with normal (0,-1), a move of 100 adds 0.2, the direction becomes (0.2,-1)
        /// normalised to about (0.196,-0.981), and the angle is acos(0.196), about 1.373, negated
        /// to -1.373 because Y is negative.
        /// </summary>
        public void MoveTargetRel(int p_Val)
        {
            if (!Visible)
            {
                return;
            }
            float fVal = p_Val;
            fVal /= 500;

            m_TotalMoves += fVal;
            Direction = new Microsoft.Xna.Framework.Vector2(
                Math.Abs(m_OwnerPad.m_Normal.Y),
                Math.Abs(m_OwnerPad.m_Normal.X));
            Direction *= m_TotalMoves;
            Direction += m_OwnerPad.m_Normal;
            Direction.Normalize();

            m_Angle = (float)Math.Acos(Direction.X);
            // Acos only returns 0 to pi, so the sign of Y sets the side of the angle.
            if ((float)Math.Asin(Direction.Y) < 0)
            {
                m_Angle = -m_Angle;
            }
              
        }

        public override bool LoadContent()
        {
            m_Position.Z = 50;
            m_Position.W = 2;
            m_FileName = "single_pixel";
            m_FGColor = new Microsoft.Xna.Framework.Graphics.Color(255, 255, 255, 200);
            return base.LoadContent();
        }

        public override void Update(Microsoft.Xna.Framework.GameTime p_GT)
        {
            if (!Visible)
            {
                return;
            }
            if (m_OwnerPad != null)
            {
                // Anchors the line at the centre of the pad, using the pad's X and Y plus half its
                // Z and W.
                m_Position.X = m_OwnerPad.m_Position.X + m_OwnerPad.m_Position.Z / 2;
                m_Position.Y = m_OwnerPad.m_Position.Y + m_OwnerPad.m_Position.W / 2;
            }
        }

        public override void Draw(Microsoft.Xna.Framework.GameTime p_GT)
        {
            if (!Visible)
            {
                return;
            }
            m_Sprite.Begin(
                Microsoft.Xna.Framework.Graphics.SpriteBlendMode.AlphaBlend,
                Microsoft.Xna.Framework.Graphics.SpriteSortMode.Deferred,
                Microsoft.Xna.Framework.Graphics.SaveStateMode.None,
                m_Transform);

            if (m_Texture != null)
            {
                // The rotation origin is the texture's top-left corner, so the line turns about
                // the pad centre set in Update.
                m_Sprite.Draw(m_Texture, Position, null, m_FGColor, m_Angle, new Microsoft.Xna.Framework.Vector2(0, 0), Microsoft.Xna.Framework.Graphics.SpriteEffects.None, 0);
            }
            m_Sprite.End();
        }
    }
}
