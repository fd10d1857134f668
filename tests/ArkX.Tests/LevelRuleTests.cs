/*
 * Checks the game rules of a level. Each test loads a level file through Play.Level, reaches into
 * the shared level for its pads, balls, bricks and zones, and sets fields directly. It then steps
 * time with game.Tick or Play.Frames and asserts on statuses, score, lives, points, timers and
 * save data. Tests that need a private field read it by name through Play.Field, and Play.Roll
 * fixes the next random roll. The frame counts pair with seconds at 60 frames a second, as the
 * comments on the one-second wizz and the ten-second gun show.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace ArkX.Tests
{
    /// <summary>The rules a level rests on: bricks, bonuses, balls, zones, clearing and results.</summary>
    public class LevelRuleTests
    {
        /// <summary>
        /// Reads the static field on every use, so after a later Play.Level call it returns the
        /// newly loaded level, not the one seen before.
        /// </summary>
        static AXLevel Level { get { return AXObject.m_Level; } }

        [Fact]
        public void BricksTakeDamageUntilTheyBreakScoreByComboAndExplodeTheirNeighbours()
        {
            AXGame game = Play.Level("single_004.xml", PlayerIndex.One);
            AXPlayer player = game.m_Players.Get(0);
            AXPad pad = Level.m_Pads[0];
            AXBall ball = Level.m_Balls[0];
            AXBrick bomb = Level.m_Blocs[0], left = Level.m_Blocs[1], right = Level.m_Blocs[2], top = Level.m_Blocs[3];
            // With the combo at 3, the brick's first hit returns false and leaves it Normal. The
            // second hit breaks it, so it turns Dying and no longer counts as breakable. The score
            // expected is 2 * 10 * 3 = 60, and the combo rises to 4 only after the breaking hit.
            ball.m_Combo = 3;
            Assert.False(top.Damage(1, pad, ball));
            Assert.Equal(AXObjectStatus.Normal, top.m_Status);
            Assert.True(top.Damage(1, pad, ball));
            Assert.Equal(AXObjectStatus.Dying, top.m_Status);
            Assert.False(top.IsBreakable());
            Assert.Equal(2 * 10 * 3, player.Score);
            Assert.Equal(4, ball.m_Combo);

            // Out of the 80-px radius a brick is spared; inside it, it breaks, nearer ones first.
            right.m_Position.X = 700;
            // The bomb is hit with no ball. Its neighbours are not hurt at once: after one tick
            // the left brick is still Normal, and it turns Dying within ten more frames. The right
            // brick, moved to x 700, stays Normal.
            Assert.True(bomb.Damage(1, pad, null));
            game.Tick();
            Assert.Equal(AXObjectStatus.Normal, left.m_Status);
            Play.Frames(game, 10);
            Assert.Equal(AXObjectStatus.Dying, left.m_Status);
            Assert.Equal(AXObjectStatus.Normal, right.m_Status);
        }

        [Fact]
        public void ABrokenBrickWithARespawnTimeComesBackWithItsLife()
        {
            AXGame game = Play.Level("single_018.xml", PlayerIndex.One);
            AXBrick own = Level.m_Blocs[2], levels = Level.m_Blocs[0];
            // Both bricks read their respawn values, 5 and 20, from the level file. The one with 5
            // turns Regenerating instead of Dying when broken, and it refuses damage while it
            // regenerates.
            Assert.Equal(5, own.m_Respawn);
            Assert.Equal(20, levels.m_Respawn);
            own.Damage(1, Level.m_Pads[0], null);
            Assert.Equal(AXObjectStatus.Regenerating, own.m_Status);
            Assert.False(own.Damage(1, Level.m_Pads[0], null));
            // After 312 frames the brick is still Regenerating, and the next tick brings it back
            // to Normal with a life of 1.
            Play.Frames(game, 312);
            Assert.Equal(AXObjectStatus.Regenerating, own.m_Status);
            // Counting the private particle list just before the returning tick lets the test pick
            // out exactly the 16 particles that tick adds.
            var particles = Play.Field<System.Collections.Generic.List<AXParticle>>(Level.m_ParticleEngine, "m_Particles");
            int before = particles.Count;
            game.Tick();
            Assert.Equal(AXObjectStatus.Normal, own.m_Status);
            Assert.Equal(1, own.m_Life);

            // A burst of particles gathers onto the brick as it comes back.
            Assert.Equal(before + 16, particles.Count);
            // Sums how far only the new particles are from the brick's center. The sum is lower 20
            // frames later, so they move toward the brick.
            Func<float> spread = () => particles.Skip(before).Sum(p => (new Vector2(p.m_Position.X, p.m_Position.Y) - own.GetCenter()).Length());
            float start = spread();
            Play.Frames(game, 20);
            Assert.True(spread() < start);
        }

        [Fact]
        public void InstantBonusesActOnTheBallsThePadTheLivesAndTheLevel()
        {
            AXGame game = Play.Level("single_002.xml", PlayerIndex.One);
            AXPad pad = Level.m_Pads[0];
            // A launches the taped ball, so m_Balls[0] exists and has a speed to scale.
            Play.Press(game, PlayerIndex.One, Buttons.A);
            AXBall ball = Level.m_Balls[0];
            float speed = ball.m_Speed;

            pad.ApplyBonus(new AXBonus(AXBonusType.triple_ball));
            Assert.Equal(3, Level.m_Balls.Count);
            // speed_up multiplies the speed by 1.5 and keeps the speed vector's length equal to
            // m_Speed. speed_down then halves it, leaving 1.5 * 0.5 = 0.75 of the starting speed.
            pad.ApplyBonus(new AXBonus(AXBonusType.speed_up));
            Assert.Equal(speed * 1.5f, ball.m_Speed, 3);
            Assert.Equal(ball.m_Speed, ball.m_SpeedVect.Length(), 3);
            pad.ApplyBonus(new AXBonus(AXBonusType.speed_down));
            Assert.Equal(speed * 0.75f, ball.m_Speed, 3);

            // maximize_pad sets the width (Z) to 110. Twelve minimize_pad bonuses leave it at 10,
            // a floor the test expects whatever the number of steps.
            pad.ApplyBonus(new AXBonus(AXBonusType.maximize_pad));
            Assert.Equal(110, pad.m_Position.Z);
            for (int i = 0; i < 12; i++)
                pad.ApplyBonus(new AXBonus(AXBonusType.minimize_pad));
            Assert.Equal(10, pad.m_Position.Z);

            int lifes = game.m_Players.Get(0).Lifes;
            pad.ApplyBonus(new AXBonus(AXBonusType.life_up));
            Assert.Equal(lifes + 1, game.m_Players.Get(0).Lifes);

            // level_cleared turns every brick into the Exploding type. Within 30 frames the state
            // is LevelCleared and no bonus is left in the level.
            pad.ApplyBonus(new AXBonus(AXBonusType.level_cleared));
            Assert.All(Level.m_Blocs, b => Assert.Equal(AXBlocType.Exploding, b.m_Type));
            Play.Frames(game, 30);
            Assert.Equal(AXGameState.LevelCleared, game.GameState);
            Assert.Empty(Level.m_Bonus);
        }

        [Fact]
        public void TimedBonusesSetTheirPadFlagUntilTheyExpireAndARepeatExtendsOrCancels()
        {
            AXGame game = Play.Level("single_001.xml", PlayerIndex.One);
            AXPlayer player = game.m_Players.Get(0);
            AXPad pad = Level.m_Pads[0];
            // Four timed bonuses go on the same pad, and one tick is run before all four pad flags
            // are checked.
            pad.ApplyBonus(new AXBonus(AXBonusType.gun_pad));
            pad.ApplyBonus(new AXBonus(AXBonusType.invisible_balls));
            pad.ApplyBonus(new AXBonus(AXBonusType.wizz_owner));
            pad.ApplyBonus(new AXBonus(AXBonusType.invert_owner));
            game.Tick();
            Assert.True(pad.m_Gun && pad.m_InvisibleBalls && pad.m_Wizzed && pad.m_Invert);

            // The wizz lasts one second; the invert_owner bonus taken again cancels it.
            Play.Frames(game, 61);
            // After 61 frames the one-second wizz is off while the other flags remain.
            Assert.False(pad.m_Wizzed);
            pad.ApplyBonus(new AXBonus(AXBonusType.invert_owner));
            Assert.False(pad.m_Invert);
            Assert.False(player.HasBonus(AXBonusType.invert_owner));

            // A second gun adds its ten seconds to the one held.
            pad.ApplyBonus(new AXBonus(AXBonusType.gun_pad));
            // The second gun_pad adds no second entry to the player's bonuses, so it lengthens the
            // one held. After 600 frames the gun is still on but the invisible balls have ended;
            // after 600 more the gun ends too.
            Assert.Single(player.Bonuses, b => b.Type == AXBonusType.gun_pad);
            Play.Frames(game, 600);
            Assert.True(pad.m_Gun);
            Assert.False(pad.m_InvisibleBalls);
            Play.Frames(game, 600);
            Assert.False(pad.m_Gun);
            Assert.False(player.HasBonus(AXBonusType.gun_pad));
        }

        [Fact]
        public void AStackableBonusWaitsOnThePadForBAndAFlyingOneOnlyReachesItsTarget()
        {
            AXGame game = Play.Level("multi2_001.xml", PlayerIndex.One, PlayerIndex.Two);
            AXPad first = Level.m_Pads[0], second = Level.m_Pads[1];
            AXBonus wizz = new AXBonus(AXBonusType.wizz_others);
            // A bonus placed on the pad's center is caught on the next tick. The stackable
            // wizz_others goes into the pad's slot, and the falling bonus is marked Dead.
            wizz.SetCenter(first.GetCenter());
            Level.AddBonus(wizz);
            game.Tick();
            Assert.Same(wizz, first.m_StackedBonus);
            Assert.Equal(AXObjectStatus.Dead, wizz.m_Status);

            // With the slot taken, a stackable bonus is used at once: the other pad is minimized.
            AXBonus gift = new AXBonus(AXBonusType.minimize_others);
            gift.SetCenter(first.GetCenter());
            Level.AddBonus(gift);
            game.Tick();
            Assert.Same(wizz, first.m_StackedBonus);
            // The minimize_others bonus becomes a new bonus aimed at the second pad. Within 200
            // frames it reaches that pad, brings its width to 90 and leaves the list.
            AXBonus flying = Level.m_Bonus.Single(b => b.m_TargetPad == second);
            Play.Frames(game, 200);
            Assert.Equal(90, second.m_Position.Z);
            Assert.DoesNotContain(flying, Level.m_Bonus);

            // B uses the stacked wizz, empties the slot and sends a bonus flying at the second
            // pad. Moved onto the first pad, it is still in the list three frames later, so only
            // its target pad collects it.
            Play.Press(game, PlayerIndex.One, Buttons.B);
            Assert.Null(first.m_StackedBonus);
            flying = Level.m_Bonus.Single(b => b.m_TargetPad == second);
            flying.SetCenter(first.GetCenter());
            Play.Frames(game, 3);
            Assert.Contains(flying, Level.m_Bonus);
        }

        [Fact]
        public void TheGunShootsBulletsThatBreakBricksAndATapedPadHoldsTheBallItCatches()
        {
            AXGame game = Play.Level("single_021.xml", PlayerIndex.One);
            AXPlayer player = game.m_Players.Get(0);
            AXPad pad = Level.m_Pads[0];
            // Picks the brick at x 400 by position, since the test needs the one the pad will sit
            // under.
            AXBrick right = Level.m_Blocs.Single(b => b.m_Position.X == 400);
            Play.Press(game, PlayerIndex.One, Buttons.A);
            AXBall ball = Level.m_Balls[0];
            pad.ApplyBonus(new AXBonus(AXBonusType.gun_pad));
            pad.ApplyBonus(new AXBonus(AXBonusType.tape_pad));
            // The pad moves out of the ball's way, under the right brick, and shoots.
            Play.Pad(PlayerIndex.One, 0, 0.5f);
            Play.Frames(game, 8);
            Play.Pad(PlayerIndex.One);
            Play.Frames(game, 23);
            Play.Press(game, PlayerIndex.One, Buttons.A);
            AXBullet bullet = Assert.Single(Level.m_Bullets);
            Assert.Same(player, bullet.m_Owner);
            Assert.Equal(440, bullet.m_Position.X);

            // A bullet break leaves the ball's combo at 1 and kills the bullet, yet the player
            // still scores.
            Play.Until(game, () => right.m_Status != AXObjectStatus.Normal);
            Assert.Equal(1, ball.m_Combo);
            Assert.Equal(AXObjectStatus.Dead, bullet.m_Status);
            Assert.True(player.Score > 0);

            // Once the taped pad catches the ball, two frames later their centers share an X. A
            // then releases the ball.
            Play.Until(game, () => ball.m_IsTaped);
            Play.Frames(game, 2);
            Assert.Equal(pad.GetCenter().X, ball.GetCenter().X);
            Play.Press(game, PlayerIndex.One, Buttons.A);
            Assert.False(ball.m_IsTaped);
        }

        [Fact]
        public void APadBounceKeepsTheBallsSpeedAndTurnsItByWhereItHit()
        {
            AXGame game = Play.Level("single_001.xml", PlayerIndex.One);
            AXPad pad = Level.m_Pads[0];
            // A ball built by hand moves at (2, 4), a speed of about 4.47. It is placed 25 px
            // right of the pad's center and 15 above it.
            AXBall ball = new AXBall();
            ball.m_SpeedVect = new Vector2(2, 4);
            ball.m_Speed = ball.m_SpeedVect.Length();
            ball.m_Combo = 5;
            ball.SetCenter(pad.GetCenter() + new Vector2(25, -15));
            // The bounce keeps the 4.47 length and sends the ball up and to the right, the side it
            // hit. The ball takes the pad's owner and its combo drops from 5 to 1.
            Assert.True(pad.BounceBall(ball, null));
            Assert.Equal(ball.m_Speed, ball.m_SpeedVect.Length(), 3);
            Assert.True(ball.m_SpeedVect.Y < 0);
            Assert.True(ball.m_SpeedVect.X > 0);
            Assert.Same(pad.m_Owner, ball.m_Owner);
            Assert.Equal(1, ball.m_Combo);
        }

        [Fact]
        public void ABallNoPadTouchesForBallsLifeFramesTimesOutAndGivesItsLifeBack()
        {
            AXGame game = Play.Level("single_001.xml", PlayerIndex.One);
            AXPlayer player = game.m_Players.Get(0);
            Play.Press(game, PlayerIndex.One, Buttons.A);
            AXBall ball = Level.m_Balls[0];
            // With the last touch at 900, the next Update keeps the ball alive and the one after
            // kills it. The expected 3 lives show the life is handed back rather than taken.
            ball.m_LastTouch = 900;
            ball.Update(null);
            Assert.Equal(AXObjectStatus.Normal, ball.m_Status);
            ball.Update(null);
            Assert.Equal(AXObjectStatus.Dead, ball.m_Status);
            Assert.Equal(3, player.Lifes);
        }

        [Fact]
        public void ABallInAZoneScoresForItsOwnerCostsItsOwnZonesOwnerOrIsSavedByALifeSaver()
        {
            AXGame game = Play.Level("multi2_001.xml", PlayerIndex.One, PlayerIndex.Two);
            AXPlayer first = game.m_Players.Get(0), second = game.m_Players.Get(1);
            AXDeadZone firstZone = Level.m_DeadZones[0], secondZone = Level.m_DeadZones[1];
            // Builds a ball with the given owner at the zone's center and tests it against the
            // zone directly. Every drop must kill the ball.
            Action<AXPlayer, AXDeadZone> drop = (owner, zone) =>
            {
                AXBall b = new AXBall();
                b.m_Owner = owner;
                b.SetCenter(zone.GetCenter());
                b.TestCollide(zone, null);
                Assert.Equal(AXObjectStatus.Dead, b.m_Status);
            };
            // A ball in the other player's zone gives its owner a point, and one in its owner's
            // own zone takes the point back. An ownerless ball costs the zone's owner a point,
            // ending at -1. Each of the three drops counts one loss.
            drop(first, secondZone);
            Assert.Equal(1, first.Points);
            drop(first, firstZone);
            Assert.Equal(0, first.Points);
            drop(null, secondZone);
            Assert.Equal(-1, second.Points);
            Assert.Equal(3, Level.m_LossCount);

            // With life_saver on the second pad, a drop in its zone adds a life to its owner. The
            // dropping player gains no point and no loss is counted.
            Level.m_Pads[1].ApplyBonus(new AXBonus(AXBonusType.life_saver));
            int lifes = second.Lifes;
            drop(first, secondZone);
            Assert.Equal(lifes + 1, second.Lifes);
            Assert.Equal(0, first.Points);
            Assert.Equal(3, Level.m_LossCount);
        }

        [Fact]
        public void EachLevelTypeHasItsOwnClearRule()
        {
            // Breaking every Normal brick clears single_003 on the next tick, though other bricks
            // remain.
            AXGame game = Play.Level("single_003.xml", PlayerIndex.One);
            Assert.False(Level.IsLevelNormalCleared());
            foreach (AXBrick b in Level.m_Blocs.Where(b => b.m_Type == AXBlocType.Normal))
                b.Damage(1, null, null);
            game.Tick();
            // Only unbreakable bricks are left.
            Assert.Equal(AXGameState.LevelCleared, game.GameState);

            // The boss level is cleared once its boss takes 3 damage, even while breakable bricks
            // remain.
            game = Play.Level("single_010.xml", PlayerIndex.One);
            Assert.False(Level.IsLevelBossCleared());
            Level.m_Blocs.Single(b => b.m_Type == AXBlocType.Boss).Damage(3, null, null);
            Assert.True(Level.IsLevelBossCleared());
            Assert.Contains(Level.m_Blocs, b => b.IsBreakable());

            // The push-bloc level clears on the bloc's position. At (50, 10, 60, 40) it is not
            // cleared; at (370, 10, 60, 40) it is.
            game = Play.Level("single_035.xml", PlayerIndex.One);
            AXBrick push = Level.m_Blocs.Single(b => b.m_Type == AXBlocType.PushBloc);
            Assert.False(Level.IsLevelPushBlocCleared());
            push.m_Position = new Vector4(50, 10, 60, 40);
            Assert.False(Level.IsLevelPushBlocCleared());
            push.m_Position = new Vector4(370, 10, 60, 40);
            Assert.True(Level.IsLevelPushBlocCleared());

            // A battle is not cleared just because no ball is left. It is cleared once both
            // players have 0 lives.
            game = Play.Level("multi2_001.xml", PlayerIndex.One, PlayerIndex.Two);
            Assert.False(Level.IsLevelBattleCleared());
            Level.RemoveBall(Level.m_Balls[0]);
            Assert.False(Level.IsLevelBattleCleared());
            game.m_Players.Get(0).Lifes = game.m_Players.Get(1).Lifes = 0;
            Assert.True(Level.IsLevelBattleCleared());
        }

        [Fact]
        public void AFallingBrickOnItsTargetStaysThere()
        {
            AXGame game = Play.Level("single_012.xml", PlayerIndex.One);
            AXBrick falling = Level.m_Blocs[0];
            // A falling brick set on its target is still centred there two frames later.
            falling.SetCenter(falling.m_TargetPosition);
            Play.Frames(game, 2);
            Assert.Equal(falling.m_TargetPosition, falling.GetCenter());
        }

        [Fact]
        public void TheLevelIsLostWhenItsTimeRunsOut()
        {
            AXGame game = Play.Level("single_001.xml", PlayerIndex.One);
            // With 20 left on the timer, one tick leaves the level playing and the second loses
            // it. One tick does not use up 20, but two do.
            Level.m_Timeout = 20;
            game.Tick();
            Assert.Equal(AXGameState.PlayingSingle, game.GameState);
            game.Tick();
            Assert.Equal(AXGameState.LevelLost, game.GameState);
        }

        [Fact]
        public void LightSurvivalDarkensUntilABrickBreaksAndSizeSurvivalShrinksThePad()
        {
            AXGame game = Play.Level("single_036.xml", PlayerIndex.One);
            // Reads the private overlay. After 100 frames the darkness is 0.0101 and the pad is 1
            // px narrower.
            AXOverlay overlay = Play.Field<AXOverlay>(Level, "m_Overlay");
            AXPad pad = Level.m_Pads[0];
            float width = pad.m_Position.Z;
            Play.Frames(game, 100);
            Assert.Equal(0.0101f, overlay.m_DarkNess, 4);
            Assert.Equal(width - 1f, pad.m_Position.Z, 2);
            // Paused in full darkness, the overlay stays black.
            float dark = overlay.m_DarkNess;
            // Darkness is forced to 1 and the game paused with Start. The overlay's foreground
            // alpha must then be 255; the saved darkness is restored afterwards.
            overlay.m_DarkNess = 1f;
            Play.Press(game, PlayerIndex.One, Buttons.Start);
            game.Tick();
            Assert.Equal(255, overlay.m_FGColor.A);
            overlay.m_DarkNess = dark;
            width = pad.m_Position.Z;
            // A broken brick lowers the darkness by 0.01, from 0.0101 to 0.0001, and widens the
            // pad by 1. A second brick brings the darkness to 0.
            Level.m_Blocs[0].Damage(1, pad, null);
            Assert.Equal(0.0001f, overlay.m_DarkNess, 4);
            Assert.Equal(width + 1f, pad.m_Position.Z, 3);
            Level.m_Blocs[1].Damage(1, pad, null);
            Assert.Equal(0, overlay.m_DarkNess);
        }

        [Fact]
        public void TheRankFollowsTheTimeLeftAndLostBallsAndPaysItsCredits()
        {
            AXGame game = Play.Level("single_001.xml", PlayerIndex.One);
            // Sets 60000 as the full time, plus the time left and the losses. It then clears the
            // level, runs the results and turns the credits gained back into a rank.
            Func<float, int, int> rank = (left, losses) =>
            {
                Level.m_InitialTimeout = 60000;
                Level.m_Timeout = left;
                Level.m_LossCount = losses;
                int credits = game.m_Save.m_Data.m_Credits;
                game.SetGameState(AXGameState.LevelCleared, null);
                game.m_Results.Activate(true);
                // The credits earned are 1000 - 200 x rank.
                return (1000 - (game.m_Save.m_Data.m_Credits - credits)) / 200;
            };
            // 45000 of 60000 left, three quarters, with no loss gives rank 0 and 1000 credits; one
            // loss gives rank 1. With one loss, 20000 gives rank 3 and 10000 gives rank 4, while
            // 10000 with no loss gives rank 3.
            Assert.Equal(0, rank(45000, 0));
            Assert.Equal(1, rank(45000, 1));
            Assert.Equal(3, rank(20000, 1));
            Assert.Equal(4, rank(10000, 1));
            Assert.Equal(3, rank(10000, 0));
            // The best rank is kept; each clear unlocks the next level.
            Assert.Equal(0, game.m_Save.GetOrCreateLevelInfo(1).m_BestRank);
            // Level 1 keeps its best rank, 0, although worse ranks came later.
            Assert.True(game.m_Save.GetOrCreateLevelInfo(2).m_Unlocked);
        }

        [Fact]
        public void ResultsGrantTheirTrophiesOnce()
        {
            AXGame game = Play.Level("single_040.xml", PlayerIndex.One);
            // Makes this the last level, with 10 losses, 99500 credits and a best rank of 0 on
            // levels 1 to 39. The first results grant SingleOver, GreatLoss and Capitalist, but
            // not SRankOnce or Jungler.
            Level.m_ID = 40;
            Level.m_LossCount = 10;
            game.m_Save.m_Data.m_Credits = 99500;
            for (int i = 1; i < 40; i++)
                game.m_Save.GetOrCreateLevelInfo(i).m_BestRank = 0;
            game.SetGameState(AXGameState.LevelCleared, null);
            game.m_Results.Activate(true);
            Assert.True(game.m_Save.HasTrophy(AXTrophy.SingleOver));
            Assert.True(game.m_Save.HasTrophy(AXTrophy.GreatLoss));
            Assert.True(game.m_Save.HasTrophy(AXTrophy.Capitalist));
            Assert.False(game.m_Save.HasTrophy(AXTrophy.SRankOnce));
            Assert.False(game.m_Save.HasTrophy(AXTrophy.Jungler));

            // A second run with no loss, almost the full time and at most 10 balls adds SRankAll
            // and Jungler.
            Level.m_LossCount = 0;
            Level.m_Timeout = Level.m_InitialTimeout - 1;
            Level.m_BallsCountMax = 10;
            game.m_Results.Activate(true);
            Assert.True(game.m_Save.HasTrophy(AXTrophy.SRankAll));
            Assert.True(game.m_Save.HasTrophy(AXTrophy.Jungler));
            // Six trophies saved and six "Trophy" messages queued show that none was granted or
            // announced twice over the two runs.
            Assert.Equal(6, game.m_Save.m_Data.m_TrophyList.Count);
            Assert.Equal(6, Play.Field<System.Collections.Generic.List<string>>(game.m_TrophyMgr, "m_ListMsg").Count(m => m.StartsWith("Trophy")));

            // After the last level, A leads back to the menu.
            Play.Frames(game, 45);
            // After 45 frames, A and a tick lead to the main menu, as no level follows.
            Play.Press(game, PlayerIndex.One, Buttons.A);
            game.Tick();
            Assert.Equal(AXGameState.MainMenu, game.GameState);
        }

        [Fact]
        public void ABonusIsPickedByTheRollInTheCumulativeOddsRanges()
        {
            Play.Level("single_006.xml", PlayerIndex.One);
            // Fixes the next roll with Play.Roll and asks the level for a bonus, giving null when
            // none is picked.
            Func<int, AXBonusType?> pick = roll => { Play.Roll(roll); AXBonus b = Level.SelectRandBonus(); return b == null ? (AXBonusType?)null : b.Type; };
            // Rolls 0 to 4 give wizz_owner, 5 gives wizz_others and 19 triple_ball. 20 and 100
            // give nothing, so the odds in this level add up to 20.
            Assert.Equal(AXBonusType.wizz_owner, pick(0));
            Assert.Equal(AXBonusType.wizz_owner, pick(4));
            Assert.Equal(AXBonusType.wizz_others, pick(5));
            Assert.Equal(AXBonusType.triple_ball, pick(19));
            Assert.Null(pick(20));
            Assert.Null(pick(100));
        }

        [Fact]
        public void PlayersAreSortedByPointsThenScore()
        {
            AXGame game = Play.Level("multi4_001.xml", PlayerIndex.One, PlayerIndex.Two, PlayerIndex.Three, PlayerIndex.Four);
            AXPlayer[] p = game.m_Players.m_Players.ToArray();
            // Player 1 leads on 3 points. Among the three on 1 point, player 2's 70 score comes
            // first. Players 3 and 0 tie on both counts, and the later player is put ahead.
            p[0].Points = 1; p[0].Score = 50;
            p[1].Points = 3; p[1].Score = 10;
            p[2].Points = 1; p[2].Score = 70;
            p[3].Points = 1; p[3].Score = 50;
            game.m_Results.SortPlayers();
            Assert.Equal(new[] { p[1], p[2], p[3], p[0] }, game.m_Results.m_SortedList);
            AXUIInGame panel = Play.Field<AXUIInGame>(Level, "m_InGameUI");
            // The in-game panel must give the same order in its own private list.
            panel.SortPlayers();
            // In the panel a later player tied on both goes ahead too.
            Assert.Equal(new[] { p[1], p[2], p[3], p[0] }, Play.Field<System.Collections.Generic.List<AXPlayer>>(panel, "m_SortedList"));
        }
    }
}
