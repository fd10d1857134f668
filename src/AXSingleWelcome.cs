/*
 * The single-player level-select frame. LoadContent builds a grid of AXLevelBtn tiles plus a
 * preview sprite, and Activate re-reads each tile's save entry before showing the frame. Update
 * keeps the main menu background animating, returns to the main menu on back or B, and otherwise
 * tracks the hovered tile: it plays a sound on entry, starts loading the level on click, and shows
 * a screenshot or a placeholder in the preview. Draw paints the menu background and frame, then
 * chapter headings, tiles and preview, but only while the frame is open.
 */
using System;
using System.Collections.Generic;

namespace ArkX
{
    public class AXSingleWelcome : AXUIFrame
    {
        protected AXSprite m_Preview;

        public override bool LoadContent()
        {
            // The preview starts as a zero-sized box at (500,400) and moves to a 320 by 200 box at
            // (340,510).
            m_Preview = new AXSprite();
            m_Preview.m_Texture = m_Game.m_ResMgr.m_UnknownLevelTexture;
            m_Preview.m_FGColor = Microsoft.Xna.Framework.Graphics.Color.Black;
            m_Preview.m_Position = new Microsoft.Xna.Framework.Vector4(500, 400, 0, 0);
            m_Preview.MoveTo(new Microsoft.Xna.Framework.Vector4(340,510,320,200), 20);

            m_OpenPosition = new Microsoft.Xna.Framework.Vector4(
                20,
                20,
                960,
                760);

            m_Title = "ArkX::Single Player Mode";

            // Tiles are 70 by 50. The X step comes before the row check, so the first tile of each
            // row still starts at 60. Trace: i=0 lands at (60,100), i=1 at (150,100), i=9 at
            // (870,100), and i=10 wraps to (60,200), which gives ten tiles per row and 100 pixels
            // between rows.
            Microsoft.Xna.Framework.Vector4 NextPos = new Microsoft.Xna.Framework.Vector4(
                0,
                0,
                70,
                50);
            NextPos.Y = 0;
            NextPos.X = 60;


            for (int i = 0; i < AXParams.Params.SingleLevelsCount; i++)
            {

                NextPos.X += 90;

                if (i % 10 == 0)
                {
                    NextPos.X = 60;
                    NextPos.Y += 100;
                }

                AXLevelBtn NewBtn = new AXLevelBtn();
                // Vector4 is a struct, so each button keeps its own copy, and later changes to
                // NextPos do not move buttons already placed.
                NewBtn.m_Position = NextPos;
                NewBtn.LoadContent();

                // Level IDs are 1-based, so the loop index is shifted by one.
                NewBtn.SetID(i + 1);

                m_Btns.Add(NewBtn);

            }

            return base.LoadContent();
        }

        public override void Update(Microsoft.Xna.Framework.GameTime p_GT)
        {
            m_Game.m_MainMenu.UpdateBG(p_GT);
            base.Update(p_GT);

            // Back or B from any controller leaves the screen before any hover or click is
            // handled.
            if ( AXController.AnyonePressBack() || AXController.WhoPressedBButton() != AXControllerType.NoOne)
            {
                Hide();
                m_Game.DispMainMenu();
            }
            else if (IsOpened())
            {
                bool ClickPressed = m_Game.m_Cursor.Clicking;
                // The preview is reset to a black tint each frame, so it stays dark unless a
                // hovered tile sets it otherwise.
                m_Preview.m_FGColor = Microsoft.Xna.Framework.Graphics.Color.Black;
                string PreviewName;
                foreach (AXLevelBtn lvlBtn in m_Btns)
                {
                    if (lvlBtn.Collide(m_Game.m_Cursor))
                    {
                        // The sound plays only when the cursor enters a tile, because m_Selected
                        // stays true while the cursor remains on it.
                        if (! lvlBtn.m_Selected)
                        {
                            lvlBtn.m_Selected = true;
                            if (lvlBtn.m_Available)
                            {
                                AXAudio.Instance.PlaySE(AXSoundEffect.MenuSelect);
                            }
                        }

                        // A click starts loading only on an available tile. The loop still
                        // finishes updating the remaining buttons in the same frame.
                        if (ClickPressed && lvlBtn.m_Available)
                        {
                            m_Game.m_NextLevel = lvlBtn.m_Info.m_LevelID;
                            Hide();
                            m_Game.SetGameState(AXGameState.LoadingLevel, null);
                        }

                        if (lvlBtn.m_Available)
                        {
                            // The level ID is zero-padded to three digits, so level 7 maps to
                            // "textures/levels_scr/single_007".
                            PreviewName = "textures/levels_scr/single_" + lvlBtn.m_Info.m_LevelID.ToString("D3");
                            try
                            {
                                // This runs on every frame the cursor stays on the tile. If the
                                // load throws, the tint stays black over a single-pixel texture.
                                m_Preview.m_Texture = AXObject.m_ContentMgr.Load<Microsoft.Xna.Framework.Graphics.Texture2D>(PreviewName);
                                m_Preview.m_FGColor = Microsoft.Xna.Framework.Graphics.Color.White;
                            }
                            catch (Exception)
                            {
                                // Missing preview
                                m_Preview.m_Texture = m_Game.m_ResMgr.m_SinglePixelTexture;
                            }
                        }
                        else
                        {
                            // A locked tile shows the generic unknown-level image, untinted.
                            m_Preview.m_FGColor = Microsoft.Xna.Framework.Graphics.Color.White;
                            m_Preview.m_Texture = m_Game.m_ResMgr.m_UnknownLevelTexture;
                        }

                    }
                    else
                    {
                        // Clearing the flag when the cursor leaves lets the hover sound play again
                        // on the next entry.
                        lvlBtn.m_Selected = false;
                    }

                    // Each button is updated after its hover flag is set, so its tint reflects
                    // this frame's cursor.
                    lvlBtn.Update(p_GT);
                }
                m_Preview.Update(p_GT);
            }
        }

