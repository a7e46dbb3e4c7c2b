/*
 * Builds two maps in the editor and appends both to the shared compound with F6. Then checks that
 * choosing the compound lists them in order, that each loads back by its place with door bindings
 * intact, and that F5 on a map opened from a copy changes only the copy.
 */
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework.Input;
using Tile_Engine;
using Tile_Engine.Tiles;
using Tile_Engine.Utils;
using Xunit;

namespace TileEngine.Tests
{
    public class CompoundTests
    {
        [Fact]
        public void MapsPutIntoCompoundAreListedAndLoadedBackByPlace()
        {
            TestGame game = new TestGame();
            game.RunUntil(Game1.GameState.InMenu, 600);
            // Down, Enter picks row 1 of the main menu, the editor, so CreateMap starts an editing
            // session.
            game.Press(Keys.Down, Keys.Enter);
            game.CreateMap(new string[] { "prva", "10", "8" });
            // From cursor (1, 1), two Ts give type 3, which is placed and picked with L. Two
            // Rights reach (3, 1), where four Ts go from 3 to 7; that tile is placed and bound
            // with L. F6 then appends the map to the compound.
            game.Press(Keys.T, Keys.T, Keys.Enter, Keys.L, Keys.Right, Keys.Right, Keys.T, Keys.T, Keys.T, Keys.T, Keys.Enter, Keys.L, Keys.F6);
            game.CreateMap(new string[] { "druha", "12", "9" });
            // The second map goes after the first, at (1, 0), which the direct load below
            // confirms.
            game.Press(Keys.F6);

            // Escape pauses, row 1 returns to the menu, and Enter on row 0 opens the play level
            // select, since selected resets on entering the menu.
            game.Press(Keys.Escape, Keys.Down, Keys.Enter, Keys.Enter);
            game.Choose("levelCompound.lvlc");
            Level[] fromCompound = LevelSelect.levels.Where(level => level.x >= 0).ToArray();
            Assert.Equal(new string[] { "prva", "druha" }, fromCompound.Select(level => level.name));
            Assert.True(fromCompound[1].unlocked && !fromCompound[1].completed);

            game.Choose("prva");
            Assert.Equal(Game1.GameState.Playing, Game1.currentState);
            Assert.Equal("prva", Constants.mapName);
            Assert.IsType<LazorDetector>(((Door)Game1.tiles[1, 1]).bound.Single());
            Assert.False(Game1.tiles[9, 3].destroyable);

            MapLoader.LoadLevelFromCompound("levels/levelCompound.lvlc", 1, 0);
            Assert.Equal("druha", Constants.mapName);
            Assert.Equal(12, Constants.mapWidth);

            byte[] compound = File.ReadAllBytes("levels/levelCompound.lvlc");
            File.Copy("levels/levelCompound.lvlc", "levels/other.lvlc");
            // Back to the menu, then to the editor's level select, where choosing the copy lists
            // the maps inside it.
            game.Press(Keys.Escape, Keys.Down, Keys.Enter, Keys.Down, Keys.Enter);
            game.Choose("other.lvlc");
            game.Choose("druha");
            // T turns type 1 into 2 and Enter places it at (1, 1). F5 writes to compoundFile,
            // which is the copy, so the original stays the same byte for byte.
            game.Press(Keys.T, Keys.Enter, Keys.F5);
            Assert.Equal(compound, File.ReadAllBytes("levels/levelCompound.lvlc"));
            Assert.NotEqual(compound, File.ReadAllBytes("levels/other.lvlc"));
        }
    }
}
