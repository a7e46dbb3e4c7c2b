/*
 * Drives the map editor by key presses. One test builds a map with a detector and a door bound to
 * it, saves it with F5 and plays it; the other checks that bad new-map prompts are refused.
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
    public class EditorTests
    {
        private static TestGame OpenEditor()
        {
            TestGame game = new TestGame();
            game.RunUntil(Game1.GameState.InMenu, 600);
            game.Press(Keys.Down, Keys.Enter);
            // In edit mode, row 1 of the level select is the new-map prompt.
            Assert.Equal("Nová mapa", LevelSelect.levels[1].name);
            return game;
        }

        [Fact]
        public void NewMapWithLazorDetectorAndBoundDoorIsSavedAndPlays()
        {
            TestGame game = OpenEditor();
            game.CreateMap(new string[] { "test", "12", "10" });
            Assert.Equal(Game1.GameState.Editing, Game1.currentState);

            // At (1, 1), four Ts raise the type from 1 to 5, and two Rs give rotation 2, a half
            // turn.
            game.Press(Keys.T, Keys.T, Keys.T, Keys.T, Keys.R, Keys.R, Keys.Enter);
            // At (5, 1), two Ts give type 7. Because rotation carries over, three more Rs make (2
            // + 3) % 4 = 1.
            game.Press(Keys.Right, Keys.Right, Keys.Right, Keys.Right, Keys.T, Keys.T, Keys.R, Keys.R, Keys.R, Keys.Enter);
            // At (8, 3), four Ts go 7, 8, 1, 2, 3; the type 3 tile is the Door asserted below, and
            // L picks it.
            game.Press(Keys.Right, Keys.Right, Keys.Right, Keys.Down, Keys.Down, Keys.T, Keys.T, Keys.T, Keys.T, Keys.Enter, Keys.L);
            // Back at (5, 1), L binds the picked door to the type 7 tile.
            game.Press(Keys.Left, Keys.Left, Keys.Left, Keys.Up, Keys.Up, Keys.L);
            // compoundX is -1 for a new map, so F5 takes the SaveMap path.
            game.PressClosingDialog(Keys.F5);
            Assert.True(File.Exists("levels/test.lvl"));

            game.Press(Keys.Escape, Keys.Down, Keys.Enter, Keys.Enter);
            game.Choose("test.lvl");
            Assert.Equal(Game1.GameState.Playing, Game1.currentState);
            Assert.IsType<LazorDetector>(((Door)Game1.tiles[8, 3]).bound.Single());

            // Uses the half-turned type 5 tile directly, then runs frames before checking the
            // detector and the door's subtype.
            Game1.tiles[1, 1].Use();
            for (int i = 0; i < 80; i++)
                game.Frame();
            Assert.True(((UsableTile)Game1.tiles[5, 1]).isOn());
            Assert.Equal(1, Game1.tiles[8, 3].subType);
        }

        [Fact]
        public void NewMapWithoutNameOrWholeSizeIsRefused()
        {
            TestGame game = OpenEditor();
            Tile[,] before = Game1.tiles;
            // An empty name and a size of 12.5 both fail the checks in CreateMap, which still sets
            // the state to Selecting and leaves the tile array as the same object.
            game.CreateMap(new string[] { "", "12", "10" });
            game.CreateMap(new string[] { "mapa", "12.5", "10" });
            Assert.Equal(Game1.GameState.Selecting, Game1.currentState);
            Assert.Same(before, Game1.tiles);
            game.Press(Keys.Escape);
            Assert.Equal(Game1.GameState.InMenu, Game1.currentState);
        }
    }
}
