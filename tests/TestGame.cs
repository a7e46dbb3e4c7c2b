/*
 * Drives Game1 one frame at a time with synthetic keyboard states. The constructor gives each
 * instance its own working folder. Every helper ends up calling Frame.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Tile_Engine;
using Tile_Engine.Utils;
using Xunit;

namespace TileEngine.Tests
{
    /// <summary>
    /// Game1 started as Program starts it, in a fresh working folder holding the shipped levels, one frame a call.
    /// </summary>
    public class TestGame : Game1
    {
        public TestGame(string folder = null)
        {
            // Without a folder argument, a unique temp folder gets a copy of the levels stored
            // beside the test binaries. The current directory is set before Initialize, so
            // relative level paths resolve there.
            if (folder == null)
            {
                folder = Path.Combine(Path.GetTempPath(), "tile-engine-" + Guid.NewGuid());
                Directory.CreateDirectory(Path.Combine(folder, "levels"));
                foreach (string level in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "levels")))
                    File.Copy(level, Path.Combine(folder, "levels", Path.GetFileName(level)));
            }
            Directory.SetCurrentDirectory(folder);
            Initialize();
        }

        /// <summary>
        /// Presses the key and closes the message box that it opens.
        /// </summary>
        public void PressClosingDialog(Keys key)
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 200;
            // A WinForms timer fires through a message loop, and the modal message box runs one,
            // so the tick can close the box while Press is still blocked in it. OpenForms is
            // copied first because closing a form changes that collection.
            timer.Tick += (sender, e) =>
            {
                foreach (System.Windows.Forms.Form form in new List<System.Windows.Forms.Form>(System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>()))
                    form.Close();
            };
            timer.Start();
            Press(key);
            timer.Stop();
        }

        public void Frame(params Keys[] keys)
        {
            // Only the given keys are down, and new GameTime() carries zero elapsed time.
            UpdateFrame(new KeyboardState(keys));
            Draw(new GameTime());
        }

        public void Press(params Keys[] keys)
        {
            foreach (Keys key in keys)
            {
                Frame(key);
                Frame();
            }
        }

        public void Hold(Keys key, int frames)
        {
            for (int i = 0; i < frames; i++)
                Frame(key);
            Frame();
        }

        /// <summary>
        /// Chooses the level select's entry whose name ends so.
        /// </summary>
        public void Choose(string name)
        {
            int index = LevelSelect.levels.FindIndex(level => level.name.EndsWith(name));
            // One Down is pressed per step from selected to index: with selected 0 and index 2,
            // that is two presses. If no name matches, index is -1 and only Enter is pressed.
            for (int i = selected; i < index; i++)
                Press(Keys.Down);
            Press(Keys.Enter);
        }

        public void RunUntil(GameState state, int frames)
        {
            for (int i = 0; i < frames && currentState != state; i++)
                Frame();
            Assert.Equal(state, currentState);
        }
    }
}
