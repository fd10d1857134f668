/*
 * Runs a shop screen inside a frame: nine shop items laid out in a grid, plus a separate riddle
 * frame whose answer can be bought with credits. LoadContent builds the items and frames, and
 * Activate refreshes the items and shows the shop with the cursor on. Deactivate turns the cursor
 * off and saves progress. Each Update checks back input first; while the riddle frame is open, it
 * rebuilds the riddle text and handles the purchase instead of updating the items. Draw renders
 * the main menu background, the credit line and the items, then the riddle frame on top.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace ArkX
{
    public class AXShop : AXUIFrame
    {
        /// <summary>
        /// Filled once in LoadContent; the same list drives update, draw and UI refresh.
        /// </summary>
        protected List<AXShopItem> m_List = new List<AXShopItem>();

        public AXUIFrame m_RiddleFrame = new AXUIFrame();

        public override bool LoadContent()
        {
            m_Title = "ArkX::Shop";
            m_OpenPosition = new Vector4(20, 20, 960, 760);

            // The first two arguments step by 320 and 200, placing the nine items in three columns
            // and three rows inside the frame.
            AXShopItem lItem = new AXShopItem(30, 130, 10000, "level38", "    - Level 38 -");
            m_List.Add(lItem);

            lItem = new AXShopItem(350, 130, 5000, "2p", "- 2 Players level -");
            m_List.Add(lItem);

            lItem = new AXShopItem(670, 130, 20000, "level40", "     - Level 40 -");
            m_List.Add(lItem);

            lItem = new AXShopItem(30, 330, 7500, "level37", "    - Level 37 -");
            m_List.Add(lItem);

            lItem = new AXShopItem(350, 330, 15000, "riddle", "     - Riddle - \n   The Bears color");
            m_List.Add(lItem);

            lItem = new AXShopItem(670, 330, 2500, "mplayers", "- Multiplayer Mode -");
            lItem.m_FirstCaption = "- Multiplayer Mode -";
            m_List.Add(lItem);

            lItem = new AXShopItem(30, 530, 4000, "4p", " - 4 Players level -");
            m_List.Add(lItem);

            lItem = new AXShopItem(350, 530, 10000, "altbg", "      Alternate\n     Backgound\n");
            m_List.Add(lItem);

            lItem = new AXShopItem(670, 530, 5000, "level39", "     - Level 39 -");
            m_List.Add(lItem);

            // Each item loads its own content before the base frame does.
            foreach (AXShopItem lI in m_List)
            {
                lI.LoadContent();
            }

            // The riddle frame uses the same open position as the shop, so it covers the same area
            // when shown.
            m_RiddleFrame.LoadContent();
            m_RiddleFrame.m_OpenPosition = new Vector4(20, 20, 960, 760);
            m_RiddleFrame.m_Title = "The Bears Color";

            return base.LoadContent();
        }

        public override void Update(GameTime p_GT)
        {
            // The main menu background keeps animating behind the shop.
            m_Game.m_MainMenu.UpdateBG(p_GT);

            base.Update(p_GT);

            // Back or B closes only the riddle when it is visible. Otherwise it leaves the shop
            // for the main menu and returns, so nothing else runs this frame.
            if (AXController.AnyonePressBack() || AXController.WhoPressedBButton() != AXControllerType.NoOne)
            {
                if (m_RiddleFrame.IsVisible())
                {
                    m_RiddleFrame.Hide();
                }
                else
                {
                    this.Hide();
                    m_Game.DispMainMenu();
                    return;
                }
            }

            // While the frame is not fully open, neither the riddle nor the items react.
            if (IsOpened() == false) return;

            m_RiddleFrame.Update(p_GT);
            if (m_RiddleFrame.IsOpened())
            {
                // The text is reassigned from scratch every frame, so the += lines never pile up
                // across frames, and the ending always reflects the current unlock state.
                m_RiddleFrame.m_MainText = "Mr Sierra is lost somewhere. He has no map, no water, nothing but a \n";
                m_RiddleFrame.m_MainText += "compass. \n";
                m_RiddleFrame.m_MainText += "He decides to take a nap, and then thinks about the way to go.\n\n";
                m_RiddleFrame.m_MainText += "He takes his compass, and start walking south.\n";
                m_RiddleFrame.m_MainText += "After approximately 1Km, he changes his mind, and head west, \n";
                m_RiddleFrame.m_MainText += "during one more km.\n";
                m_RiddleFrame.m_MainText += "A short break later, he finally decides to head north. \n";
                m_RiddleFrame.m_MainText += "He keeps walking 1Km, and notices...\n";
                m_RiddleFrame.m_MainText += "that he just came back to the place he had a nap.\n\n";
                m_RiddleFrame.m_MainText += "So the question is...\n";
                m_RiddleFrame.m_MainText += "What color are the bears?\n\n\n";

                if (!m_Game.m_Save.IsCodeUnlocked("riddle_answered"))
                {
                    // The purchase needs at least 20000 credits and a Start press in the same
                    // frame. With 25000 credits, a press leaves 5000 and unlocks the code, so the
                    // next frame shows the answer branch.
                    if (m_Game.m_Save.m_Data.m_Credits >= 20000)
                    {
                        if (AXController.AnyonePressStart())
                        {
                            m_Game.m_Save.m_Data.m_Credits -= 20000;
                            m_Game.m_Save.UnlockCode("riddle_answered");
                            AXAudio.Instance.PlaySE(AXSoundEffect.CashRegister);
                        }
                    }
                    // This prompt shows even when credits are short; in that case Start does
                    // nothing.
                    m_RiddleFrame.m_MainText += "Press start to get the solution, but it will cost you 20000 Credits";
                }
                else
                {
                    m_RiddleFrame.m_MainText += "- Answer -\n";
                    m_RiddleFrame.m_MainText += "The little trip of Mr Sierra looks illogical,\n";
                    m_RiddleFrame.m_MainText += "knowing he had a compass.";
                    m_RiddleFrame.m_MainText += "However, if you consider the Earth as what it is, \n";
                    m_RiddleFrame.m_MainText += "i.e a sphere, there is one possible location that would make sense: \n";
                    m_RiddleFrame.m_MainText += "North Pole.Thus, the bears color is White.";
                }
                // Returning here stops the shop items from updating while the riddle is open, so
                // input does not reach the items behind it.
                return;
            }

            foreach (AXShopItem lI in m_List)
            {
                lI.Update(p_GT);
            }
        }

        public override void Draw(GameTime p_GT)
        {
            m_Game.m_MainMenu.DrawBG(p_GT);

            base.Draw(p_GT);

            if (IsOpened())
            {
                // Credits are read from the save data on every draw, so a purchase shows in the
                // next frame.
                DrawString("Remaining Credits : " + m_Game.m_Save.m_Data.m_Credits + ". Click on an item to buy it.", 10, 40, new Color(60,60,60));

                foreach (AXShopItem lI in m_List)
                {
                    lI.Draw(p_GT);
                }

                // Drawn after the items so that it overlays them when open.
                m_RiddleFrame.Draw(p_GT);

            }
        }

        public override void Activate()
        {
            // The cursor is turned on here and off again in Deactivate.
            AXObject.m_Game.m_Cursor.Enabled = true;
            foreach (AXShopItem lI in m_List)
            {
                    // Each item refreshes its UI before the frame is shown.
                    lI.UpdateUI();
            }
            Show();
            base.Activate();
        }

        public override void Deactivate()
        {
            AXObject.m_Game.m_Cursor.Enabled = false;
            base.Deactivate();
            // Progress, including spent credits and unlocked codes held in the save, is written on
            // leaving the shop, after the base deactivation and the save message.
            m_Game.m_TrophyMgr.ShowSaveMessage();
            m_Game.m_Save.Save();
        }

    }
}
