/*
 * Three xUnit tests, each of which builds its state in order before acting: they load a params
 * file or start a level through the Play helper, change that level's pads and players through the
 * static AXObject.m_Level, and only then advance frames or tick the game before asserting.
 */
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace ArkX.Tests
{
    /// <summary>Three slips that gave wrong results, each held by the test that caught it.</summary>
    public class SlipTests
    {
        [Fact]
        public void InvertDurationHasItsOwnKey()
        {
            // Both keys are written with different values, so if invert_duration were read from
            // the tape_duration entry, the check below would see 30 instead of 5.
            File.WriteAllText("slip_params.xml",
                "<params><param name=\"tape_duration\" value=\"30\"/><param name=\"invert_duration\" value=\"5\"/></params>");
            AXParams p = new AXParams();
            p.LoadFromFile("slip_params.xml");
            Assert.Equal(30, p.TapeDuration);
            Assert.Equal(5, p.InvertDuration);
        }

        [Fact]
        public void ABallLoadedUnderTapeIsHeldOnceSoTheNextLoadsAfterItIsFired()
        {
            AXGame game = Play.Level("single_001.xml", PlayerIndex.One);
            AXPad pad = AXObject.m_Level.m_Pads[0];
            Play.Press(game, PlayerIndex.One, Buttons.A);
            // The tape bonus is applied after the first A press and before any shot.
            pad.ApplyBonus(new AXBonus(AXBonusType.tape_pad));
            // A shot waits for the 500 ms shot interval.
            Play.Frames(game, 40);

            // Each X press is expected to add exactly one ball to the level's list. The count
            // rising from 2 to 3 shows that the second load was not swallowed by the ball held
            // from the first.
            Play.Press(game, PlayerIndex.One, Buttons.X);
            Assert.Equal(2, AXObject.m_Level.m_Balls.Count);
            Play.Press(game, PlayerIndex.One, Buttons.A);
            Play.Frames(game, 20);
            Play.Press(game, PlayerIndex.One, Buttons.X);
            Assert.Equal(3, AXObject.m_Level.m_Balls.Count);
        }

        [Fact]
        public void EachPlayersRowInTheInGamePanelStartsAtItsLeftEdge()
        {
            // Player one's row is filled with points and two bonuses, while player two gets a
            // single icon.
            AXGame game = Play.Level("multi2_001.xml", PlayerIndex.One, PlayerIndex.Two);
            game.m_Players.Get(0).Points = 5;
            AXObject.m_Level.m_Pads[0].ApplyBonus(new AXBonus(AXBonusType.gun_pad));
            AXObject.m_Level.m_Pads[0].ApplyBonus(new AXBonus(AXBonusType.tape_pad));
            AXBonus icon = new AXBonus(AXBonusType.life_saver);
            AXObject.m_Level.m_Pads[1].ApplyBonus(icon);
            // One tick lays out the panel. 810 is the expected X of player two's icon, however
            // much player one's row holds.
            game.Tick();
            Assert.Equal(810, icon.m_Position.X);
        }
    }
}
