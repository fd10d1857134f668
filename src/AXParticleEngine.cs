/*
 * Keeps a list of live particles and creates them as explosion bursts, reversed bursts, text
 * particles or single sprites. Each Update advances every particle and removes those whose status
 * is Dead; Draw renders the rest in insertion order. Clear drops them all at once.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ArkX
{
    public class AXParticleEngine : AXObject
    {
        protected List<AXParticle> m_Particles = new List<AXParticle>();
        /// <summary>
        /// Checked only when a burst starts, so a burst begun at 79 particles still adds all 16,
        /// reaching 95.
        /// </summary>
        protected const int MAX_PARTICLE = 80;
        //==================================================
        public AXParticleEngine()
        {
            // AXParticle.Init runs each time an engine is constructed.
            AXParticle.Init();
        }
        //==================================================
        public void EmitBomb(Vector2 p_Center, int p_Power)
        {
            if (m_Particles.Count >= MAX_PARTICLE)
            {
                return;
            }
            for (int i = 0; i < 16; i++)
            {

                // Life is Rand(5, 5+power)+50 and size Rand(15, 15+power)+20. Speed per axis is
                // (Rand(0, 2*power) - power) >> 2, so power 8 gives about -2 to 2 and stronger
                // bursts spread farther.
                AXParticle v_Part = EmitSingleParticle(p_Center, AXHelper.Rand(5, 5 + p_Power) + 50);

                v_Part.m_SpeedVect.X = (AXHelper.Rand(0, p_Power << 1) - p_Power) >> 2;
                v_Part.m_SpeedVect.Y = (AXHelper.Rand(0, p_Power << 1) - p_Power) >> 2;
                v_Part.m_Speed = v_Part.m_SpeedVect.Length();

                v_Part.m_Position.Z = v_Part.m_Position.W = AXHelper.Rand(15, 15 + p_Power) + 20;

                v_Part.m_FGColor = new Color(255, 245, 230);
            }
        }
        //==================================================
        public void EmitText(Vector2 p_Center, string p_Text, Color p_Color,
                                int p_Life)
        {
            AXTextParticle v_Part = new AXTextParticle();
            v_Part.LoadContent();
            v_Part.m_FGColor = p_Color;
            v_Part.m_Text = p_Text;
            v_Part.SetCenter(p_Center);
            v_Part.SetLife(p_Life);
            m_Particles.Add(v_Part);
        }
        //=================================================
        /// <summary>
        /// The reverse of EmitBomb: a burst the size of a default explosion whose particles start
        /// where the outward ones would end and gather onto the centre as their life runs out.
        /// </summary>
        public void EmitInvBomb(Vector2 p_Center)
        {
            int v_First = m_Particles.Count;
            EmitBomb(p_Center, AXParams.Params.ExplosionRadius >> 3);
            // Only the particles this call added are changed: each is pushed out by speed times
            // (life - 1) and its speed reversed. If EmitBomb hit the cap, nothing was added and
            // the loop does nothing.
            for (int i = v_First; i < m_Particles.Count; i++)
            {
                AXParticle v_Part = m_Particles[i];
                v_Part.Translate(v_Part.m_SpeedVect * (v_Part.m_Life - 1));
                v_Part.m_SpeedVect = -v_Part.m_SpeedVect;
            }
        }
        //===================================================
        public void Clear()
        {
            m_Particles.Clear();
        }
        //====================================================
        public AXParticle EmitSingleParticle(Vector2 p_Pos, int p_Life)
        {
            // Default 15 by 15 white particle at the given point.
            return EmitSingleParticle(new Vector4(p_Pos.X, p_Pos.Y, 15, 15), p_Life, Color.White);
        }
        //====================================================
        public AXParticle EmitSingleParticle(Vector4 p_Pos, int p_Life
                                        , Color p_Color)
        {
            AXParticle v_Part = new AXParticle();
            v_Part.LoadContent();
            v_Part.m_Position = p_Pos;
            v_Part.m_FGColor = p_Color;
            v_Part.SetLife(p_Life);
            m_Particles.Add(v_Part);
            return v_Part;
        }
        //===================================================
        public void Update(GameTime p_GT)
        {
            for (int i = 0; i < m_Particles.Count; i++)
            {
                AXParticle v_Part = m_Particles[i];
                v_Part.Update(p_GT);
                if (v_Part.m_Status == AXObjectStatus.Dead)
                {
                    // Stepping i back keeps the index on the element that moved into the removed
                    // slot, so none is skipped.
                    m_Particles.RemoveAt(i);
                    i--;
                }
            }
        }
        //==================================================
        public void Draw(GameTime p_GT)
        {
            foreach (AXParticle v_Particle in m_Particles)
            {
                v_Particle.Draw(p_GT);
            }
        }
    }
}
