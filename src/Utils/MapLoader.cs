/*
 * Reads and writes maps in NBT files through one shared NBTFile, and publishes a loaded map by
 * replacing Game1.tiles, Game1.items and the map fields in Constants. A map is a compound with
 * name, tiles (a size array plus one compound per stored tile, keyed by pixel position "x|y") and
 * items (a count plus compounds keyed i0, i1, …). WriteMap produces this shape, and both level
 * loaders rebuild the grid from it, starting from MapBuilder.BuildMap and overwriting cells that
 * have an entry. Single maps live in their own .lvl file, while a level compound file keeps
 * several maps under levels, each also carrying x, y, unlocked and completed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using NBT.IO;
using NBT.Tags;
using Microsoft.Xna.Framework;
using Tile_Engine.Tiles;
using Tile_Engine.Entity;
using Tile_Engine.Items;
using Tile_Engine.Effects;

namespace Tile_Engine.Utils {
    public static class MapLoader {
        /// <summary>
        /// Shared by every method: the loaders and SaveLevelToCompound reload it from disk, while
        /// CreateLevelCompound and SaveMap replace it with a new empty file.
        /// </summary>
        static NBTFile nbtFile = new NBTFile();

        public delegate void LoadLevelDelegate(string path);

        public static void LoadLevel(string path) {
            nbtFile.Load(path);

            string mapName = (string)nbtFile.RootTag["name"];

            #region getDatech

            TagCompound tiles = null;
            TagCompound itemTmp = null;
            // Scans the root entries by key. If tiles or items is absent, its variable stays null
            // and the later access throws a NullReferenceException.
            foreach (var key in nbtFile.RootTag) {
                if (key.Key == "tiles") {
                    tiles = (TagCompound)key.Value;
                }
                else if (key.Key == "items") {
                    itemTmp = (TagCompound)key.Value;
                }
            }

            //mapdata
            int[] sizes = (int[])tiles["size"].Value;
            #endregion
            #region TileBuilding

            // BuildMap supplies a tile for every cell first, so any cell without a readable entry
            // keeps that tile.
            Tile[,] m = MapBuilder.BuildMap(sizes[0], sizes[1]);
            List<object[]> doors = new List<object[]>();
            for (int i = 0; i < sizes[0]; i++) {
                for (int j = 0; j < sizes[1]; j++) {
                    // Any exception while reading or converting a cell's entry is swallowed, and
                    // that cell keeps the BuildMap tile; WriteMap stores no entry for border or
                    // type 1 tiles.
                    try {
                        // Entries are keyed by pixel position, e.g. with 32-pixel tiles cell (3,
                        // 5) is looked up as "96|160". This matches WriteMap's key when a tile's
                        // position is its index times tileDimension.
                        TagCompound tmp = (TagCompound)tiles[(i * Constants.tileDimension) + "|" + (j * Constants.tileDimension)];

                        m[i, j] = Constants.createTile((int)tmp["posX"], (int)tmp["posY"], (int)tmp["type"], (int)tmp["subType"], (byte)tmp["rotation"]); //create basic tile

                        // Door tiles (type 3) with a special array are kept with their cell index.
                        // The array holds the bound tiles' pixel positions as pairs from
                        // getSpecialFor, and the list goes to Constants.LinkDoors after the new
                        // grid is placed in Game1.tiles.
                        if ((int)tmp["type"] == 3 && (int[])tmp["special"] != null) { //door special
                            object[] spec = { new int[] { i, j }, (int[])tmp["special"] };

                            doors.Add(spec);
                        }
                    }
                    catch (Exception) {

                    }
                }
            }
            #endregion
            #region ItemBuilding
            // Items are read in key order i0 … i{count-1}, so the list keeps the order WriteMap
            // saved them in.
            int itemCount = (int)itemTmp["count"];
            List<Item> itms = new List<Item>();

            for (int i = 0; i < itemCount; i++) {
                TagCompound tmp = (TagCompound)itemTmp["i" + i];
                itms.Add(Constants.createItem((int)tmp["posX"], (int)tmp["posY"], (int)tmp["type"], (int)tmp["subType"], (byte)tmp["rotation"]));
            }
            #endregion

            // The globals are replaced only after both tiles and items were read, so an exception
            // in the item section leaves the previous map in place.
            Game1.tiles = m;
            Game1.items = itms;
            Constants.LinkDoors(doors);
            Constants.mapWidth = sizes[0];
            Constants.mapHeight = sizes[1];
            Constants.mapName = mapName;
        }

        /// <summary>
        /// Appends one Level per entry of the levels compound to LevelSelect.levels, reading
        /// entries by position 0 … Count - 1. The list is not cleared, so a second call lists each
        /// level twice. The unlocked and completed bytes become true only when they equal 1.
        /// </summary>
        public static void LoadLevelCompound(string path) {
            nbtFile.Load(path);
            TagCompound compound = (TagCompound)nbtFile.RootTag["levels"];
            List<TagCompound> levelList = new List<TagCompound>();
            for (int i = 0; i < compound.Count; i++) {
                levelList.Add((TagCompound)compound[i]);
            }

            foreach (var level in levelList) {
                LevelSelect.levels.Add(
                    new Level(
                        path,
                        (string)level["name"].Value,
                        (int)level["x"].Value,
                        (int)level["y"].Value,
                        (byte)level["unlocked"] == 1,
                        (byte)level["completed"] == 1
                        )
                    );
            }
        }

        /// <summary>
        /// Loads the map of the level whose x and y match, repeating LoadLevel's tile and item
        /// rebuilding and taking the name from the level entry. The globals are replaced for each
        /// match, so with several matches the last one wins, and with none the current map stays.
        /// </summary>
        public static void LoadLevelFromCompound(string path, int x, int y) {
            nbtFile.Load(path);
            TagCompound compound = (TagCompound)nbtFile.RootTag["levels"];
            List<TagCompound> levelList = new List<TagCompound>();
            for (int i = 0; i < compound.Count; i++) {
                levelList.Add((TagCompound)compound[i]);
            }

            foreach (var level in levelList) {
                if ((int)level["x"].Value == x && (int)level["y"].Value == y) {
                    TagCompound tiles = (TagCompound)level["tiles"];
                    TagCompound items = (TagCompound)level["items"];

                    #region TileBuilding
                    int[] sizes = (int[])tiles["size"].Value;

                    Tile[,] m = MapBuilder.BuildMap(sizes[0], sizes[1]);
                    List<object[]> doors = new List<object[]>();
                    for (int i = 0; i < sizes[0]; i++) {
                        for (int j = 0; j < sizes[1]; j++) {
                            try {
                                TagCompound tmp = (TagCompound)tiles[(i * Constants.tileDimension) + "|" + (j * Constants.tileDimension)];

                                m[i, j] = Constants.createTile((int)tmp["posX"], (int)tmp["posY"], (int)tmp["type"], (int)tmp["subType"], (byte)tmp["rotation"]); //create basic tile

                                if ((int)tmp["type"] == 3 && (int[])tmp["special"] != null) { //door special
                                    doors.Add(new object[] { new int[] { i, j }, (int[])tmp["special"] });
                                }
                            }
                            catch (Exception) {

                            }
                        }
                    }
                    #endregion
                    #region ItemBuilding
                    int itemCount = (int)items["count"];
                    List<Item> itms = new List<Item>();

                    for (int i = 0; i < itemCount; i++) {
                        TagCompound tmp = (TagCompound)items["i" + i];
                        itms.Add(Constants.createItem((int)tmp["posX"], (int)tmp["posY"], (int)tmp["type"], (int)tmp["subType"], (byte)tmp["rotation"]));
                    }
                    #endregion

                    Game1.tiles = m;
                    Game1.items = itms;
                    Constants.LinkDoors(doors);
                    Constants.mapWidth = sizes[0];
                    Constants.mapHeight = sizes[1];
                    Constants.mapName = (string)level["name"].Value;
                }
            }
        }

        /// <summary>
        /// Replaces the shared nbtFile with a fresh file holding an empty levels compound and
        /// writes it to levels/levelCompound.lvlc.
        /// </summary>
        public static void CreateLevelCompound(string path) {
            nbtFile = new NBTFile();
            nbtFile.RootTag.Add("levels", new TagCompound());
            nbtFile.Save("levels/levelCompound.lvlc");
        }

        /// <summary>
        /// Writes the current map into the compound file at path under key "x|y". A level already
        /// stored under that key keeps its unlocked and completed bytes; a new one starts unlocked
        /// and not completed.
        /// </summary>
        public static void SaveLevelToCompound(string path, int x, int y) {
            nbtFile.Load(path);
            TagCompound compound = (TagCompound)nbtFile.RootTag["levels"];
            byte unlocked = 1, completed = 0;
            foreach (var old in compound) {
                if (old.Key == x + "|" + y) {
                    unlocked = (byte)old.Value["unlocked"];
                    completed = (byte)old.Value["completed"];
                }
            }

            TagCompound level = new TagCompound();
            level.Add("x", new TagInt(x));
            level.Add("y", new TagInt(y));
            level.Add("unlocked", new TagByte(unlocked));
            level.Add("completed", new TagByte(completed));
            // WriteMap adds name, tiles and items to the same compound that already holds x, y and
            // the flags.
            WriteMap(level);
            compound.Add(x + "|" + y, level); //replaces the level at x|y
            nbtFile.Save(path);
        }

        /// <summary>
        /// Saves the current map on its own to levels/&lt;mapName&gt;.lvl in a new file and reports
        /// that path in a message box.
        /// </summary>
        public static void SaveMap() {
            nbtFile = new NBTFile();
            WriteMap(nbtFile.RootTag);
            nbtFile.Save("levels/"+Constants.mapName+".lvl");
            MessageBox.Show("Mapa uložená v: levels/" + Constants.mapName + ".lvl");
        }

        /// <summary>
        /// Serialises the current Game1 state into map, using exactly the keys the loaders read
        /// back. Only tiles for which isOveriddenTile is false are written, keyed by their
        /// truncated pixel position. Every stored tile carries a special array, which is empty
        /// unless the tile is a door.
        /// </summary>
        private static void WriteMap(TagCompound map) {
            map.Add("name", new TagString(Constants.mapName));
            #region tileSave
            TagCompound tileCompound = new TagCompound();

            tileCompound.Add("size", new TagIntArray(new int[] { Constants.mapWidth, Constants.mapHeight }));
            foreach (var tile in Game1.tiles) {
                if (!isOveriddenTile(tile)) {
                    TagCompound tmp = new TagCompound();
                    tmp.Add("posX", new TagInt((int)tile.position.X));
                    tmp.Add("posY", new TagInt((int)tile.position.Y));
                    tmp.Add("type", new TagInt(tile.type));
                    tmp.Add("subType", new TagInt(tile.subType));
                    tmp.Add("rotation", new TagByte(tile.rotation));
                    tmp.Add("special", new TagIntArray(getSpecialFor(tile)));

                    tileCompound.Add((int)tile.position.X + "|" + (int)tile.position.Y, tmp);
                }
            }

            map.Add("tiles", tileCompound);
            #endregion
            #region ItemSave
            TagCompound itemCompound = new TagCompound();

            // count comes first and items get consecutive keys i0, i1, …, the form both loaders
            // expect.
            itemCompound.Add("count", new TagInt(Game1.items.Count));
            int c = 0;
            foreach (var itm in Game1.items) {
                TagCompound tmp = new TagCompound();
                tmp.Add("posX", new TagInt((int)itm.position.X));
                tmp.Add("posY", new TagInt((int)itm.position.Y));
                tmp.Add("type", new TagInt(itm.type));
                tmp.Add("subType", new TagInt(itm.subType));
                tmp.Add("rotation", new TagByte(itm.rotation));

                itemCompound.Add("i" + c, tmp);
                c++;
            }
            map.Add("items", itemCompound);
            #endregion
        }

        #region helpers
        /// <summary>
        /// Flattens a door's bound tiles into X, Y pixel pairs, e.g. bounds at (64, 32) and (96,
        /// 32) give {64, 32, 96, 32}; other tiles get an empty array.
        /// </summary>
        private static int[] getSpecialFor(Tile t) {
            int[] res = new int[] { };
            if(t is Door) {
                Door d = t as Door;
                res = new int[d.bound.Count*2];
                for (int i = 0; i < d.bound.Count; i++) {
                    res[(i * 2)] = (int)d.bound[i].position.X;
                    res[(i * 2)+1] = (int)d.bound[i].position.Y;
                }
            }

            return res;
        }

        /// <summary>
        /// True for tiles on the first or last row or column, judged by pixel position, and for
        /// type 1 tiles; these are left out of the saved map. With 20 columns of 32-pixel tiles,
        /// the last column sits at X = 608.
        /// </summary>
        private static bool isOveriddenTile(Tile t) {
            if (t.position.X == 0 || t.position.Y == 0 || t.position.X == (Constants.mapWidth - 1) * Constants.tileDimension || t.position.Y == (Constants.mapHeight - 1) * Constants.tileDimension || t.type == 1) { //border pos
                return true;
            }
            return false;
        }
        #endregion
    }
}
