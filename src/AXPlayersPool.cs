/*
 * Holds the game's players, with each one tied to a controller type. AddPlayer returns the
 * existing player for a pad type or creates a new one, naming it after the gamer signed in at the
 * matching index. Players with type NoOne are never matched as duplicates, and Find relies on this
 * to grow the list until a given index exists. The rest of the methods loop over every player to
 * update them, reset scores, clear bonuses, stop vibration or total their lives.
 */
namespace ArkX
{
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


    public class AXPlayersPool : AXObject
    {
        public List<AXPlayer> m_Players = new List<AXPlayer>();

        public int Count
        {
            get { return m_Players.Count; }
        }

        public AXPlayer Get(int p_Ind) 
        {
          // An index at or past the end returns null instead of throwing, and Find uses that null
          // to know when to add players.
          if (p_Ind >= Count) 
          {
            return null;
          }
          
          return m_Players[p_Ind];
        }

        public void ClearPool()
        {
            m_Players.Clear();
        }

        public bool IsAnyoneDisconnected()
        {
            foreach ( AXPlayer player in m_Players )
            {
                if (player.Controller.IsConnected == false)
                {
                    return true;
                }
            }

            return false;
        }

        public AXPlayer AddPlayer(AXControllerType p_Type)
        {
            // NoOne skips the duplicate check, so every call with NoOne adds a new player.
            if (p_Type != AXControllerType.NoOne)
            {
                foreach (AXPlayer player in m_Players)
                {
                    if (player.Controller.m_CType == p_Type)
                    {
                        return player;
                    }
                }
            }

            AXPlayer newPlayer = new AXPlayer( p_Type );
            SignedInGamer gamer = null;

            switch (p_Type)
            {
                case AXControllerType.Pad1:
                    // Pad N takes the gamertag at PlayerIndex N only when at least N gamers are
                    // signed in; otherwise the new player keeps the name AXPlayer gave it.
                    if (Gamer.SignedInGamers.Count >= 1)
                    {
                        gamer = Gamer.SignedInGamers[PlayerIndex.One];
                    }
                    break;

                case AXControllerType.Pad2:
                        if (Gamer.SignedInGamers.Count >= 2)
                        {
                            gamer = Gamer.SignedInGamers[PlayerIndex.Two];
                        }
                        break;

                case AXControllerType.Pad3:
                        if (Gamer.SignedInGamers.Count >= 3)
                        {
                            gamer = Gamer.SignedInGamers[PlayerIndex.Three];
                        }
                        break;

                case AXControllerType.Pad4:
                        if (Gamer.SignedInGamers.Count >= 4)
                        {
                            gamer = Gamer.SignedInGamers[PlayerIndex.Four];
                        }
                        break;

                default:
                        break;
            }

            if (gamer != null)
            {
                newPlayer.Name = gamer.Gamertag;
            }

            m_Players.Add(newPlayer);

            return newPlayer;
        }

        public void StopWizz()
        {
            foreach (AXPlayer player in m_Players)
            {
                player.Controller.StopWizz();
            }
        }

        public int GetTotalLivesCount()
        {
            int lCount = 0;

            foreach (AXPlayer player in m_Players)
            {
                lCount += player.Lifes;
            }

            return lCount;
        }

        public bool RmPlayer(AXControllerType p_Type)
        {
            foreach (AXPlayer player in m_Players)
            {
                if (player.Controller.m_CType== p_Type)
                {
                    // Returning right after Remove means the loop never advances on the changed
                    // list, and only the first matching player is removed.
                    m_Players.Remove(player);
                    return true;
                }
            }

            return false;
        }

        public void ClearBonuses()
        {
            foreach (AXPlayer player in m_Players)
            {
                player.Clear();
            }
        }

        public void ResetScore()
        {
          foreach (AXPlayer player in m_Players)
          {
            player.Score = 0;
            player.Points = 0;
            // Each player starts again with zero score and points and three lives.
            player.Lifes = 3;
          }
        }

        public bool AcceptPlayersLoop()
        {
            return false;  
        }

        public void CreateSinglePoolMouse()
        { }


        /// <summary>
        /// For example, "Player2" becomes "2" and then index 1; if the pool is empty, two NoOne
        /// players are added and the second one is returned.
        /// </summary>
        public AXPlayer Find(string p_ID)
        {
            p_ID = p_ID.ToLower();
            p_ID = p_ID.Replace("player", "");
            
            int pInd = AXHelper.ParseInt(p_ID) - 1;

            AXPlayer player = Get(pInd);
            // The loop ends because each AddPlayer(NoOne) call adds one more player.
            while (player == null)
            {
                AddPlayer(AXControllerType.NoOne);
                player = Get(pInd);
            }

            return player;            
        }

        public void Update(GameTime p_GT)
        {
            foreach ( AXPlayer player in m_Players )
            {
                player.Update(p_GT);
            }
        }

    }

}
