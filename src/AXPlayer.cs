using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace ArkX
{
    /// <summary>
    /// Represent a player
    /// This class holds all player's attributes and method
    /// It is an acolyte like all dynamic game object
    /// </summary>
    public class AXPlayer : AXObject
    {

        public int Score = 0;
        public int Lifes = 3;
        public int Points = 0;

        public string Name = "Player 1";
        public Color m_Color = Color.White;

        public List<AXBonus> Bonuses = new List<AXBonus>();
        public AXController Controller = new AXController();
        public List<AXPad> Pads = new List<AXPad>();
        public int ClearedLevels = 0;

        protected int UpdateCnt = 0;

        /// <summary>
        /// New Player instance
        /// </summary>
        /// <param name="p_Type">type of controller for the new player</param>
        public AXPlayer(AXControllerType p_Type)
        {
            // Rank comes from the controller type; the pool size is used only for types not
            // listed.
            int rank = AXObject.m_Game.m_Players.Count + 1;
            switch (p_Type)
            {
                case AXControllerType.Keyboard:
                    rank = 2;
                    break;
                case AXControllerType.Mouse:
                    rank = 1;
                    break;
                case AXControllerType.Pad1:
                    rank = 1;
                    break;
                case AXControllerType.Pad2:
                    rank = 2;
                    break;
                case AXControllerType.Pad3:
                    rank = 3;
                    break;
                case AXControllerType.Pad4:
                    rank = 4;
                    break;
            }
            Name = "Player " + rank.ToString();
            // Rank 1 keeps white; ranks 2 to 4 get red, green and blue tints.
            if (rank == 2)
                m_Color = new Color(255, 200, 200);
            if (rank == 3)
                m_Color = new Color(200, 255, 200);
            if (rank == 4)
                m_Color = new Color(200, 200, 255);
            Controller.SetType(p_Type);
        }

        /// <summary>
        /// Test if a specific controller with specified index is connected.
        /// </summary>
        /// <param name="p_Index">index to test</param>        
        public static bool IsConnected(PlayerIndex p_Index)
        {
            bool connected = false;                    
            foreach (SignedInGamer g in Gamer.SignedInGamers)
            {
                if (g.PlayerIndex == p_Index)
                {
                    connected = true;
                    break;
                }
            }      
            return connected;
        }

        public void Update(GameTime p_GT)
        {
            Controller.Update();

            // At most one expired bonus is removed per update, and the loop stops right after,
            // since removing during foreach would break the enumeration.
            foreach (AXBonus bonus in Bonuses)
            {
                bonus.Update(p_GT);
                if (!bonus.IsActive)
                {
                    Bonuses.Remove(bonus);
                    break;
                }
            }
            // X launches a ball from a random pad, tries the others if that pad can't load one,
            // then waits 20 updates before the next launch.
            if (Controller.XBtn && UpdateCnt <= 0 && Lifes > 0)
            {
                AXPad pad = Pads[AXHelper.Rand(0, Pads.Count - 1)];
                if (!pad.LoadBall())
                {
                    foreach (AXPad ap in Pads)
                    {
                        if (ap != pad && ap.LoadBall())
                        {
                            UpdateCnt = 20;
                            break;
                        }
                    }
                }
                else
                {
                    UpdateCnt = 20;
                }
            }
            if (UpdateCnt > 0)
            {
                UpdateCnt--;
            }
        }

        /// <summary>
        /// Add a new bonus the players bonuses list
        /// This methods also checks if the bonus exists and
        /// if utterly replace it or not
        /// </summary>
        /// <param name="p_Bonus">the bonus to add</param>
        public void AddBonus(AXBonus p_Bonus)
        {
            // A bonus already held extends its duration instead of being added again. A repeated
            // invert_owner instead cancels the existing one and restores its pad.
            foreach (AXBonus bonus in Bonuses)
            {
                if (bonus.Type == p_Bonus.Type)
                {
                    if (bonus.Type == AXBonusType.invert_owner)
                    {
                        bonus.m_TargetPad.m_Invert = false;
                        // The method returns right after this removal, so the enumeration never
                        // continues over the changed list.
                        Bonuses.Remove(bonus);
                    }
                    else
                    {
                        bonus.m_Duration += p_Bonus.m_Duration;
                    }
                    return;
                }
            }
            Bonuses.Add(p_Bonus);
        }

        /// <summary>
        /// Check if the player has a bonus with a specified
        /// type of bonus
        /// </summary>
        /// <param name="p_Type">type of bonus to look for</param>
        public bool HasBonus(AXBonusType p_Type)
        {
            foreach (AXBonus bonus in Bonuses)
            {
                if (bonus.Type == p_Type)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Clear the player's bonuses list
        /// </summary>
        public void Clear()
        {
            Bonuses.Clear();
            Pads.Clear();
        }
    }
}
