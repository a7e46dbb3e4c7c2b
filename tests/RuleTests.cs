/*
 * Tests play rules on small maps, using game state that Game1 keeps in statics. Each test first
 * resets Game1.tiles, Game1.items, the map size constants and the player, through Map or a level
 * load. It then calls Use or SecondaryUse on tiles directly, or runs frames through game. Grid
 * cells are 24 pixels, so cell (5, 3) sits at pixel (120, 72).
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Tile_Engine;
using Tile_Engine.Entity;
using Tile_Engine.Items;
using Tile_Engine.Tiles;
using Tile_Engine.Utils;
using Xunit;

namespace TileEngine.Tests
{
    /// <summary>
    /// The rules that play rests on, on small maps made as the editor makes them.
    /// </summary>
    public class RuleTests
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so each test gets its own TestGame and
        /// its own copy of the level folder.
        /// </summary>
        private TestGame game = new TestGame();

        private void Map(int width, int height)
        {
            // Every static that the tests read is overwritten here, so state from an earlier test
            // does not carry over.
            Game1.tiles = MapBuilder.BuildMap(width, height);
            Game1.items = new List<Item>();
            Constants.mapWidth = width;
            Constants.mapHeight = height;
            Game1.player = new Player();
            Game1.currentState = Game1.GameState.Playing;
        }

        private Tile Place(int x, int y, int type, byte rotation)
        {
            return Game1.tiles[x, y] = Constants.createTile(x * 24, y * 24, type, 0, rotation);
        }

        private Item PlaceItem(int x, int y, int type)
        {
            // Game1.tiles holds only tiles, so an item becomes part of the map by being added to
            // Game1.items.
            Item item = Constants.createItem(x * 24, y * 24, type, 0, 0);
            Game1.items.Add(item);
            return item;
        }

        [Fact]
        public void PlayerStopsAtWallsAndBoxes()
        {
            Map(12, 10);
            Place(5, 1, 2, 0);
            Place(5, 2, 2, 0);
            PlaceItem(4, 5, 4);
            // D is held for twenty frames, then released for one.
            game.Hold(Keys.D, 20);
            Assert.Equal(new Vector2(80, 40), Game1.player.absolutePosition);
            game.Hold(Keys.S, 20);
            Assert.Equal(new Vector2(80, 80), Game1.player.absolutePosition);
        }

        [Fact]
        public void BoxIsPushedAwayAndPulledOnlyWhereFree()
        {
            Map(12, 8);
            Place(7, 3, 2, 0);
            Item box = PlaceItem(5, 3, 4);
            // The player is at cell (3, 3), in the same row as the box at cell 5.
            Game1.player.absolutePosition = new Vector2(72, 72);

            // Use moves the box one cell away from the player, from x 120 to 144, which is cell 6.
            // A second Use is expected to leave it there, next to the tile placed at cell 7.
            Game1.tiles[5, 3].Use();
            Assert.Equal(new Vector2(144, 72), box.position);
            Game1.tiles[6, 3].Use();
            Assert.Equal(new Vector2(144, 72), box.position);

            // SecondaryUse pulls it one cell back toward the player, to x 120. Repeating from cell
            // 5 is expected to leave it at 120.
            Game1.tiles[6, 3].SecondaryUse();
            Assert.Equal(new Vector2(120, 72), box.position);
            Game1.tiles[5, 3].SecondaryUse();
            Assert.Equal(new Vector2(120, 72), box.position);
        }

        [Fact]
        public void ToolIsPickedUpAndSwappedWithTheOneHeld()
        {
            Map(12, 8);
            Item pickaxe = PlaceItem(2, 4, 3);
            Item hammer = PlaceItem(3, 4, 1);

            Game1.tiles[2, 4].Use();
            Assert.Same(pickaxe, Game1.player.currentTool);
            Assert.False(pickaxe.inWorld);

            // In the swap, the pickaxe is dropped where the hammer lay: cell (3, 4), which is
            // pixel (72, 96).
            Game1.tiles[3, 4].SecondaryUse();
            Assert.Same(hammer, Game1.player.currentTool);
            Assert.True(pickaxe.inWorld);
            Assert.Equal(new Vector2(72, 96), pickaxe.position);
        }

        [Fact]
        public void OnlyThePickaxeBreaksWallsAndNeverTheBorder()
        {
            // The level file is read from the working folder that the TestGame constructor
            // prepared.
            MapLoader.LoadLevel("levels/uvod.lvl");
            Game1.player = new Player();
            // Without a tool, cell (5, 4) keeps type 2. Once the Pickaxe is held, the same Use
            // turns it into type 1.
            Game1.tiles[5, 4].Use();
            Assert.Equal(2, Game1.tiles[5, 4].type);

            Game1.tiles[2, 4].Use();
            Assert.IsType<Pickaxe>(Game1.player.currentTool);
            Game1.tiles[5, 4].Use();
            Assert.Equal(1, Game1.tiles[5, 4].type);
            Assert.False(Game1.tiles[5, 4].collides);

            Game1.tiles[15, 5].Use();
            Game1.tiles[0, 5].Use();
            Game1.tiles[7, 11].Use();
            Assert.True(Game1.tiles[15, 5].collides && Game1.tiles[0, 5].collides && Game1.tiles[7, 11].collides);
        }

        [Fact]
        public void BeamReflectsToDetectorAndDoorOpensWhenAllItIsBoundToIsOn()
        {
            Map(12, 10);
            // The casts show that types 7, 8 and 3 create a LazorDetector, a BoxHole and a Door.
            Tile lazor = Place(2, 2, 5, 2);
            Tile mirror = Place(6, 2, 6, 3);
            LazorDetector detector = (LazorDetector)Place(6, 5, 7, 2);
            BoxHole hole = (BoxHole)Place(9, 5, 8, 0);
            Door door = (Door)Place(9, 8, 3, 0);
            door.bindTo(detector).bindTo(hole);
            Item box = PlaceItem(8, 5, 4);
            // The player is at pixel (160, 112), left of the box at pixel (192, 120), so the later
            // Use moves the box into the hole's cell (9, 5).
            Game1.player.absolutePosition = new Vector2(160, 112);

            lazor.Use();
            for (int i = 0; i < 80; i++)
                game.Frame();
            Assert.False(detector.isOn());

            mirror.Use();
            for (int i = 0; i < 80; i++)
                game.Frame();
            Assert.True(detector.isOn());
            // With only the detector on, subType stays 0 and Use leaves the game Playing.
            Assert.Equal(0, door.subType);
            door.Use();
            Assert.Equal(Game1.GameState.Playing, Game1.currentState);

            Game1.tiles[8, 5].Use();
            Assert.True(hole.isOn());
            Assert.DoesNotContain(box, Game1.items);
            // subType is checked only after a frame has run.
            game.Frame();
            Assert.Equal(1, door.subType);

            door.Use();
            Assert.Equal(Game1.GameState.InMenu, Game1.currentState);
        }
    }
}
