using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace ArkX.Tests
{
    public class ShopSaveTests
    {
        static readonly string SaveFile = Path.Combine("SavedGames", "ArkX", "savegame.xml");

        /// <summary>Points at the shop item and clicks it with A; the shop reads the click on the next frame.</summary>
        static void Click(AXGame p_Game, AXSprite p_Item)
        {
            Play.PointAt(p_Game, p_Item);
            Play.Press(p_Game, PlayerIndex.One, Buttons.A);
            p_Game.Tick();
        }

        [Fact]
        public void TheShopSellsWhatTheCreditsPayForAndTheRiddlesAnswerForStart()
        {
            AXGame game = Play.TakeControl();
            game.m_Save.m_Data.m_Credits = 17500;
            Play.Open(game, "m_BtnShop");
            Play.Frames(game, 45);
            List<AXShopItem> items = Play.Field<List<AXShopItem>>(game.m_Shop, "m_List");

            Click(game, items.Find(i => i.m_Code == "mplayers"));
            Assert.Equal(15000, game.m_Save.m_Data.m_Credits);
            Assert.True(game.m_Save.IsCodeUnlocked("mplayers"));

            AXShopItem level40 = items.Find(i => i.m_Code == "level40");
            Click(game, level40);
            Assert.False(level40.m_Bought);
            Assert.Equal(15000, game.m_Save.m_Data.m_Credits);

            Click(game, items.Find(i => i.m_Code == "riddle"));
            Assert.Equal(0, game.m_Save.m_Data.m_Credits);
            Play.Frames(game, 45);
            Assert.True(game.m_Shop.m_RiddleFrame.IsOpened());
            Play.Press(game, PlayerIndex.One, Buttons.Start);
            Assert.False(game.m_Save.IsCodeUnlocked("riddle_answered"));
            game.m_Save.m_Data.m_Credits = 20000;
            Play.Press(game, PlayerIndex.One, Buttons.Start);
            Assert.True(game.m_Save.IsCodeUnlocked("riddle_answered"));
            Assert.Equal(0, game.m_Save.m_Data.m_Credits);
            game.Tick();
            Assert.Contains("- Answer -", game.m_Shop.m_RiddleFrame.m_MainText);

            Play.Press(game, PlayerIndex.One, Buttons.B);
            Assert.Equal(AXGameState.Shop, game.GameState);
            Play.Frames(game, 45);
            Assert.False(game.m_Shop.m_RiddleFrame.IsVisible());
            Play.Press(game, PlayerIndex.One, Buttons.Back);
            Assert.Equal(AXGameState.MainMenu, game.GameState);
            Assert.Equal("Saving...", Play.Field<string>(game.m_TrophyMgr, "m_CurMessage"));
        }

        [Fact]
        public void CodesOpenTheLastLevelsAndWidenTheMultiplayerPick()
        {
            AXGame game = Play.TakeControl();
            game.m_NextLevel = 37;
            game.SetGameState(AXGameState.LoadingLevel, null);
            game.Tick();
            Assert.Equal(AXGameState.MainMenu, game.GameState);
            game.m_Save.UnlockCode("level37");
            game.SetGameState(AXGameState.LoadingLevel, null);
            game.Tick();
            Assert.Equal(37, AXObject.m_Level.m_ID);

            // The pick rolls 1..count; without its code it moves down one, so the top level waits for the code.
            Play.Roll(2);
            game.m_Players.AddPlayer(AXControllerType.Pad2);
            game.SetGameState(AXGameState.LoadingLevel, null);
            game.Tick();
            Assert.Equal(1, AXObject.m_Level.m_ID);
            game.m_Save.UnlockCode("2p");
            game.SetGameState(AXGameState.LoadingLevel, null);
            game.Tick();
            Assert.Equal(2, AXObject.m_Level.m_ID);
            Assert.Equal(AXGameState.PlayingMulti, game.GameState);

            game.m_Players.AddPlayer(AXControllerType.Pad3);
            game.m_Players.AddPlayer(AXControllerType.Pad4);
            game.SetGameState(AXGameState.LoadingLevel, null);
            game.Tick();
            Assert.Equal(1, AXObject.m_Level.m_ID);
            Assert.Equal(4, AXObject.m_Level.m_Pads.Count);
            game.m_Save.UnlockCode("4p");
            game.SetGameState(AXGameState.LoadingLevel, null);
            game.Tick();
            Assert.Equal(2, AXObject.m_Level.m_ID);
        }

        [Fact]
        public void TheTrialNeitherReadsNorWritesTheSave()
        {
            AXGame game = Play.ToMainMenu();
            Directory.CreateDirectory(Path.GetDirectoryName(SaveFile));
            File.WriteAllText(SaveFile, "<AXSavedData><m_Credits>500</m_Credits></AXSavedData>");
            Play.Press(game, PlayerIndex.One, Buttons.A);
            Play.Frames(game, 5);
            Assert.Equal(0, game.m_Save.m_Data.m_Credits);
            game.m_Save.m_Data.m_Credits = 900;
            game.m_Save.Save();
            Assert.Contains("500", File.ReadAllText(SaveFile));
        }

        [Fact]
        public void APaidGameLoadsTheSaveWritesItFromResultsAndTheShopAndReadsItBackNextTime()
        {
            AXGame game = Play.ToMainMenu();
            Guide.SimulateTrialMode = false;
            Directory.CreateDirectory(Path.GetDirectoryName(SaveFile));
            File.WriteAllText(SaveFile, "<AXSavedData><m_Credits>500</m_Credits><m_CodesList><string>altbg</string></m_CodesList></AXSavedData>");
            Play.Press(game, PlayerIndex.One, Buttons.A);
            game.Tick();
            Assert.Equal(500, game.m_Save.m_Data.m_Credits);
            // The alternate background bought earlier is put up once the profile loads.
            Assert.Equal("obj_006", Play.Field<string>(game.m_MainMenu, "m_3DObjectName"));

            game.m_NextLevel = 1;
            game.SetGameState(AXGameState.LoadingLevel, null);
            Play.Frames(game, 190);
            AXObject.m_Level.m_Pads[0].ApplyBonus(new AXBonus(AXBonusType.level_cleared));
            Play.Until(game, () => game.GameState == AXGameState.LevelCleared);
            Assert.Contains("<m_Credits>1500</m_Credits>", File.ReadAllText(SaveFile));

            game.DispMainMenu();
            game.m_Save.UnlockCode("4p");
            game.m_Save.AddTrophy(AXTrophy.NiceCombo);
            game.SetGameState(AXGameState.Shop, game.m_Shop);
            game.DispMainMenu();
            Assert.Contains("4p", File.ReadAllText(SaveFile));

            AXGame next = new AXGame();
            Play.Frames(next, 121);
            Play.Press(next, PlayerIndex.One, Buttons.A);
            next.Tick();
            Assert.Equal(1500, next.m_Save.m_Data.m_Credits);
            Assert.True(next.m_Save.IsCodeUnlocked("4p") && next.m_Save.IsCodeUnlocked("altbg"));
            Assert.True(next.m_Save.HasTrophy(AXTrophy.NiceCombo) && next.m_Save.HasTrophy(AXTrophy.SRankOnce));
            Assert.Equal(0, next.m_Save.GetOrCreateLevelInfo(1).m_BestRank);
            Assert.True(next.m_Save.GetOrCreateLevelInfo(2).m_Unlocked);
        }

        [Fact]
        public void TheCodeListTakesNoEmptyOrRepeatedCodeAndLevelInfosFillUpToTheAskedId()
        {
            Play.Start();
            AXSave save = new AXSave();
            save.UnlockCode("");
            save.UnlockCode("2p");
            save.UnlockCode("2p");
            Assert.Equal(new[] { "2p" }, save.m_Data.m_CodesList);

            Assert.Null(save.GetOrCreateLevelInfo(-1));
            AXLevelInfo third = save.GetOrCreateLevelInfo(3);
            Assert.Equal(new[] { 1, 2, 3 }, save.m_Data.m_LevelsList.ConvertAll(l => l.m_LevelID));
            Assert.Equal(-1, third.m_BestRank);
            Assert.Same(third, save.GetOrCreateLevelInfo(3));
            Assert.Equal(3, save.m_Data.m_LevelsList.Count);
        }

        [Fact]
        public void TheStorageStepsRunOneAtATimeAndOnlyOnceADeviceIsChosen()
        {
            Play.Start();
            Guide.SimulateTrialMode = false;
            AXSave save = new AXSave();
            save.m_Data.m_Credits = 77;
            save.Save();
            Assert.False(File.Exists(SaveFile));
            Assert.False(save.Update());

            save.Load(PlayerIndex.One);
            // While the selector is up, nothing is written.
            save.Save();
            Assert.False(File.Exists(SaveFile));
            Assert.True(save.Update());
            Assert.False(save.Update());
            save.Save();
            Assert.Contains("<m_Credits>77</m_Credits>", File.ReadAllText(SaveFile));

            // With the device chosen, Load opens no selector again.
            save.Load(PlayerIndex.One);
            Assert.False(save.Update());
        }

        [Fact]
        public void ASaveFileThatDoesNotParseLeavesTheDataAsItWas()
        {
            Play.Start();
            Guide.SimulateTrialMode = false;
            Directory.CreateDirectory(Path.GetDirectoryName(SaveFile));
            File.WriteAllText(SaveFile, "<AXSavedData><m_Credits>oops");
            AXSave save = new AXSave();
            save.m_Data.m_Credits = 77;
            save.Load(PlayerIndex.One);
            save.Update();
            Assert.Equal(77, save.m_Data.m_Credits);
            Assert.Contains("Error reading the savedgame", File.ReadAllText("trace.html"));
        }

        [Fact]
        public void ParamsFallBackToTheirDefaultsAndReadBooleansStrictly()
        {
            Play.Start();
            AXParams p = new AXParams();
            Assert.False(p.LoadFromFile("no_such_params.xml"));
            Assert.Equal(40, p.SingleLevelsCount);
            File.WriteAllText("test_params.xml", "<params><!-- note --><param name=\"max_lives\" value=\"\"/><param name=\"points_per_bloc\" value=\"ten\"/>" +
                "<param name=\"dash_value\" value=\"12.5\"/><param name=\"shots_interval\" value=\"250\"/><param name=\"ui_width\" value=\"1\"/><param name=\"ui_width\" value=\"2\"/>" +
                "<param name=\"fullscreen\" value=\"TRUE\"/></params>");
            Assert.True(p.LoadFromFile("test_params.xml"));
            Assert.Equal(10, p.MaxLives);
            Assert.Equal(10, p.PointsPerBloc);
            Assert.Equal(12.5f, p.DashValue);
            Assert.Equal(250.0, p.ShotsInterval);
            Assert.Equal(203, p.UIWidth);
            Assert.True(p.UseFullScreen);
            p.Set("fullscreen", "yes");
            Assert.False(p.UseFullScreen);
            p.Set("fullscreen", "1");
            Assert.True(p.UseFullScreen);
        }

        [Fact]
        public void TheParsersReadNumbersVectorsDirectionsAndColoursOrGiveZero()
        {
            Assert.Equal(12, AXHelper.ParseInt("12"));
            Assert.Equal(0, AXHelper.ParseInt("x"));
            Assert.Equal(0, AXHelper.ParseInt(null));
            Assert.Equal(255, AXHelper.ParseHex("ff"));
            Assert.Equal(0, AXHelper.ParseHex("0xff"));
            Assert.Equal(2.5f, AXHelper.ParseFloat("2.5"));
            Assert.Equal(0f, AXHelper.ParseFloat(""));

            Assert.Equal(new Vector2(2.4f, -4.5f), AXHelper.ParseVector2("(2.4, -4.5)"));
            Assert.Equal(new Vector2(0, 0), AXHelper.ParseVector2("(3)"));
            Assert.Equal(-Vector2.UnitY, AXHelper.ParseVector2("UP"));
            Assert.Equal(Vector2.UnitY, AXHelper.ParseVector2("down"));
            Assert.Equal(-Vector2.UnitX, AXHelper.ParseVector2("left"));
            Assert.Equal(Vector2.UnitX, AXHelper.ParseVector2("Right"));

            Assert.Equal(new Microsoft.Xna.Framework.Graphics.Color(255, 0, 0, 255), AXHelper.ParseColor("#FF0000"));
            Assert.Equal(new Microsoft.Xna.Framework.Graphics.Color(0, 255, 0, 0x80), AXHelper.ParseColor("#8000FF00"));
            Assert.Equal(Microsoft.Xna.Framework.Graphics.Color.Gray, AXHelper.ParseColor("GRAY"));
            Assert.Equal(Microsoft.Xna.Framework.Graphics.Color.White, AXHelper.ParseColor("white"));
            Assert.Equal(Microsoft.Xna.Framework.Graphics.Color.Black, AXHelper.ParseColor(""));
            Assert.Equal(Microsoft.Xna.Framework.Graphics.Color.Black, AXHelper.ParseColor("mauve"));

            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<b a=\"True\" b=\"1\" c=\"yes\"/>");
            Assert.True(AXHelper.GetAttribAsBool(doc.DocumentElement, "a"));
            Assert.True(AXHelper.GetAttribAsBool(doc.DocumentElement, "b"));
            Assert.False(AXHelper.GetAttribAsBool(doc.DocumentElement, "c"));
            Assert.False(AXHelper.GetAttribAsBool(doc.DocumentElement, "d"));

            // Data files write dot decimals, also where the culture's decimal mark is a comma.
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal(new Vector2(2.4f, -4.5f), AXHelper.ParseVector2("(2.4, -4.5)"));
                File.WriteAllText("culture_params.xml", "<params><param name=\"dash_value\" value=\"12.5\"/><param name=\"shots_interval\" value=\"0.5\"/></params>");
                AXParams p = new AXParams();
                p.LoadFromFile("culture_params.xml");
                Assert.Equal(12.5f, p.DashValue);
                Assert.Equal(0.5, p.ShotsInterval);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