        public override void Draw(Microsoft.Xna.Framework.GameTime p_GT)
        {
            Microsoft.Xna.Framework.Graphics.Color chapterTitlesColor = new Microsoft.Xna.Framework.Graphics.Color(40, 40, 40);
            // The headings start 20 right of and 50 below the frame's open position and step down
            // 100 each, the same step as the tile rows.
            Microsoft.Xna.Framework.Vector2 chapterTitlesPos = new Microsoft.Xna.Framework.Vector2(this.m_OpenPosition.X + 20, this.m_OpenPosition.Y + 50);

            m_Game.m_MainMenu.DrawBG(p_GT);
            base.Draw(p_GT);

            if (IsOpened())
            {
                m_Sprite.Begin(
                    Microsoft.Xna.Framework.Graphics.SpriteBlendMode.AlphaBlend,
                    Microsoft.Xna.Framework.Graphics.SpriteSortMode.Immediate,
                    Microsoft.Xna.Framework.Graphics.SaveStateMode.None,
                    m_Transform);

                m_Sprite.DrawString(m_Game.m_ResMgr.m_SpriteFont, "Chapter 1", chapterTitlesPos, chapterTitlesColor);
                chapterTitlesPos.Y += 100;
                m_Sprite.DrawString(m_Game.m_ResMgr.m_SpriteFont, "Chapter 2", chapterTitlesPos, chapterTitlesColor);
                chapterTitlesPos.Y += 100;
                m_Sprite.DrawString(m_Game.m_ResMgr.m_SpriteFont, "Chapter 3", chapterTitlesPos, chapterTitlesColor);
                chapterTitlesPos.Y += 100;
                m_Sprite.DrawString(m_Game.m_ResMgr.m_SpriteFont, "Final Chapter", chapterTitlesPos, chapterTitlesColor);
                chapterTitlesPos.Y += 100;

                m_Sprite.End();

                foreach (AXLevelBtn lvlBtn in m_Btns)
                {
                    lvlBtn.Draw(p_GT);
                }

                m_Preview.Draw(p_GT);
            }
            
        }

        /// <summary>
        /// Enables the cursor for hover and click before showing the frame.
        /// </summary>
        public override void Activate()
        {
            m_Game.m_Cursor.Enabled = true;
            foreach (AXLevelBtn lvlBtn in m_Btns)
            {
                // Rebinding each tile to its own ID reloads its save entry, so unlocks and ranks
                // won since the frame was built are shown.
                lvlBtn.SetID(lvlBtn.m_Info.m_LevelID);
            }

            Show();

            base.Activate();
        }

        /// <summary>
        /// Filled by LoadContent and then used by Activate, Update and Draw.
        /// </summary>
        protected List<AXLevelBtn> m_Btns = new List<AXLevelBtn>();
    }
}
