/*
 * Drives the game end to end as a player would: it presses buttons, moves sticks, steps frames and
 * checks the menus, level flow, results, save data, trophies and audio. Some tests start at the
 * menu through Play.TakeControl and reach a level through its buttons. Others start inside a level
 * through Play.Level. Each screen gets 45 frames before the next press.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace ArkX.Tests
{
    public class LevelTests
    {
        [Fact]
        public void ABallLaunchedFromThePadBreaksTheBricksAndClearsLevelOne()
        {
            // From the menu, opens single play, waits for the screen, points at the first level
            // button and presses A. Two frames later level 1 is playing.
            AXGame game = Play.TakeControl();
            Play.Open(game, "m_BtnSingle");
            Play.Frames(game, 45);
            Play.PointAt(game, Play.Field<System.Collections.Generic.List<AXLevelBtn>>(game.m_SingleWelcome, "m_Btns")[0]);
            Play.Press(game, PlayerIndex.One, Buttons.A);
            Play.Frames(game, 2);
            Assert.Equal(AXGameState.PlayingSingle, game.GameState);
            Assert.Equal(1, AXObject.m_Level.m_ID);

            // Once the get-ready countdown ends, a ball is taped to the pad: it costs a life and gives a point.
            AXPlayer player = game.m_Players.Get(0);
            AXPad pad = AXObject.m_Level.m_Pads[0];
            // After the 189-frame get-ready countdown, one ball is taped. The player has 2 lives
            // and 1 point.
            Play.Frames(game, 189);
            AXBall first = Assert.Single(AXObject.m_Level.m_Balls);
            Assert.True(first.m_IsTaped);
            Assert.Equal(2, player.Lifes);
            Assert.Equal(1, player.Points);

            // The stick moves the pad and the taped ball with it; a trigger dashes.
            Play.Pad(PlayerIndex.One, 0, 0.5f);
            // Half right for 4 frames takes the pad to x 370. A one in the next stick slot dashes
            // it 50 px left in a single tick, and a one in the slot after dashes it 50 px back.
            Play.Frames(game, 4);
            Assert.Equal(370, pad.m_Position.X);
            Play.Pad(PlayerIndex.One, 0, 0, 0, 1);
            game.Tick();
            Assert.Equal(320, pad.m_Position.X);
            Play.Pad(PlayerIndex.One, 0, 0, 0, 0, 1);
            game.Tick();
            Assert.Equal(370, pad.m_Position.X);
            // After moving back left and releasing, the taped ball is still centred over the pad.
            Play.Pad(PlayerIndex.One, 0, -0.5f);
            Play.Frames(game, 4);
            Play.Pad(PlayerIndex.One);
            Assert.Equal(pad.GetCenter().X, first.GetCenter().X);

            // A fires the taped ball; X tapes the next one.
            Play.Press(game, PlayerIndex.One, Buttons.A);
            // A sends the ball upward. X tapes another ball, costing another life and giving
            // another point: 2 balls, 1 life, 2 points.
            Assert.False(first.m_IsTaped);
            Assert.True(first.m_SpeedVect.Y < 0);
            Play.Press(game, PlayerIndex.One, Buttons.X);
            Assert.Equal(2, AXObject.m_Level.m_Balls.Count);
            Assert.Equal(1, player.Lifes);
            Assert.Equal(2, player.Points);

            // The first brick broken scores 10, and play then runs on until the level is cleared.
            Play.Until(game, () => player.Score > 0);
            Assert.Equal(10, player.Score);
            Play.Until(game, () => game.GameState != AXGameState.PlayingSingle);
            Assert.Equal(AXGameState.LevelCleared, game.GameState);
        }

        [Fact]
        public void WithNoBallAndNoLifeLeftTheLevelIsLostAndAReturnsToTheMenu()
        {
            AXGame game = Play.Level("single_001.xml", PlayerIndex.One);
            AXPlayer player = game.m_Players.Get(0);
            // With no lives left, the launched ball's loss ends the level as LevelLost. One loss
            // is counted and the title reads "Game Over".
            player.Lifes = 0;
            Play.Press(game, PlayerIndex.One, Buttons.A);
            Play.Pad(PlayerIndex.One, 0, 1);
            Play.Until(game, () => game.GameState != AXGameState.PlayingSingle);
            Assert.Equal(AXGameState.LevelLost, game.GameState);
            Assert.Equal(1, AXObject.m_Level.m_LossCount);
            Assert.Equal("Game Over", game.m_Results.m_Title);
            // After the stick is released and 45 frames pass, A returns to the menu with the next
            // level still 1.
            Play.Pad(PlayerIndex.One);
            Play.Frames(game, 45);
            Play.Press(game, PlayerIndex.One, Buttons.A);
            Assert.Equal(AXGameState.MainMenu, game.GameState);
            Assert.Equal(1, game.m_NextLevel);
        }

        [Fact]
        public void StartPausesTheLevelAndBackThenLeavesToTheMenu()
        {
            AXGame game = Play.Level("single_001.xml", PlayerIndex.One);
            Play.Press(game, PlayerIndex.One, Buttons.A);
            AXBall ball = AXObject.m_Level.m_Balls[0];
            // Once paused, 30 frames move neither the ball nor the timer, while the state stays
            // PlayingSingle. Back then leaves for the main menu.
            Play.Press(game, PlayerIndex.One, Buttons.Start);
            game.Tick();
            float y = ball.m_Position.Y;
            float timeout = AXObject.m_Level.m_Timeout;
            Play.Frames(game, 30);
            Assert.Equal(y, ball.m_Position.Y);
            Assert.Equal(timeout, AXObject.m_Level.m_Timeout);
            Assert.Equal(AXGameState.PlayingSingle, game.GameState);
            Play.Press(game, PlayerIndex.One, Buttons.Back);
            Assert.Equal(AXGameState.MainMenu, game.GameState);
        }

        [Fact]
        public void AClearedLevelIsRankedPaidSavedAndAGoesOnToTheNextLevel()
        {
            AXGame game = Play.Level("single_001.xml", PlayerIndex.One);
            AXObject.m_Level.m_Pads[0].ApplyBonus(new AXBonus(AXBonusType.level_cleared));
            Play.Until(game, () => game.GameState != AXGameState.PlayingSingle);
            Assert.Equal(AXGameState.LevelCleared, game.GameState);
            // Over three quarters of the time left and no ball lost: the best rank, 0.
            Assert.Equal(0, game.m_Save.GetOrCreateLevelInfo(1).m_BestRank);
            // Rank 0 pays 1000 - 200 * 0 = 1000 credits, unlocks level 2 and grants SRankOnce.
            Assert.Equal(1000, game.m_Save.m_Data.m_Credits);
            Assert.True(game.m_Save.GetOrCreateLevelInfo(2).m_Unlocked);
            Assert.True(game.m_Save.HasTrophy(AXTrophy.SRankOnce));
            Assert.Equal("Level 1 cleared!", game.m_Results.m_Title);

            // After 45 frames, A and a tick start level 2.
            Play.Frames(game, 45);
            Play.Press(game, PlayerIndex.One, Buttons.A);
            game.Tick();
            Assert.Equal(AXGameState.PlayingSingle, game.GameState);
            Assert.Equal(2, AXObject.m_Level.m_ID);
        }

        [Fact]
        public void TheLobbyJoinsWithALeavesWithBAndStartsWithTwoPlayers()
        {
            AXGame game = Play.TakeControl();
            // The save's UnlockCode call is made before the lobby is first opened.
            game.m_Save.UnlockCode("mplayers");
            // Goes back to the main menu, waits 110 frames, opens the multiplayer lobby and waits
            // 45 more.
            System.Action openLobby = () =>
            {
                game.DispMainMenu();
                Play.Frames(game, 110);
                Play.Open(game, "m_BtnMulti");
                Play.Frames(game, 45);
            };
            openLobby();
            Play.Press(game, PlayerIndex.One, Buttons.Back);
            Assert.Equal(AXGameState.MainMenu, game.GameState);

            openLobby();
            Play.Press(game, PlayerIndex.One, Buttons.Start);
            Assert.Equal(AXGameState.StartMulti, game.GameState);

            // Pad 1 is unplugged: each pad that joins still carries its own pad's profile name.
            GamePad.SetState(PlayerIndex.One, new GamePadState());
            // Pads 3 and 2 join in that order, making 3 players. Each new player is named after
            // its own pad, not after the order of joining.
            Play.Press(game, PlayerIndex.Three, Buttons.A);
            Play.Press(game, PlayerIndex.Two, Buttons.A);
            Assert.Equal(3, game.m_Players.Count);
            Assert.Equal(new[] { "Player 3", "Player 2" }, game.m_Players.m_Players.Skip(1).Select(p => p.Name));
            // B on pad 3 removes that player, leaving the controllers of pads 1 and 2.
            Play.Press(game, PlayerIndex.Three, Buttons.B);
            Assert.Equal(new[] { AXControllerType.Pad1, AXControllerType.Pad2 }, game.m_Players.m_Players.Select(p => p.Controller.m_CType));

            // Start from pad 2 moves to LoadingLevel. One tick later a two-pad battle is playing.
            Play.Press(game, PlayerIndex.Two, Buttons.Start);
            Assert.Equal(AXGameState.LoadingLevel, game.GameState);
            game.Tick();
            Assert.Equal(AXGameState.PlayingMulti, game.GameState);
            Assert.Equal(AXLevelType.Battle, AXObject.m_Level.m_LevelType);
            Assert.Equal(2, AXObject.m_Level.m_Pads.Count);
        }

        [Fact]
        public void ABallInTheOtherPlayersZoneScoresForItsOwnerAndTheBattleEndsInSortedResults()
        {
            AXGame game = Play.Level("multi2_001.xml", PlayerIndex.One, PlayerIndex.Two);
            AXPlayer first = game.m_Players.Get(0);
            AXPlayer second = game.m_Players.Get(1);
            Assert.Same(second, AXObject.m_Level.m_DeadZones[1].m_Owner);
            // Without the level's own ball, one is taped to player 1's pad.
            AXObject.m_Level.RemoveBall(AXObject.m_Level.m_Balls[0]);
            // One tick is enough for the new ball, owned by player 1, which also gives player 1 a
            // point.
            game.Tick();
            Assert.Same(first, Assert.Single(AXObject.m_Level.m_Balls).m_Owner);
            Assert.Equal(1, first.Points);

            // Player 1 aims between the middle bricks and fires at player 2's side.
            Play.Pad(PlayerIndex.One, 0, -1);
            Play.Frames(game, 6);
            Play.Press(game, PlayerIndex.One, Buttons.A);
            first.Lifes = second.Lifes = 0;
            Play.Until(game, () => game.GameState != AXGameState.PlayingMulti);
            // Player 1 ends on 2 points and player 2 on 0. The results are sorted with player 1
            // first, and one multiplayer game is counted.
            Assert.Equal(2, first.Points);
            Assert.Equal(0, second.Points);
            Assert.Equal(AXGameState.ResultsMulti, game.GameState);
            Assert.Equal("Battle Results", game.m_Results.m_Title);
            Assert.Equal(new[] { first, second }, game.m_Results.m_SortedList);
            Assert.Equal(1, game.m_Save.m_Data.m_MultiCount);

            Play.Frames(game, 45);
            // After 45 frames, A from pad 2 and a tick start a new battle, with player 1 back to 3
            // lives and 0 points.
            Play.Press(game, PlayerIndex.Two, Buttons.A);
            game.Tick();
            Assert.Equal(AXGameState.PlayingMulti, game.GameState);
            Assert.Equal(3, first.Lifes);
            Assert.Equal(0, first.Points);
        }

        [Fact]
        public void ATrophyIsGrantedOnceAndEachIsShownInTurn()
        {
            AXGame game = Play.Level("single_020.xml", PlayerIndex.One);
            AXPad pad = AXObject.m_Level.m_Pads[0];
            AXBall ball = AXObject.m_Level.m_Balls[0];
            AXBrick[] bosses = AXObject.m_Level.m_Blocs.Where(b => b.m_Type == AXBlocType.Boss).ToArray();
            // Breaking the first boss queues and shows the "First Confrontation" message on the
            // next tick.
            bosses[0].Damage(3, pad, ball);
            game.Tick();
            Assert.Equal("Trophy Unlocked! - First Confrontation", Play.Field<string>(game.m_TrophyMgr, "m_CurMessage"));
            // The second boss grants BossCombo, while FirstBoss stays in the list only once.
            bosses[1].Damage(3, pad, ball);
            Assert.True(game.m_Save.HasTrophy(AXTrophy.BossCombo));
            Assert.Single(game.m_Save.m_Data.m_TrophyList, AXTrophy.FirstBoss);
            // The first message is still shown after 200 frames, and the next tick moves on to the
            // second.
            Play.Frames(game, 200);
            Assert.Equal("Trophy Unlocked! - First Confrontation", Play.Field<string>(game.m_TrophyMgr, "m_CurMessage"));
            game.Tick();
            Assert.Equal("Trophy Unlocked! - One ball 2 kill", Play.Field<string>(game.m_TrophyMgr, "m_CurMessage"));
        }

        [Fact]
        public void TheMenuPlaysItsThemeALevelARandomSoundtrackAndEventsTheirEffects()
        {
            // One tick in the main menu plays "bg_001".
            AXGame game = Play.ToMainMenu();
            game.Tick();
            Cue music = Play.Field<Cue>(AXAudio.Instance, "m_Music");
            Assert.Equal("bg_001", music.Name);
            Assert.True(music.IsPlaying);

            // A level plays one of "bg_001" to "bg_006". After StopPlay, the next tick starts
            // music again.
            game = Play.Level("single_001.xml", PlayerIndex.One);
            music = Play.Field<Cue>(AXAudio.Instance, "m_Music");
            Assert.Matches(new Regex("^bg_00[1-6]$"), music.Name);
            Assert.True(music.IsPlaying);
            AXAudio.Instance.StopPlay();
            game.Tick();
            Assert.True(Play.Field<Cue>(AXAudio.Instance, "m_Music").IsPlaying);

            // Launching and playing until the first score leaves BlocBroken as the last effect
            // played.
            Play.Press(game, PlayerIndex.One, Buttons.A);
            Play.Until(game, () => game.m_Players.Get(0).Score > 0);
            Assert.Equal(AXSoundEffect.BlocBroken, Play.Field<Cue>(AXAudio.Instance, "m_Effect").Name);
        }
    }
}
