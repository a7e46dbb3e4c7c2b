/*
 * Checks that a fresh game starts in Launching and reaches InMenu within 600 frames; parallel runs
 * are off because tests share statics and the working directory.
 */
using Tile_Engine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TileEngine.Tests
{
    public class StartTests
    {
        [Fact]
        public void LaunchFadeEndsInMainMenu()
        {
            TestGame game = new TestGame();
            Assert.Equal(Game1.GameState.Launching, Game1.currentState);
            game.RunUntil(Game1.GameState.InMenu, 600);
        }
    }
}
