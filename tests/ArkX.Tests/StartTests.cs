using System.Collections;
using Xunit;

namespace ArkX.Tests
{
    public class StartTests
    {
        [Fact]
        public void SplashLoadsOnceAtFrame60AndShowsTheMainMenuAtFrame120()
        {
            AXGame game = Play.Start();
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
    }
}
