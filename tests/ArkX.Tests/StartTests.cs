/*
 * Start-up tests: they drive a fresh AXGame through Play.Start or Play.Level, advance it frame by
 * frame and check its state, its loaded resources, trace.html and the static AXObject.m_Level. One
 * test goes from a command-line level all the way to a finished Run, and another walks every level
 * file in content/levels.
 */
using System.Collections;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace ArkX.Tests
{
    public class StartTests
    {
        [Fact]
        public void SplashLoadsOnceAtFrame60AndShowsTheMainMenuAtFrame120()
        {
            AXGame game = Play.Start();
            // After 60 frames the splash is still up and nothing is loaded, and the 61st frame
            // performs the load.
            Play.Frames(game, 60);
            Assert.Equal(AXGameState.SplashScreen, game.GameState);
            Assert.False(game.m_ResMgr.m_IsLoaded);

            Play.Frames(game, 1);
            Assert.True(game.m_ResMgr.m_IsLoaded);

            Play.Frames(game, 60);
            Assert.Equal(AXGameState.MainMenu, game.GameState);
            Assert.Equal("[Press A to Start]", Play.Field<string>(game.m_MainMenu, "m_WelcomeText"));
            // A second LoadContent would add the shop items and level buttons again.
            Assert.Equal(9, Play.Field<IList>(game.m_Shop, "m_List").Count);
            Assert.Equal(40, Play.Field<IList>(game.m_SingleWelcome, "m_Btns").Count);
        }
    
        [Fact]
        public async Task ALevelFileArgumentSkipsTheSplashAndPlaysThatLevelWithOnePlayer()
        {
            AXGame game = Play.Start("single_002.xml");
            // With a file argument, one tick is enough to reach PlayingDebugLevel.
            game.Tick();
            Assert.Equal(AXGameState.PlayingDebugLevel, game.GameState);
            Assert.Equal(AXControllerType.Mouse, Assert.Single(game.m_Players.m_Players).Controller.m_CType);
            // A level given as a file argument is expected to have the ID -1.
            Assert.Equal(-1, AXObject.m_Level.m_ID);
            Assert.Equal(4, AXObject.m_Level.m_Blocs.Count);
            string trace = File.ReadAllText("trace.html");
            Assert.Contains("Starting ArkX", trace);
            Assert.Contains("startlevel : single_002.xml", trace);
            // Besides the start lines, the trace must hold no red-coloured text.
            Assert.DoesNotContain("color=red", trace);

            // Pad one steers the level's player: after the countdown, A releases the ball and the
            // stick keeps the pad under it until every brick is broken.
            Play.Pad(PlayerIndex.One);
            // 189 frames cover the countdown before A can release the ball.
            Play.Frames(game, 189);
            Play.Press(game, PlayerIndex.One, Buttons.A);
            AXPad pad = AXObject.m_Level.m_Pads[0];
            Play.Until(game, () =>
            {
                // The target is the first ball's centre, or the pad's own centre when no ball is
                // left, which gives zero stick.
                float x = AXObject.m_Level.m_Balls.Count > 0 ? AXObject.m_Level.m_Balls[0].GetCenter().X : pad.GetCenter().X;
                // The stick is the offset divided by 10 and clamped: a ball 25 px to the right
                // gives 2.5 and so full right, while 5 px gives 0.5.
                Play.Pad(PlayerIndex.One, 0, System.Math.Clamp((x - pad.GetCenter().X) / 10, -1, 1));
                return game.GameState != AXGameState.PlayingDebugLevel;
            }, 20000);
            Assert.Equal(AXGameState.LevelCleared, game.GameState);
            // The stick is centred again so that it does not steer once the level is cleared.
            Play.Pad(PlayerIndex.One);
            Play.Frames(game, 45);
            Play.Press(game, PlayerIndex.One, Buttons.A);
            // A on the cleared screen of a debug level moves the game to Exiting.
            Assert.Equal(AXGameState.Exiting, game.GameState);
            game.Tick();
            // In the Exiting state, Run is expected to return; WhenAny yields the run task only if
            // it finishes before the 2 s delay.
            Task run = Task.Run(game.Run);
            Assert.Same(run, await Task.WhenAny(run, Task.Delay(2000)));
        }

        [Fact]
        public void EveryShippedLevelLoadsAndPlaysWithItsPlayers()
        {
            string[] files = Directory.GetFiles(Path.Combine("content", "levels"), "*.xml").Select(Path.GetFileName).ToArray();
            AXParams counts = new AXParams();
            counts.LoadFromFile("arkx_params.xml");
            // The level counts in arkx_params.xml must match the number of files with each prefix.
            Assert.Equal(counts.SingleLevelsCount, files.Count(f => f.StartsWith("single_")));
            Assert.Equal(counts.MultiLevelsCount2P, files.Count(f => f.StartsWith("multi2_")));
            Assert.Equal(counts.MultiLevelsCount3P, files.Count(f => f.StartsWith("multi3_")));
            Assert.Equal(counts.MultiLevelsCount4P, files.Count(f => f.StartsWith("multi4_")));
            foreach (string file in files)
            {
                // file[5] is the character after "multi", so "multi3_004.xml" gives '3' - '0' = 3
                // players, and any other file gives 1.
                int players = file.StartsWith("multi") ? file[5] - '0' : 1;
                AXGame game = Play.Level(file, new[] { PlayerIndex.One, PlayerIndex.Two, PlayerIndex.Three, PlayerIndex.Four }.Take(players).ToArray());
                // 60 frames later the level must be playing, with one pad per player, at least one
                // ball and no red trace lines.
                Play.Frames(game, 60);
                Assert.True(game.GameState == AXGameState.PlayingSingle || game.GameState == AXGameState.PlayingMulti, file);
                Assert.Equal(players, AXObject.m_Level.m_Pads.Count);
                Assert.NotEmpty(AXObject.m_Level.m_Balls);
                Assert.DoesNotContain("color=red", File.ReadAllText("trace.html"));
            }
        }
    }
}
