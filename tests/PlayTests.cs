/*
 * Plays a shipped level from start to finish through the real update loop. Checks the tool pickup,
 * positions along the route, tile changes, tiles switched on, and the final E that returns to the
 * main menu.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Tile_Engine;
using Tile_Engine.Items;
using Tile_Engine.Tiles;
using Xunit;

namespace TileEngine.Tests
{
    public class PlayTests
    {
        [Fact]
        public void ShippedLevelPlaysThroughToItsDoor()
        {
            TestGame game = new TestGame();
            game.RunUntil(Game1.GameState.InMenu, 600);
            // Enter picks play mode; Down, Enter then opens the level on row 1 of the list.
            game.Press(Keys.Enter);
            Assert.Equal(Game1.GameState.Selecting, Game1.currentState);
            game.Press(Keys.Down, Keys.Enter);
            Assert.Equal(Game1.GameState.Playing, Game1.currentState);

            // Hold keeps a movement key down for several frames. Movement reads held keys, so each
            // of those frames moves the player.
            game.Hold(Keys.S, 4);
            // E uses the tile the player faces, as found by FacedTile.
            game.Press(Keys.E);
            Assert.IsType<Pickaxe>(Game1.player.currentTool);

            game.Hold(Keys.W, 8);
            game.Hold(Keys.D, 12);
            // Position checks pin down the route, so each later E faces the intended tile.
            Assert.Equal(new Vector2(80, 24), Game1.player.absolutePosition);
            game.Press(Keys.E);
            game.Hold(Keys.A, 1);
            game.Hold(Keys.S, 6);
            game.Hold(Keys.D, 1);
            game.Press(Keys.E);
            Assert.Equal(1, Game1.tiles[5, 1].type);
            Assert.Equal(1, Game1.tiles[5, 2].type);

            game.Hold(Keys.W, 6);
            game.Hold(Keys.D, 30);
            Assert.Equal(new Vector2(176, 24), Game1.player.absolutePosition);
            game.Press(Keys.E);

            game.Hold(Keys.S, 26);
            game.Hold(Keys.A, 1);
            game.Hold(Keys.D, 3);
            // Two separate presses, each a new key-down, use the faced tile twice.
            game.Press(Keys.E, Keys.E);
            Assert.Equal(2, Game1.tiles[9, 6].rotation);

            game.Hold(Keys.S, 18);
            game.Hold(Keys.D, 10);
            Assert.Equal(new Vector2(200, 200), Game1.player.absolutePosition);
            game.Press(Keys.E);
            game.Hold(Keys.D, 10);
            game.Press(Keys.E);
            Assert.True(((UsableTile)Game1.tiles[12, 9]).isOn());
            Assert.True(((UsableTile)Game1.tiles[12, 6]).isOn());

            game.Hold(Keys.D, 40);
            game.Hold(Keys.W, 50);
            Assert.Equal(new Vector2(320, 72), Game1.player.absolutePosition);
            // The door at (14, 2) must show subtype 1 before the last E returns the game to the
            // main menu.
            Assert.Equal(1, Game1.tiles[14, 2].subType);
            game.Press(Keys.E);
            Assert.Equal(Game1.GameState.InMenu, Game1.currentState);
        }
    }
}
