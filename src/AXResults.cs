/*
 * Shows the end-of-level results panel over the level drawn behind it. Activate runs first: it
 * clears particles and, on a single-player win, computes rank, stats, trophies and credits. Init
 * then sets the texts for the current game state, scoring push blocks and sorting players after a
 * battle, and saves. Update waits for an A press to hide the panel and go to NextState on a win or
 * to the main menu otherwise. Draw shows score, time, rank and credits for one winning player, or
 * the sorted ranking when several play.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ArkX
{
    public class AXResults : AXUIFrame
    {
        protected AXSprite m_Rank;
        protected int m_EarnedCredit = 0;
        protected SpriteFont m_SpriteFont;
        //========================================================
        public override bool LoadContent()
        {
            // 800 by 800 panel with a near-opaque tint; m_Rank starts null and is only rebuilt by
            // a single-player win.
            SetPosition(0, 0, 800, 800);
            m_SpriteFont = AXObject.m_ContentMgr.Load<SpriteFont>("PlayersFont");
            m_FileName = "bloc_normal";
            m_FGColor = new Color(255, 255, 255, 240);

            m_Rank = null;
            return base.LoadContent();
        }
        /// <summary>
        /// State entered after a win; the loss path ignores it and returns to the main menu.
        /// </summary>
        public AXGameState NextState = AXGameState.MainMenu;
        //=========================================================
        public void Activate(bool p_Win)
        {
            AXObject.m_Game.m_Players.StopWizz();
            AXObject.m_Level.m_ParticleEngine.Clear();

            m_Win = p_Win;
            if (p_Win)
            {
                AXAudio.Instance.PlaySE(AXSoundEffect.Bravo);
                // Winning the level whose ID equals the single-level count grants the end trophy.
                if (AXObject.m_Level.m_ID == AXParams.Params.SingleLevelsCount)
                {
                    AXObject.m_Game.m_TrophyMgr.GrantTrophy(AXTrophy.SingleOver);
                }

                //Rank
                if (AXObject.m_Game.m_Players.Count == 1)
                {
                    // The rank badge starts large at (100,150), size 400, and shrinks to 30 by 30
                    // beside the "Rank :" line, 238 right and 150 down from the open position.
                    m_Rank = new AXSprite();
                    m_Rank.SetPosition(100, 150, 400, 400);
                    m_Rank.MoveTo(new Vector4(m_OpenPosition.X + 238
                                                    , m_OpenPosition.Y + 150, 30, 30), 30);
                    m_Rank.SetFrameSet(AXObject.m_Game.m_ResMgr.m_RankTexture, 5);
                    // Rank 0 is best and falls as more time remains: 80% left gives 4 - int(3.2) =
                    // 1, and an m_LossCount of 0 takes one more off, giving 0. The badge frame set
                    // has 5 frames.
                    int v_Rank = 4 - (int)(((float)AXObject.m_Level.m_Timeout * 4f) / AXObject.m_Level.m_InitialTimeout);
                    if (AXObject.m_Level.m_LossCount == 0)
                    {
                        v_Rank--;
                    }
                    m_Rank.SetCurFrame(v_Rank);

                    // Stats are saved before the all-levels check, so this level's new rank is
                    // already counted there.
                    AXObject.m_Level.SaveStats(v_Rank);
                    if (v_Rank == 0)
                    {
                        AXObject.m_Game.m_TrophyMgr.GrantTrophy(AXTrophy.SRankOnce);

                        bool allS = true;
                        // Every single level, IDs 1 to the count, must have best rank 0; the first
                        // other rank ends the search.
                        for (int i = 0; i < AXParams.Params.SingleLevelsCount; i++)
                        {
                            AXLevelInfo v_Info = AXObject.m_Game.m_Save.GetOrCreateLevelInfo(i + 1);
                            if (v_Info.m_BestRank != 0)
                            {
                                allS = false;
                                break;
                            }
                        }

                        if (allS)
                        {
                            AXObject.m_Game.m_TrophyMgr.GrantTrophy(AXTrophy.SRankAll);
                        }
                    }

                    if (AXObject.m_Level.m_LossCount >= AXParams.Params.GreatLossValue)
                    {
                        AXObject.m_Game.m_TrophyMgr.GrantTrophy(AXTrophy.GreatLoss);
                    }
                    if (AXObject.m_Level.m_BallsCountMax >= AXParams.Params.JunglerValue &&
                        AXObject.m_Level.m_LossCount == 0)
                    {
                        AXObject.m_Game.m_TrophyMgr.GrantTrophy(AXTrophy.Jungler);
                    }

                    //credits
                    m_EarnedCredit = 1000 - v_Rank * 200;
                    // A rank r earns 1000 - 200r credits, so rank 3 earns 400; the Capitalist
                    // trophy checks the new saved total.
                    AXObject.m_Game.m_Save.m_Data.m_Credits += m_EarnedCredit;
                    if (AXObject.m_Game.m_Save.m_Data.m_Credits >= AXParams.Params.CapitalistValue)
                    {
                        AXObject.m_Game.m_TrophyMgr.GrantTrophy(AXTrophy.Capitalist);
                    }
                }
                else
                {
                    m_Rank = null;
                }
            }

            // Init and Show run on wins and losses alike.
            Init();
            Show();
        }

        protected string m_SubText = "";
        protected bool m_Win = true;
        //==========================================================
        public void Init()
        {

            // Texts are chosen from the game state current when Init runs.
            if (AXObject.m_Game.GameState == AXGameState.LevelCleared)
            {
                m_Title = "Level " + AXObject.m_Level.m_ID + " cleared!";
                m_MainText = "";
                m_SubText = "Press A to continue";

            }
            else if (AXObject.m_Game.GameState == AXGameState.LevelLost)
            {
                m_Title = "Game Over";
                m_MainText = "Seems you need a little more training...\n\nDid you know you can engage \nmore than 1 ball at a time\nto be faster? (X Button)";
                m_SubText = "Press A to go back to the main menu";
            }
            else if (AXObject.m_Game.GameState == AXGameState.ResultsMulti)
            {
                //add points
                m_Title = "Battle Results";
                m_MainText = "";
                m_SubText = "Press A to continue";
  
                //count pushblocs
                foreach (AXDeadZone v_Zone in AXObject.m_Level.m_DeadZones)
                {
                    // Battle scoring: each push block inside a non-normal dead zone gives that
                    // zone's owner +1 for a PushBlocIn zone and -1 for any other type; zones
                    // without an owner score nothing.
                    if (v_Zone.m_Type != AXDeadZoneType.Normal)
                    {
                        foreach (AXBrick v_Bloc in AXObject.m_Level.m_Blocs)
                        {
                            if (v_Bloc.m_Type == AXBlocType.PushBloc &&
                                v_Zone.Collide(v_Bloc))
                            {
                                if (v_Zone.m_Owner != null)
                                {
                                    if (v_Zone.m_Type == AXDeadZoneType.PushBlocIn)
                                    {
                                        v_Zone.m_Owner.Points++;  
                                    }
                                    else
                                    {
                                        v_Zone.m_Owner.Points--;  
                                    }
                                }
                            }
                        }

                    }
                }

                //sort them
                SortPlayers();
            }

            // Every Init shows the save message and saves the game.
            AXObject.m_Game.m_TrophyMgr.ShowSaveMessage();
            AXObject.m_Game.m_Save.Save();
        }
        //===========================================================
        public override void Update(GameTime p_GT)
        {
            // The save keeps being updated every frame, even while the panel is still opening.
            AXObject.m_Game.m_Save.Update();

            if (IsOpened())
            {
                AXControllerType v_Type = AXController.WhoPressedAButton();
                // An A press from any controller closes the panel.
                if (v_Type != AXControllerType.NoOne)
                {
                    Hide();
                    if (m_Win)
                    {
                        AXObject.m_Game.SetGameState(NextState, null);
                    }
                    else
                    {
                        AXObject.m_Game.DispMainMenu();
                    }
                }

                if (m_Rank != null)
                {
                    m_Rank.Update(p_GT);
                }
            }
            base.Update(p_GT);
        }
        //===========================================================
        public override void Draw(GameTime p_GT)
        {
            Vector2 v_Pos = new Vector2(m_Position.X + 20, m_Position.Y + 30);
            Color v_Color = new Color(20, 20, 40);

            AXObject.m_Level.Draw(p_GT);
            base.Draw(p_GT);

            if (IsOpened())
            {
                m_Sprite.Begin();
                if (AXObject.m_Game.m_Players.Count == 1 && m_Win)
                {
                    AXPlayer p = AXObject.m_Game.m_Players.Get(0);
                    //Score
                    m_Sprite.DrawString(m_SpriteFont, p.Name + " score : " + p.Score.ToString(), v_Pos, v_Color);
                    v_Pos.Y += 30;

                    //Elapsed time
                    int v_Time = (int)((AXObject.m_Level.m_InitialTimeout - AXObject.m_Level.m_Timeout) / 1000);
                    // Elapsed seconds come from the timeouts divided by 1000. Minutes are split
                    // off without padding, so 125 seconds prints as 2:5s.
                    string v_Str = "";
                    if (v_Time >= 60)
                    {
                        int minutes = v_Time / 60;
                        v_Str = minutes + ":";
                        v_Time %= 60;
                    }
                    v_Str += v_Time + "s";
                    m_Sprite.DrawString(m_SpriteFont, "Elapsed Time :  " + v_Str, v_Pos, v_Color);
                    v_Pos.Y += 30;

                    if (m_Win)
                    {
                        //rank
                        m_Sprite.DrawString(m_SpriteFont, "Rank : ", v_Pos, v_Color);
                        // The extra 40 leaves room for the rank badge, which is drawn after the
                        // sprite batch ends.
                        v_Pos.Y += 40;

                        //earned credits
                        m_Sprite.DrawString(m_SpriteFont, "Earned Credits :  " + m_EarnedCredit.ToString(),
                                            v_Pos, v_Color);
                        v_Pos.Y += 30;

                        //total credits
                        m_Sprite.DrawString(m_SpriteFont, "Total Credits :    " + AXObject.m_Game.m_Save.m_Data.m_Credits.ToString(),
                                            v_Pos, v_Color);
                    }
                }
                else if (AXObject.m_Game.m_Players.Count > 1)
                {
                    // First place is drawn in goldenrod with 30 spacing, the rest in dark gray
                    // with 20; the prompt below then takes whichever colour was set last.
                    for (int i = 1; i <= m_SortedList.Count; i++)
                    {
                        AXPlayer p = m_SortedList[i - 1];
                        if (i == 1)
                        {
                            v_Color = Color.Goldenrod;
                            m_Sprite.DrawString(m_SpriteFont, "#" + i + " " + p.Name + ", Points: " + p.Points
                                                                + " Score: " + p.Score, v_Pos, v_Color);

                            v_Pos.Y += 30;
                        }
                        else
                        {
                            v_Color = Color.DarkGray;
                            m_Sprite.DrawString(m_SpriteFont, "#" + i + " " + p.Name + ", Points: " + p.Points
                                                                + " Score: " + p.Score, v_Pos, v_Color);
                            v_Pos.Y += 20;
                        }

                    }

                }
                // The prompt sits 200 below the last drawn line.
                v_Pos.Y += 200;
                m_Sprite.DrawString(m_SpriteFont, m_SubText, v_Pos, v_Color);
                m_Sprite.End();

                //Rank
                if (m_Win && m_Rank != null)
                {
                    m_Rank.Draw(p_GT);
                }

            }
        }
        //===========================================================
        public List<AXPlayer> m_SortedList = new List<AXPlayer>();
        /// <summary>
        /// Insertion sort into m_SortedList, highest Points first, then highest Score. A player
        /// tied on both goes ahead of those already inserted. For example, A(3 pts, 100), B(3, 200)
        /// and C(5, 0) give C, B, A.
        /// </summary>
        public void SortPlayers()
        {
            m_SortedList.Clear();
            foreach (AXPlayer p in AXObject.m_Game.m_Players.m_Players)
            {
                int index = 0;
                foreach (AXPlayer v_Other in m_SortedList)
                {
                    if (p.Points < v_Other.Points)
                    {
                        index++;
                    }
                    else if (p.Points == v_Other.Points)
                    {
                        if (p.Score < v_Other.Score)
                        {
                            index++;
                        }
                        else
                        {
                            break;
                        }
                    }
                    else
                        break;
                }
                m_SortedList.Insert(index, p);
            }
        }
    }
}
