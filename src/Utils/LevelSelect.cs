/*
 * Builds and draws the level menu. OpenLevelSelect rebuilds the static levels list from scratch
 * and switches the game into the selecting state. DrawLevelSelect passes the entries' names, in
 * list order, to Game1.DrawMenu.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Tile_Engine;
using Tile_Engine.Tiles;
using Tile_Engine.Utils;
using NBT;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

namespace Tile_Engine.Utils
{
    public static class LevelSelect
    {
        public static List<Level> levels = new List<Level>();

        public static void OpenLevelSelect()
        {
            levels.Clear();
            Game1.currentState = Game1.GameState.Selecting;
            // The fixed entries come first, so the back entry is always at index 0 and, in editing
            // mode, the new-map entry is at index 1.
            levels.Add(new Level("", "Späť", -1, -1, true, true));
            if (Game1.isEditing)
            {
                levels.Add(new Level("", "Nová mapa", -1, -1, true, true));
            }
            if (Directory.Exists("levels"))
            {
                foreach (String rec in Directory.GetFiles("levels"))
                {
                    // Each file path serves as both the path and the label; if the folder is
                    // missing, only the fixed entries remain.
                    levels.Add(new Level(rec, rec, -1, -1, true, false));
                }
            }
        }

        public static void DrawLevelSelect(SpriteBatch spritebatch)
        {
            Game1.DrawMenu(spritebatch, levels.ConvertAll(level => level.name).ToArray());
        }
    }
}
