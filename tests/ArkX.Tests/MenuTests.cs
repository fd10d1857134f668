using System.IO;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace ArkX.Tests
{
    public class MenuTests
    {
        [Fact]
        public void APadWithAProfileTakesControlAndOneWithoutIsAskedToSignIn()
        {
            AXGame game = Play.ToMainMenu();
            Gamer.SignedOutPads.Add(PlayerIndex.Two);
            Play.Press(game, PlayerIndex.Two, Buttons.A);
            Assert.False(game.IsMainControllerUsable);
            Assert.Contains("Please sign in before you start", Play.Field<string>(game.m_MainMenu, "m_WelcomeText"));
            Assert.False(game.m_Cursor.Enabled);

            Play.Press(game, PlayerIndex.One, Buttons.A);
            Assert.True(game.IsMainControllerUsable);
            Assert.Equal(PlayerIndex.One, game.MainController);
            Assert.Equal(AXControllerType.Pad1, Assert.Single(game.m_Players.m_Players).Controller.m_CType);
            Assert.True(game.m_Cursor.Enabled);
            Assert.Contains("Trial Mode", Play.Field<string>(game.m_MainMenu, "m_DemoText"));
            // In trial mode the save is not loaded: no storage is opened.
            Assert.False(Directory.Exists("SavedGames"));
            Play.Frames(game, 110);
            Assert.Equal(520, Play.Field<AXSprite>(game.m_MainMenu, "m_BtnExit").m_Position.X);
        }

        [Fact]
        public void AStartAndBackTogetherClearTheProfileOnce()
        {
            AXGame game = Play.TakeControl();
            game.m_Save.UnlockCode("altbg");
            game.m_Save.AddTrophy(AXTrophy.Jungler);
            Play.Press(game, PlayerIndex.One, Buttons.A | Buttons.Start | Buttons.Back);
            Assert.False(game.m_Save.IsCodeUnlocked("altbg"));
            Assert.False(game.m_Save.HasTrophy(AXTrophy.Jungler));
            Assert.Equal("Profile Cleared!", Play.Field<string>(game.m_TrophyMgr, "m_CurMessage"));

            game.m_Save.UnlockCode("altbg");
            Play.Frames(game, 200);
            Play.Press(game, PlayerIndex.One, Buttons.A | Buttons.Start | Buttons.Back);
            Assert.True(game.m_Save.IsCodeUnlocked("altbg"));
            Assert.Equal("", Play.Field<string>(game.m_TrophyMgr, "m_CurMessage"));
        }

        [Fact]
        public void TheButtonUnderTheCursorIsSelectedAndAOpensIt()
        {
            AXGame game = Play.TakeControl();
            AXSprite shop = Play.Field<AXSprite>(game.m_MainMenu, "m_BtnShop");
            Play.PointAt(game, shop);
            Assert.Same(shop, Play.Field<AXSprite>(game.m_MainMenu, "m_Selected"));
            Assert.True(Play.Field<bool>(shop, "m_Selected"));
            Play.Press(game, PlayerIndex.One, Buttons.A);
            Assert.Equal(AXGameState.Shop, game.GameState);
        }

        [Fact]
        public void MultiplayerOpensOnlyOnceUnlocked()
        {
            AXGame game = Play.TakeControl();
            Play.Open(game, "m_BtnMulti");
            game.Tick();
            Assert.Equal(AXGameState.MainMenu, game.GameState);

            game.m_Save.UnlockCode("mplayers");
            game.DispMainMenu();
            Play.Frames(game, 110);
            Play.Open(game, "m_BtnMulti");
            Assert.Equal(AXGameState.StartMulti, game.GameState);
        }

        [Fact]
        public void TheLevelSelectOpensLevelOneAndSavedUnlocksAndBReturns()
        {
            AXGame game = Play.TakeControl();
            game.m_Save.GetOrCreateLevelInfo(3).m_Unlocked = true;
            Play.Open(game, "m_BtnSingle");
            Play.Frames(game, 45);
            var buttons = Play.Field<System.Collections.Generic.List<AXLevelBtn>>(game.m_SingleWelcome, "m_Btns");
            Assert.Equal(40, buttons.Count);

            Play.PointAt(game, buttons[1]);
            Play.Press(game, PlayerIndex.One, Buttons.A);
            game.Tick();
            Assert.Equal(AXGameState.StartSingle, game.GameState);

            Play.Press(game, PlayerIndex.One, Buttons.B);
            Assert.Equal(AXGameState.MainMenu, game.GameState);

            Play.Open(game, "m_BtnSingle");
            Play.Frames(game, 45);
            Play.PointAt(game, buttons[2]);
            Play.Press(game, PlayerIndex.One, Buttons.A);
            game.Tick();
            Assert.Equal(AXGameState.LoadingLevel, game.GameState);
            game.Tick();
            Assert.Equal(AXGameState.PlayingSingle, game.GameState);
            Assert.Equal(3, AXObject.m_Level.m_ID);
            Assert.Equal(3, game.m_NextLevel);
        }

        [Fact]
        public void TheTrophyRoomClosesOnAOrBOrStart()
        {
            AXGame game = Play.TakeControl();
            foreach (Buttons b in new[] { Buttons.A, Buttons.B, Buttons.Start })
            {
                Play.Open(game, "m_BtnTrophy");
                Play.Frames(game, 45);
                Assert.True(game.m_TrophyRoom.IsOpened());
                Play.Press(game, PlayerIndex.One, b);
                Assert.Equal(AXGameState.MainMenu, game.GameState);
                Play.Frames(game, 50);
            }
            // The room lists trophies 0..10 by name and description.
            for (int i = 0; i < 11; i++)
            {
                Assert.NotEqual("", game.m_TrophyMgr.GetTrophyName((AXTrophy)i));
                Assert.NotEqual("", game.m_TrophyMgr.GetTrophyDescr((AXTrophy)i));
            }
        }

        [Fact]
        public void HelpTurnsToPageTwoWithAAndBackWithBThenBLeaves()
        {
            AXGame game = Play.TakeControl();
            Play.Open(game, "m_BtnHelp");
            Play.Frames(game, 45);
            Play.Press(game, PlayerIndex.One, Buttons.A);
            Assert.Equal(2, Play.Field<int>(game.m_Help, "m_Page"));
            Play.Frames(game, 20);
            Play.Press(game, PlayerIndex.One, Buttons.B);
            Assert.Equal(1, Play.Field<int>(game.m_Help, "m_Page"));
            Assert.Equal(AXGameState.Help, game.GameState);
            Play.Frames(game, 20);
            Play.Press(game, PlayerIndex.One, Buttons.B);
            Assert.Equal(AXGameState.MainMenu, game.GameState);
        }

        [Fact]
        public async Task ExitSavesAndEndsTheGameLoop()
        {
            AXGame game = Play.ToMainMenu();
            Guide.SimulateTrialMode = false;
            Play.Press(game, PlayerIndex.One, Buttons.A);
            Play.Frames(game, 110);
            game.m_Save.m_Data.m_Credits = 1234;
            Play.Open(game, "m_BtnExit");
            game.Tick();
            Assert.Contains("<m_Credits>1234</m_Credits>", File.ReadAllText(Path.Combine("SavedGames", "ArkX", "savegame.xml")));
            Task run = Task.Run(game.Run);
            Assert.Same(run, await Task.WhenAny(run, Task.Delay(2000)));
        }

        [Fact]
        public void XOpensNoMarketplaceWithoutALiveProfileAllowedToBuy()
        {
            AXGame game = Play.TakeControl();
            Play.Press(game, PlayerIndex.One, Buttons.X);
            Assert.False(AXHelper.CanBuyGame(PlayerIndex.One));
            Assert.DoesNotContain("MarketPlace", Play.Field<string>(game.m_MainMenu, "m_DemoText"));
            Assert.Equal(AXGameState.MainMenu, game.GameState);
        }

        [Fact]
        public void AFrameOpensAndClosesInTwentyFramePhases()
        {
            Play.Start();
            AXUIFrame frame = new AXUIFrame();
            frame.Hide();
            Assert.False(frame.IsVisible());

            frame.Show();
            Assert.Equal(1, frame.m_OpenStatus);
            Assert.Equal(0, frame.m_Position.Z);
            for (int i = 0; i < 40; i++)
                frame.Update(null);
            Assert.Equal(2, frame.m_OpenStatus);
            frame.Update(null);
            Assert.True(frame.IsOpened());
            Assert.Equal(frame.m_OpenPosition, frame.m_Position);
            frame.Show();
            Assert.Equal(3, frame.m_OpenStatus);

            frame.Hide();
            Assert.Equal(4, frame.m_OpenStatus);
            for (int i = 0; i < 21; i++)
                frame.Update(null);
            Assert.Equal(5, frame.m_OpenStatus);
            frame.Hide();
            Assert.Equal(5, frame.m_OpenStatus);
            // Showing a closing frame starts it opening again.
            frame.Show();
            Assert.Equal(1, frame.m_OpenStatus);
            frame.Hide();
            for (int i = 0; i < 42; i++)
                frame.Update(null);
            Assert.False(frame.IsVisible());
        }

        [Fact]
        public void TheMenuLinksSkipALockedMultiplayerAndTheLastButtonTouchedWins()
        {
            AXGame game = Play.TakeControl();
            AXUIButton trophy = Play.Field<AXUIButton>(game.m_MainMenu, "m_BtnTrophy");
            AXUIButton multi = Play.Field<AXUIButton>(game.m_MainMenu, "m_BtnMulti");
            AXUIButton help = Play.Field<AXUIButton>(game.m_MainMenu, "m_BtnHelp");
            AXUIButton single = Play.Field<AXUIButton>(game.m_MainMenu, "m_BtnSingle");
            Assert.Same(help, trophy.m_Next);
            Assert.Same(trophy, help.m_Prev);
            Assert.Same(Play.Field<AXUIButton>(game.m_MainMenu, "m_BtnShop"), single.m_Next);

            game.m_Save.UnlockCode("mplayers");
            game.DispMainMenu();
            Assert.Same(multi, trophy.m_Next);
            Assert.Same(help, multi.m_Next);
            Assert.Same(multi, help.m_Prev);

            Play.Frames(game, 110);
            help.m_Position = single.m_Position;
            Play.PointAt(game, single);
            Assert.Same(help, Play.Field<AXUIButton>(game.m_MainMenu, "m_Selected"));
        }

        [Fact]
        public void TheLowestPadPressingWinsAndEachPadTypeReadsItsOwnPad()
        {
            Play.Start();
            Assert.Equal(AXControllerType.NoOne, AXController.WhoPressedAButton());
            Play.Pad(PlayerIndex.Four, Buttons.A | Buttons.B);
            Play.Pad(PlayerIndex.Three, Buttons.A | Buttons.Start);
            Assert.Equal(AXControllerType.Pad3, AXController.WhoPressedAButton());
            Assert.Equal(AXControllerType.Pad4, AXController.WhoPressedBButton());
            Play.Pad(PlayerIndex.Two, Buttons.A | Buttons.X | Buttons.Back);
            Assert.Equal(AXControllerType.Pad2, AXController.WhoPressedAButton());
            Assert.Equal(AXControllerType.Pad2, AXController.WhoPressedXButton());
            Assert.Equal(AXControllerType.Pad3, AXController.WhoPressedStartButton());
            Assert.True(AXController.AnyonePressBack());

            AXController third = new AXController();
            third.SetType(AXControllerType.Pad3);
            Play.Pad(PlayerIndex.Three, Buttons.Y, 0.55f, -1, 0.6f);
            third.Update();
            Assert.True(third.IsConnected && third.YBtn && third.LBtn && !third.RBtn && !third.ABtn);
            Assert.Equal(5, third.DX);
            Assert.Equal(10, third.DY);
        }

        [Fact]
        public void LevelOneIsAlwaysOpenOthersBySaveAndTheLastFourAlsoByTheirCode()
        {
            AXGame game = Play.ToMainMenu();
            AXLevelBtn button = new AXLevelBtn();
            button.LoadContent();
            button.SetID(1);
            button.m_Info.m_Unlocked = false;
            button.Update(null);
            Assert.True(button.m_Available);

            button.SetID(5);
            button.Update(null);
            Assert.False(button.m_Available);
            button.m_Info.m_Unlocked = true;
            button.Update(null);
            Assert.True(button.m_Available);

            for (int level = 37; level <= 40; level++)
            {
                button.SetID(level);
                button.m_Info.m_Unlocked = true;
                button.Update(null);
                Assert.False(button.m_Available);
                Assert.Equal("??", button.m_Caption);
                game.m_Save.UnlockCode("level" + level);
                button.Update(null);
                Assert.True(button.m_Available);
                Assert.Equal(level.ToString(), button.m_Caption);
            }
        }
    }
}
