/*
 * A rectangular zone sprite loaded from a level XML node. It is drawn as a stretched single pixel
 * at 180/255 alpha, and it hands collision tests for balls, bullets and bonuses over to those
 * objects. LoadFromXml sets the owner, type, rectangle and first blend mode. Update then keeps the
 * blend mode of Normal zones in step with the owner's life_saver bonus.
 */
using System;
using System.Xml;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ArkX
{

    public class AXDeadZone : AXSprite
    {
        public AXPlayer m_Owner;
        public AXDeadZoneType m_Type;

        public override bool LoadContent()
        {
            m_FileName = "single_pixel";
            m_EffectName = "fx2d_004";
            m_FGColor = new Color(255, 255, 255, 180);

            return base.LoadContent();
        }

        public bool LoadFromXml(XmlElement p_Node)
        {
            // The owner is looked up by the "player" attribute through the game's player pool.
            m_Owner = AXObject.m_Game.m_Players.Find(p_Node.GetAttribute("player"));
            try
            {
                // The parse ignores case. A missing attribute yields an empty string, and an
                // unknown name makes Enum.Parse throw, so both cases fall back to Normal.
                m_Type = (AXDeadZoneType)Enum.Parse(typeof(AXDeadZoneType), p_Node.GetAttribute("type"), true);
            }
            catch (Exception e)
            {
                m_Type = AXDeadZoneType.Normal;
            }

            XmlElement posNode = (XmlElement)p_Node.SelectSingleNode("position");
            m_Position.X = AXHelper.GetAttribAsInt(posNode, "x");
            m_Position.Y = AXHelper.GetAttribAsInt(posNode, "y");
            // Z and W hold the width and height, not coordinates; a missing or non-numeric
            // attribute becomes 0 through ParseInt.
            m_Position.Z = AXHelper.GetAttribAsInt(posNode, "width");
            m_Position.W = AXHelper.GetAttribAsInt(posNode, "height");
            // Tile counts scale with size in units of 400, so a width of 800 gives 2.
            m_TileX = m_Position.Z / 400;
            m_TileY = m_Position.W / 400;

            // Only PushBlocIn gets a fixed additive look here; Normal zones have their mode
            // rewritten on every Update.
            if (m_Type == AXDeadZoneType.PushBlocIn)
            {
                m_BlendMode = SpriteBlendMode.Additive;
            }
            else
            {
                m_BlendMode = SpriteBlendMode.AlphaBlend;
            }
            return true;
        }

        public override bool TestCollide(AXSprite p_Object, GameTime p_GT)
        {
            // The check is on the exact type, so subclasses are not matched; the moving object
            // runs the test with this zone as its argument.
            if (p_Object.GetType() == typeof(AXBall))
            {
                return p_Object.TestCollide(this, p_GT);
            }
            else if (p_Object.GetType() == typeof(AXBullet))
            {
                return p_Object.TestCollide(this, p_GT);
            }
            else if (p_Object.GetType() == typeof(AXBonus))
            {
                return p_Object.TestCollide(this, p_GT);
            }
            return false;
        }

        public override void Update(GameTime p_GT)
        {
            // Only Normal zones react to the owner's life_saver bonus.
            if (m_Type == AXDeadZoneType.Normal)
            {
                if (m_Owner.HasBonus(AXBonusType.life_saver))
                {
                    m_BlendMode = SpriteBlendMode.Additive;
                }
                else
                {
                    m_BlendMode = SpriteBlendMode.AlphaBlend;
                }
            }

            base.Update(p_GT);
        }

    }
}
