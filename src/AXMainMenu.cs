/*
 * Runs the title screen: a 3D background framed by black bars, a fading title sprite and six menu
 * buttons that slide in one after another. Activate must run before the screen is shown. It parks
 * every button off to the right at X 1000, rebuilds the Prev/Next chain and restarts the frame
 * counter that Update uses to stagger the slide-in. Update first re-reads unlock codes when the
 * save reports an update. It then handles the A press that picks the main controller or opens the
 * highlighted button, and the trial-mode text and Marketplace. Finally it moves the highlight to
 * whichever button the shared cursor touches.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace ArkX
{
    public class AXMainMenu : AX3DBackground
    {
        /// <summary>
        /// Single is built at X 520, but Activate parks it at 1000 like the others, so all six
        /// begin off to the right and slide to 520 during Update.
        /// </summary>
        private AXUIButton m_BtnSingle = new AXUIButton(AXGameState.StartSingle, 520, 290);
        private AXUIButton m_BtnShop = new AXUIButton(AXGameState.Shop, 1000, 370);

        private AXUIButton m_BtnTrophy = new AXUIButton(AXGameState.TrophyRoom, 1000, 450);
        private AXUIButton m_BtnMulti = new AXUIButton(AXGameState.StartMulti, 1000, 530);
        private AXUIButton m_BtnHelp = new AXUIButton(AXGameState.Help, 1000, 610);
        private AXUIButton m_BtnExit = new AXUIButton(AXGameState.Exiting, 1000, 690);
        /// <summary>
        /// Button currently under the cursor; it can be the locked Multiplayer button, whose own
        /// m_Selected flag then stays false.
        /// </summary>
        private AXUIButton m_Selected = null;
        private AXSprite m_MainTitle = new AXSprite();
        private string m_WelcomeText = "[Press A to Start]";
        private string m_DemoText = "";
        /// <summary>
        /// Set once the profile has been wiped by Start and Back with A; nothing here sets it back,
        /// so the wipe works once per instance of this menu.
        /// </summary>
        private bool m_Cleared = false;
        //===============================================
        public AXMainMenu()
        {
        }
        //===============================================
        public override bool LoadContent()
        {
            m_BtnSingle.LoadContent("menu_item_single");
            m_BtnTrophy.LoadContent("menu_item_trophy");
            m_BtnMulti.LoadContent("menu_item_multi");
            m_BtnShop.LoadContent("menu_item_shop");
            m_BtnExit.LoadContent("menu_item_exit");
            m_BtnHelp.LoadContent("menu_item_help");
            m_MainTitle.LoadContent("main_title");
            m_MainTitle.m_Position = new Vector4(40, 20, 600, 280);

            // Assets, colours and scale are set before base.LoadContent so that call picks them
            // up; Update overwrites several of them and reloads when the altbg code is unlocked.
            m_FGColor = new Color(0, 0, 0, 0);
            m_FileName = "single_pixel";
            m_EffectName = "fx2d_002";
            m_3DObjectName = "obj_001";
            m_3DEffectName = "fx3d_002";
            m_ObjectScale = 5;
            m_BGColor = new Color(0, 0, 0);
            m_AltColor = new Color(0, 0, 200, 150);

            return base.LoadContent();
        }
        //===============================================
        public void DrawBG(GameTime p_GT)
        {
            // Draws the base 3D background, then four black bars: top y -200..0, bottom y
            // 800..1000 after the 1000 offset, left x -200..0 and right x 1000..1200, framing a
            // 1000 by 800 area.
            base.Draw(p_GT);
            BeginDraw();
            Rectangle v_R = new Rectangle(-200, -200, 1400, 200);
            m_Sprite.Draw(AXObject.m_Game.m_ResMgr.m_SinglePixelTexture, v_R, Color.Black);
            v_R.Offset(0, 1000);
            m_Sprite.Draw(AXObject.m_Game.m_ResMgr.m_SinglePixelTexture, v_R, Color.Black);
            v_R = new Rectangle(-200, -200, 200, 1200);
            m_Sprite.Draw(AXObject.m_Game.m_ResMgr.m_SinglePixelTexture, v_R, Color.Black);
            v_R.Offset(1200, 0);
            m_Sprite.Draw(AXObject.m_Game.m_ResMgr.m_SinglePixelTexture, v_R, Color.Black);            
            EndDraw();
        }
        //=====================================
        public void UpdateBG(GameTime p_GT)
        {
            // Advances only the background, without the menu's input, selection and button logic.
            base.Update(p_GT);
        }
        //=====================================
        public override void Draw(GameTime p_GT)
        {
            DrawBG(p_GT);

            m_MainTitle.Draw(p_GT);

            // Buttons and demo text appear only once a main controller is usable; before that only
            // the welcome prompt is drawn.
            if (AXObject.m_Game.IsMainControllerUsable)
            {
                m_BtnSingle.Draw(p_GT);
                m_BtnTrophy.Draw(p_GT);
                m_BtnMulti.Draw(p_GT);
                m_BtnExit.Draw(p_GT);
                m_BtnShop.Draw(p_GT);
                m_BtnHelp.Draw(p_GT);

                if (m_DemoText != "")
                {
                    DrawString(m_DemoText, 20, 460, Color.White);
                }
            }
            else
            {
                DrawString(m_WelcomeText, 390, 520, Color.White);                
            }

            // Drawn after the buttons, this bar over x 1000..1200 hides buttons still parked at X
            // 1000 before they slide in.
            Rectangle v_R = new Rectangle(1000, -200, 200, 1200);
            BeginDraw();
            m_Sprite.Draw(AXObject.m_Game.m_ResMgr.m_SinglePixelTexture, v_R, Color.Black);
            EndDraw();
        }
        /// <summary>
        /// Previous frame's key selection; -10 matches no value v_KSel takes, so the first Update
        /// counts as a change.
        /// </summary>
        private int m_PrevKSel = -10;
        //=============================================
        public override void Update(GameTime p_GT)
        {
            // When m_Save.Update() returns true, the unlock codes are re-read: mplayers puts
            // Multiplayer back into the Trophy to Help chain in white, and altbg swaps the
            // background assets and reloads them through base.LoadContent.
            if (AXObject.m_Game.m_Save.Update())
            {
                if (AXObject.m_Game.m_Save.IsCodeUnlocked("mplayers"))
                {
                    m_BtnMulti.m_FGColor = Color.White;
                    m_BtnTrophy.m_Next = m_BtnMulti;
                    m_BtnMulti.m_Prev = m_BtnTrophy;
                    m_BtnMulti.m_Next = m_BtnHelp;
                    m_BtnHelp.m_Prev = m_BtnMulti;
                }
                if (AXObject.m_Game.m_Save.IsCodeUnlocked("altbg"))
                {
                    m_EffectName = "fx2d_006";
                    m_3DObjectName = "obj_006";
                    m_3DEffectName = "fx3d_002";
                    m_AltFileName = "bg_007";
                    m_BGColor = new Color(60, 60, 80);
                    m_AltColor = new Color(200, 200, 250, 100);
                    m_ObjectScale = 0.05f;
                    base.LoadContent();
                }
            }

            base.Update(p_GT);
            AXAudio.Instance.PlayTheme();

            m_BtnSingle.Update(p_GT);
            m_BtnShop.Update(p_GT);
            m_BtnTrophy.Update(p_GT);
            m_BtnMulti.Update(p_GT);
            m_BtnExit.Update(p_GT);
            m_BtnHelp.Update(p_GT);

            m_MainTitle.Update(p_GT);

            // Staggered slide-in: m_CurFrame counts Updates since Activate. At counts 0, 5, 10,
            // 15, 20 and 25 the next button, top to bottom, starts moving to X 520 with 80 passed
            // to MoveTo. The counter keeps growing afterwards, so no button is sent twice.
            if (AXObject.m_Game.IsMainControllerUsable)
            {
                AXUIButton v_Btn = null;
                switch (m_CurFrame)
                {
                    case 0:
                        v_Btn = m_BtnSingle; break;
                    case 5:
                        v_Btn = m_BtnShop; break;
                    case 10:
                        v_Btn = m_BtnTrophy; break;
                    case 15:
                        v_Btn = m_BtnMulti; break;
                    case 20:
                        v_Btn = m_BtnHelp; break;
                    case 25:
                        v_Btn = m_BtnExit; break;
                }

                if (v_Btn != null)
                {
                    Vector4 v_Vect = v_Btn.m_Position;
                    v_Vect.X = 520;
                    v_Btn.MoveTo(v_Vect, 80);
                }

                m_CurFrame++;
            }

            //Press A To start?
            int v_KSel = 0;
            AXControllerType v_Type = AXController.WhoPressedAButton();
            if (v_Type != AXControllerType.NoOne)
            {
                // 2 marks an A press; the switch below acts only when this value differs from the
                // previous frame's.
                v_KSel = 2;
                AXController v_Cont = new AXController();
                v_Cont.SetType(v_Type);
                v_Cont.Update();
                // With Start and Back reported down on the controller that pressed A, the profile
                // is wiped and saved. The method then returns before anything else runs this
                // frame, so m_PrevKSel and the selection are not updated.
                if (v_Cont.StartBtn && v_Cont.BackBtn && m_Cleared == false)
                {
                    //Clear save!!!
                    AXObject.m_Game.m_Save.Clear();
                    AXObject.m_Game.m_Save.Save();
                    AXObject.m_Game.m_TrophyMgr.ShowMessage("Profile Cleared!");
                    m_Cleared = true;
                    return;
                }

                // Each A press resets the player pool to just that controller.
                AXObject.m_Game.m_Players.ClearPool();
                AXObject.m_Game.m_Players.AddPlayer(v_Type);

                // Only the first successful A press picks the main controller, casting the
                // controller type to PlayerIndex. If AXPlayer.IsConnected reports it, its save is
                // loaded and the cursor enabled. Otherwise the prompt asks for sign-in and the
                // next A press tries again.
                if (AXObject.m_Game.IsMainControllerUsable == false)
                {
                    AXObject.m_Game.MainController = (PlayerIndex)v_Type;
                    AXObject.m_Game.IsMainControllerUsable = AXPlayer.IsConnected(AXObject.m_Game.MainController);
                    if (AXObject.m_Game.IsMainControllerUsable)
                    {
                        AXObject.m_Game.m_Save.Load(AXObject.m_Game.MainController);
                        AXObject.m_Game.m_Cursor.Enabled = true;
                    }
                    else
                    {
                        m_WelcomeText = "[Press A to Start]\nPlease sign in before you start";
                    }
                }
            }

            //Trial mode?
            if (Guide.IsTrialMode)
            {
                // Rebuilt every frame so it follows the trial state; the Marketplace hint is added
                // only when the main controller may buy the game.
                m_DemoText = "           - Trial Mode -\n\nOnly 200G from the real deal :-)";
                if (AXObject.m_Game.IsMainControllerUsable && AXHelper.CanBuyGame(AXObject.m_Game.MainController))
                {
                    m_DemoText += "\nPress X to open the MarketPlace";
                }
            }
            else
            {
                m_DemoText = "";
            }
            // X opens the Marketplace for the controller that pressed it, only in trial mode and
            // only if that controller may buy.
            v_Type = AXController.WhoPressedXButton();
            if (v_Type != AXControllerType.NoOne && Guide.IsTrialMode)
            {
                PlayerIndex v_Idx = (PlayerIndex)v_Type;
                if (AXHelper.CanBuyGame(v_Idx))
                {
                    Guide.ShowMarketplace(v_Idx);
                }
            }

            //Selection
            AXPlayer v_P = AXObject.m_Game.m_Players.Get(0);
            // Later checks overwrite earlier ones, so if the cursor touches several buttons the
            // last match wins in the order Exit, Single, Multi, Trophy, Shop, Help. With no hit,
            // v_Sel stays null and the highlight is dropped.
            AXUIButton v_Sel = null;
            if (AXObject.m_Game.m_Cursor.Collide(m_BtnExit))
            {
                v_Sel = m_BtnExit;
            }
            if (AXObject.m_Game.m_Cursor.Collide(m_BtnSingle))
            {
                v_Sel = m_BtnSingle;
            }
            if (AXObject.m_Game.m_Cursor.Collide(m_BtnMulti))
            {
                v_Sel = m_BtnMulti;
            }
            if (AXObject.m_Game.m_Cursor.Collide(m_BtnTrophy))
            {
                v_Sel = m_BtnTrophy;
            }
            if (AXObject.m_Game.m_Cursor.Collide(m_BtnShop))
            {
                v_Sel = m_BtnShop;
            }
            if (AXObject.m_Game.m_Cursor.Collide(m_BtnHelp))
            {
                v_Sel = m_BtnHelp;
            }

            // Cases -1 and 1 step along the Prev/Next chain from the current button; the A case
            // opens the highlighted button's GameState with its TargetFrame.
            if (v_KSel != m_PrevKSel && m_Selected != null)
            {
                switch (v_KSel)
                {
                    case -1: if (m_Selected.m_Prev != null) v_Sel = m_Selected.m_Prev; break;
                    case 0: break;
                    case 1: if (m_Selected.m_Next != null) v_Sel = m_Selected.m_Next; break;
                    // Only a highlighted button opens, so a locked Multiplayer stays shut.
                    case 2: if (m_Selected.m_Selected) AXObject.m_Game.SetGameState(m_Selected.GameState, m_Selected.TargetFrame); break;
                }
            }
            // On a change, the old button slides back to X 520 and loses its flag. The new one
            // slides to X 500, 20 left of the rest, gets the flag and plays the select sound.
            // Locked Multiplayer is the exception: it becomes m_Selected without flag or sound.
            if (v_Sel != m_Selected)
            {
                if (m_Selected != null)
                {
                    Vector4 v_Vect = m_Selected.m_Position;
                    v_Vect.X = 520;
                    m_Selected.MoveTo(v_Vect, 5);
                    m_Selected.m_Selected = false;
                }

                m_Selected = v_Sel;
                if (m_Selected != null)
                {
                    if(m_Selected!=m_BtnMulti||AXObject.m_Game.m_Save.IsCodeUnlocked("mplayers"))
                    {
                        Vector4 v_Vect = m_Selected.m_Position;
                        v_Vect.X = 500;
                        m_Selected.MoveTo(v_Vect, 5);
                        m_Selected.m_Selected = true;
                        AXAudio.Instance.PlaySE(AXSoundEffect.MenuSelect);
                    }
                }
            }
            m_PrevKSel = v_KSel;
        }
        //==============================================
        public override void Activate()
        {
            // Each visit starts fresh: background and title begin transparent and fade to white
            // with 50 passed to FadeTo. Any leftover highlight is cleared so its flag cannot open
            // a state on the next A press.
            m_FGColor = new Color(0, 0, 0, 0);
            if (m_Selected != null)
            {
                m_Selected.m_Selected = false;
                m_Selected = null;
            }

            FadeTo(new Color(255, 255, 255, 255), 50);

            m_MainTitle.m_FGColor = new Color(0, 0, 0, 0);
            m_MainTitle.FadeTo(Color.White, 50);

            m_BtnSingle.m_Position.X = 1000;
            // TargetFrame values are read from the game at each activation; Exit is given none
            // here.
            m_BtnSingle.TargetFrame = AXObject.m_Game.m_SingleWelcome;
            m_BtnShop.TargetFrame = AXObject.m_Game.m_Shop;
            m_BtnTrophy.TargetFrame = AXObject.m_Game.m_TrophyRoom;
            m_BtnMulti.TargetFrame = AXObject.m_Game.m_MultiWelcome;
            m_BtnHelp.TargetFrame = AXObject.m_Game.m_Help;

            m_BtnShop.m_Position.X = 1000;
            m_BtnTrophy.m_Position.X = 1000;
            m_BtnMulti.m_Position.X = 1000;
            m_BtnExit.m_Position.X = 1000;
            m_BtnHelp.m_Position.X = 1000;

            m_BtnSingle.ResetMoveTo();
            m_BtnMulti.ResetMoveTo();
            m_BtnTrophy.ResetMoveTo();
            m_BtnShop.ResetMoveTo();
            m_BtnExit.ResetMoveTo();
            m_BtnHelp.ResetMoveTo();

            // Fixed links of the navigation chain; the link between Trophy and Help depends on the
            // unlock check below.
            m_BtnSingle.m_Next = m_BtnShop;
            m_BtnShop.m_Prev = m_BtnSingle;
            m_BtnShop.m_Next = m_BtnTrophy;
            m_BtnTrophy.m_Prev = m_BtnShop;

            m_BtnHelp.m_Next = m_BtnExit;
            m_BtnExit.m_Prev = m_BtnHelp;

            // Locked: Multiplayer is greyed and skipped, with Trophy linking straight to Help.
            // Unlocked: it is white and sits between them, matching what Update does when the save
            // reports the code.
            if (AXObject.m_Game.m_Save.IsCodeUnlocked("mplayers") == false)
            {
                m_BtnMulti.m_FGColor = new Color(150, 150, 150, 200);
                m_BtnTrophy.m_Next = m_BtnHelp;
                m_BtnHelp.m_Prev = m_BtnTrophy;

            }
            else
            {
                m_BtnMulti.m_FGColor = Color.White;
                m_BtnTrophy.m_Next = m_BtnMulti;
                m_BtnMulti.m_Prev = m_BtnTrophy;
                m_BtnMulti.m_Next = m_BtnHelp;
                m_BtnHelp.m_Prev = m_BtnMulti;
            }

            // Restarts the slide-in counter; the cursor is enabled only if a main controller is
            // already usable, otherwise the first successful A press enables it.
            m_CurFrame = 0;
            AXObject.m_Game.m_Cursor.Enabled = AXObject.m_Game.IsMainControllerUsable;
        }
        //================================================
        public override void Deactivate()
        {
        }
    }
}
