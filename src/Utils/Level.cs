/*
 * Holds one entry of the level list: a file path, a display name, x and y values, and unlocked and
 * completed flags, all set only by the constructor. LevelSelect creates these entries with x and y
 * set to -1 and uses name as the menu label.
 */
using Tile_Engine;
using Tile_Engine.Tiles;
using Tile_Engine.Items;
using Tile_Engine.Effects;
using NBT;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

namespace Tile_Engine.Utils
{
    public class Level
    {
        public string path;
        public string name;
        public int x;
        public int y;
        public bool unlocked;
        public bool completed;

        /// <summary>
        /// Constructor for level select
        /// </summary>
        public Level(string path, string name, int x, int y, bool unlocked, bool completed)
        {
            this.path = path;
            this.name = name;
            this.x = x;
            this.y = y;
            this.unlocked = unlocked;
            this.completed = completed;
        }
    }
}
