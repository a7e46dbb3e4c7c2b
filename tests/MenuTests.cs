/*
 * Walks the main, settings and pause menus one key press at a time. Checks the resulting states,
 * the level lists shown in play and edit modes, and the values stored by Settings, including after
 * a new start.
 */
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Tile_Engine;
using Tile_Engine.Utils;
using Xunit;

namespace TileEngine.Tests
{
    public class MenuTests
    {
        [Fact]
        public void MainMenuOpensLevelSelectToPlayOrEditAndSettings()
        {
            TestGame game = new TestGame();
            game.RunUntil(Game1.GameState.InMenu, 600);

            // Row 0 opens the play level select, which has no new-map row.
            game.Press(Keys.Enter);
            Assert.Equal(Game1.GameState.Selecting, Game1.currentState);
            Assert.False(Game1.isEditing);
            Assert.Contains(LevelSelect.levels, level => level.path.EndsWith("uvod.lvl"));
            Assert.DoesNotContain(LevelSelect.levels, level => level.name == "Nová mapa");
            game.Press(Keys.Escape);
            Assert.Equal(Game1.GameState.InMenu, Game1.currentState);

            // Row 1 opens the edit level select; Enter there on row 0 goes back to the menu.
            game.Press(Keys.Down, Keys.Enter);
            Assert.True(Game1.isEditing);
            Assert.Equal("Nová mapa", LevelSelect.levels[1].name);
            game.Press(Keys.Enter);
            Assert.Equal(Game1.GameState.InMenu, Game1.currentState);

            // Up wraps from 0 to 3 and then goes to 2, the settings row.
            game.Press(Keys.Up, Keys.Up, Keys.Enter);
            Assert.Equal(Game1.GameState.InSettings, Game1.currentState);
        }

        [Fact]
        public void SettingsReachSettingsXmlAndTheNextStart()
        {
            TestGame game = new TestGame();
            Assert.Equal(new int[] { 10, 0, 800, 600 }, Settings.Load());
            game.RunUntil(Game1.GameState.InMenu, 600);
            game.Press(Keys.Down, Keys.Down, Keys.Enter);

            // Volume is saved on each change, so after the file is deleted, two Left presses on
            // row 1 already store volume 8.
            System.IO.File.Delete("Settings.xml");
            game.Press(Keys.Down, Keys.Left, Keys.Left);
            Assert.Equal(new int[] { 8, 0, 800, 600 }, Settings.Load());
            // Enter on row 2 toggles full screen without saving it.
            game.Press(Keys.Down, Keys.Enter);
            Assert.True(Game1.graphics.IsFullScreen);
            // Left toggles full screen back; on row 0, Right moves from 800×600 to 1024×768; Enter
            // on row 3 applies the change and saves all four values.
            game.Press(Keys.Left, Keys.Up, Keys.Up, Keys.Right, Keys.Down, Keys.Down, Keys.Down, Keys.Enter);
            Assert.Equal(new int[] { 8, 0, 1024, 768 }, Settings.Load());
            Assert.Equal(1024, Constants.windowWidth);
            game.Press(Keys.Down, Keys.Enter);
            Assert.Equal(Game1.GameState.InMenu, Game1.currentState);

            // A new game in the same directory starts with the saved height and volume.
            new TestGame(System.IO.Directory.GetCurrentDirectory());
            Assert.Equal(768, Game1.graphics.PreferredBackBufferHeight);
            Assert.Equal(8, Sounds.volume);
        }

        [Fact]
        public void PauseMenuResumesPlayOrEditingAndLeavesToMainMenu()
        {
            TestGame game = new TestGame();
            game.RunUntil(Game1.GameState.InMenu, 600);
            game.Press(Keys.Enter, Keys.Down, Keys.Enter);
            // One frame with S held moves the player and starts the step sound; Escape then pauses
            // it through Sounds.PauseAll.
            game.Frame(Keys.S);
            Assert.True(Sounds.isPlaying("playerStep"));

            game.Frame(Keys.S, Keys.Escape);
            Assert.Equal(Game1.GameState.Paused, Game1.currentState);
            Assert.False(Sounds.isPlaying("playerStep"));
            game.Press(Keys.Enter);
            Assert.Equal(Game1.GameState.Playing, Game1.currentState);

            // Row 1 of the pause menu leaves to the main menu.
            game.Press(Keys.Escape, Keys.Down, Keys.Enter);
            Assert.Equal(Game1.GameState.InMenu, Game1.currentState);

            // From the edit level select, row 2 opens a level for editing; after Escape, resuming
            // returns to Editing because isEditing is set.
            game.Press(Keys.Down, Keys.Enter, Keys.Down, Keys.Down, Keys.Enter, Keys.Escape, Keys.Enter);
            Assert.Equal(Game1.GameState.Editing, Game1.currentState);
        }
    }
}
