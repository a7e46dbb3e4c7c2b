/*
 * Holds static game settings and lookup tables keyed by numeric tile and item type and subtype:
 * collision and pickup rules, sprite-sheet source rectangles in 32-pixel cells, key bindings,
 * laser direction checks and menu labels. Factory methods turn the same type codes into Tile and
 * Item objects, and LinkDoors binds doors already placed in Game1.tiles. World positions are
 * pixels in multiples of tileDimension, while Game1.tiles is indexed by position divided by
 * tileDimension, so itemAt and LinkDoors convert between the two. Several methods read shared
 * Game1 state directly.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Tile_Engine.Items;
using System.Windows.Forms;
using Tile_Engine.Tiles;
using Tile_Engine;
using Microsoft.Xna.Framework.Input;
using Keys = Microsoft.Xna.Framework.Input.Keys;

namespace Tile_Engine.Utils
{
    public static class Constants
    { 
        public const int playerWalkSpeed = 4;
        /// <summary>
        /// This is the grid step in pixels: a grid index times 24 gives the pixel position, as in
        /// itemAt.
        /// </summary>
        public const int tileDimension = 24;
        public const int playerDimension = 36;

        public const int eCameraMoveSpeed = 5;

        public static int windowWidth;
        public static int windowHeight;
        /// <summary>
        /// Any value other than 1 or 2 makes getKeyForConfig return Escape for every direction.
        /// </summary>
        public static byte keyConfigID = 2; //1 = šípky, 2 = wasd
        /// <summary>
        /// A 32-pixel cell times 0.75 gives 24, which equals tileDimension, and times 1.125 gives
        /// 36, which equals playerDimension.
        /// </summary>
        public static float tileScale = 0.75f;
        public static float playerScale = 1.125f;
        /// <summary>
        /// isValidPoint bounds its checks with these.
        /// </summary>
        public static int mapWidth = 100;
        public static int mapHeight = 100;
        public static string mapName = "debug";

        /// <summary>
        /// Both are half a cell: 12 is half of tileDimension, and 16 is half of a 32-pixel texture
        /// cell.
        /// </summary>
        public static Vector2 shiftVector = new Vector2(12,12);
        public static Vector2 texelShift = new Vector2(16, 16);

        /// <summary>
        /// One shared generator, so every caller draws from the same sequence.
        /// </summary>
        public static Random random = new Random();
        
        public static bool canDestroy(int tileType)
        {
            switch (tileType)
            {
                case 2:
                    return true;
                case 3:
                    return true;
                default:
                    return false;
            }
        }
        /// <summary>
        /// A value is round only when both Ceiling and Floor leave it unchanged: 3.0 passes, while
        /// 2.5 fails because Ceiling gives 3.
        /// </summary>
        public static bool isRoundNumber(double number)
        {
            return (Math.Ceiling(number) == number) && (Math.Floor(number) == number);
        }
        
        /// <summary>
        /// Any type not listed collides, including unknown ones. Type 1 never does, and type 8
        /// collides only for subtype 0, so (8, 1) is passable while (8, 0) and (42, 0) block.
        /// </summary>
        public static bool tileCollides(int type, int subType)
        {
            switch (type)
            {
                case 1: //podlaha
                    return false;
                case 8:
                    if (subType != 0)
                        return false;
                    break;
            }

            return true;
        }
        /// <summary>
        /// Only type 4, the type a Box is given, collides; subType is ignored.
        /// </summary>
        public static bool itemCollides(int type, int subType)
        {
            switch (type)
            {
                case 4:
                    return true;
                default: return false;
            }
        }
        /// <summary>
        /// Returns false for every input.
        /// </summary>
        public static bool itemDestroyable(int type, int subType)
        {
            return false;
        }
        /// <summary>
        /// Types 1 to 3 are the codes createItem turns into Hammer, Screwdriver and Pickaxe.
        /// </summary>
        public static bool itemPickupable(int type, int subType)
        {
            switch (type)
            {
                case 1: //kladivo
                case 2: //skrutkovač
                case 3: //krompáč
                    return true;
                default: return false;
            }
        }
        /// <summary>
        /// A linear scan that returns the first item whose pixel position equals the cell times
        /// tileDimension exactly. For example, cell (3, 2) matches only (72, 48), so an item off
        /// the grid is never found, and null means the cell is free.
        /// </summary>
        public static Item itemAt(int x, int y)
        {
            if (Game1.items.Count != 0)
            {
                foreach (Item temp in Game1.items)
                { 
                    if (temp.position == new Vector2(x * tileDimension, y * tileDimension))
                    {
                        return temp;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// An occupied cell fails first. Otherwise tile types 2 to 5 block placement, and every
        /// other type allows it, unknown ones included. x and y must lie inside Game1.tiles.
        /// </summary>
        public static bool canPlaceItemAt(int x, int y)
        {
            if (itemAt(x, y) == null)
            {
                switch (Game1.tiles[x, y].type)
                {
                    case 2: //stena 
                    case 3: //dvere
                    case 4:
                    case 5:
                        return false;
                    default: 
                        return true;
                }
            }
            else
                return false;

        }
        /// <summary>
        /// Types 0 to 3 sit on row 9 (y = 288), with type 1 in column 0, type 2 in column 1, type 3
        /// in column 2 and type 0 in column 3. Type 4 uses row 3, columns 0 and 1 by subtype, and
        /// any other pair falls through to (128, 96).
        /// </summary>
        public static Rectangle getItemTexture(int type, int subType)
        {
            switch (type)
            {
                case 0:
                    return new Rectangle(96, (8 + 1) * 32, 32, 32);
                case 1:
                    return new Rectangle(0, (8 + 1) * 32, 32, 32);
                case 2:
                    return new Rectangle(32 * 1, (8 + 1) * 32, 32, 32);
                case 3:
                    return new Rectangle(32 * 2, (8 + 1) * 32, 32, 32);
                case 4:
                    switch (subType)
                    {
                        case 0:
                            return new Rectangle(0, 3 * 32, 32, 32);
                        case 1:
                            return new Rectangle(32, 3 * 32, 32, 32);
                    }
                    break;
            }

            return new Rectangle(128, 3 * 32, 32, 32);
        }

        public static Rectangle getEffectTexture(int type, int subType)
        {
            // Switches on a composed key, so type 1 with subType 1 becomes "1:1" and gives (160,
            // 96); every other pair gets the cell at the origin.
            switch (type + ":" + subType)
            {
                case "1:0":
                    return new Rectangle(128, 3 * 32, 32, 32);

                case "1:1":
                    return new Rectangle(32 * 5, 3 * 32, 32, 32);

                default:
                    return new Rectangle(0, 0, 32, 32);
            }
        }

        /// <summary>
        /// The fractional walk frame is floored to pick a column on row 0: frame 2.7 gives x = 64.
        /// </summary>
        public static Rectangle getPlayerTexture()
        {
            return new Rectangle(
                    (int)Math.Floor(Game1.player.walkAnimFrame) * 32,
                    0,
                    32,
                    32);
        }
        
        /// <summary>
        /// An unmatched subtype breaks out of its inner switch and, like an unknown type, ends at
        /// the fallback (288, 288). Type 4 ignores subType, and some cells are shared: type 5
        /// subtype 3 and type 8 subtype 0 both return (64, 96).
        /// </summary>
        public static Rectangle getTileTextureRectange(int type, int subType)
        {
            switch (type)
            {
                case 1: //floor
                    switch (subType)
                    {
                        case 0:
                            return new Rectangle(0, 0, 32, 32);
                        case 1:
                            return new Rectangle(32, 0, 32, 32);
                        case 2:
                            return new Rectangle(64, 0, 32, 32);
                        case 3:
                            return new Rectangle(96, 0, 32, 32);
                        case 4:
                            return new Rectangle(128, 0, 32, 32);
                    }
                    break;
                case 2:
                    switch (subType)
                    {
                        case 0:
                            return new Rectangle(0, 32, 32, 32);
                        case 1:
                            return new Rectangle(1 * 32, 32, 32, 32);
                    }
                    break;
                case 3:
                    switch (subType)
                    {
                        case 0:
                            return new Rectangle(2 * 32, 32, 32, 32);
                        case 1:
                            return new Rectangle(3 * 32, 32, 32, 32);
                    }
                    break;
                case 4:
                    return new Rectangle(128, 32, 32, 32);
                case 5:
                    switch (subType)
                    {
                        
                        case 0:
                            return new Rectangle(0, 4 * 32, 32, 32);
                        case 1:
                            return new Rectangle(0, 3 * 32, 32, 32);
                        case 2:
                            return new Rectangle(32, 3 * 32, 32, 32);
                        case 3:
                            return new Rectangle(2 * 32, 3 * 32, 32, 32);
                        case 4:
                            return new Rectangle(3 * 32, 3 * 32, 32, 32);
                    }
                    break;
                case 6:
                    switch (subType)
                    {
                        case 0:
                            return new Rectangle(32, 4 * 32, 32, 32);
                        case 1:
                            return new Rectangle(6 * 32, 3 * 32, 32, 32);
                    }
                    break;
                case 7:
                    switch (subType)
                    {
                        case 0:
                            return new Rectangle(64, 4 * 32, 32, 32);
                        case 1:
                            return new Rectangle(0, 4 * 32, 32, 32);
                        case 2:
                            return new Rectangle(1 * 32, 4 * 32, 32, 32);
                        case 3:
                            return new Rectangle(2 * 32, 4 * 32, 32, 32);
                        case 4:
                            return new Rectangle(3 * 32, 4 * 32, 32, 32);
                    }
                    break;
                case 8:
                    switch (subType)
                    {
                        case 0:
                            return new Rectangle(2 * 32, 3 * 32, 32, 32);
                        case 1:
                            return new Rectangle(3 * 32, 3 * 32, 32, 32);
                        case 2:
                            return new Rectangle(4 * 32, 3 * 32, 32, 32);
                    }
                    break;
                case 0: 
                    switch (subType)
                    {
                        case 0:
                            // This 1 × 1 rectangle at (289, 289) lies inside the 32-pixel fallback
                            // cell that starts at (288, 288).
                            return new Rectangle(289, 289, 1, 1);
                        case 1: //black
                            return new Rectangle(32 * 9, 0, 32, 32);
                    }
                    break;
            }

            return new Rectangle(9 * 32, 9 * 32, 32, 32);
        }
        
        
        /// <summary>
        /// Maps directions 0 to 3 to keys for the active keyConfigID; an out-of-range direction or
        /// an unknown configuration returns Escape.
        /// </summary>
        public static Keys getKeyForConfig(byte direction)
        {
            if (keyConfigID == 1)
            {
                switch (direction)
                {
                    case 0: //vlavo
                        return Keys.Left;
                    case 1: //hore
                        return Keys.Up;
                    case 2: //vpravo
                        return Keys.Right;
                    case 3: //dole
                        return Keys.Down;
                    default:
                        return Keys.Escape;
                }
            }
            else if (keyConfigID == 2)
            {
                switch (direction)
                {
                    case 0: //vlavo
                        return Keys.A;
                    case 1: //hore
                        return Keys.W;
                    case 2: //vpravo
                        return Keys.D;
                    case 3: //dole
                        return Keys.S;
                    default:
                        return Keys.Escape;
                }
            }

            return Keys.Escape;
        }

        /// <summary>
        /// Each ternary computes (lazorRotation + k) mod 4 for rotations 0 to 3, and a mirror
        /// reflects when its rotation is 2 or 3 steps after the laser's. Example: laser 3 gives 5 -
        /// 4 = 1 and 6 - 4 = 2, so mirrors at 1 or 2 reflect. Rotations are expected in 0 to 3,
        /// since 4 is subtracted at most once.
        /// </summary>
        public static bool canReflect(int mirrorRotation, int lazorRotation)
        {
            if ( (((lazorRotation + 2) > 3) ? (lazorRotation + 2 - 4) : (lazorRotation + 2) ) == mirrorRotation)
            {
                return true;
            }
            if ((((lazorRotation + 3) > 3) ? (lazorRotation + 3 - 4) : (lazorRotation + 3)) == mirrorRotation)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// A detector receives only when its rotation is (lazorRotation + 3) mod 4: laser 0 needs
        /// detector 3, and laser 1 needs detector 0.
        /// </summary>
        public static bool canRecieveLazor(int detectorRotation, int lazorRotation)
        {
            if ((((lazorRotation + 3) > 3) ? (lazorRotation + 3 - 4) : (lazorRotation + 3)) == detectorRotation)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The lists are built on each call, so the type 2 labels show the current back-buffer
        /// size, Sounds.volume and IsFullScreen. Unknown types get the same list as type 0.
        /// </summary>
        public static string[] getMenuItems(int menuType)
        {
            switch (menuType)
            {
                case 0: return new string[] { "Hrať", "Level Editor", "Nastavenia", "Koniec" };
                case 1: return new string[] { "Obnoviť", "Hlavné menu", "Koniec" };
                case 2: return new string[] { "Rozlíšenie: " + Game1.graphics.PreferredBackBufferWidth + "x" + Game1.graphics.PreferredBackBufferHeight, "Hlasitosť: " + Sounds.volume, "Celá obrazovka: " + Game1.graphics.IsFullScreen, "Aplikovať nastavenia", "Späť" };
                default: return new string[] { "Hrať", "Level Editor", "Nastavenia", "Koniec" };
            }
        }
        

        /// <summary>
        /// Blocks on a modal WinForms dialog and returns the raw texts of the name, width and
        /// height boxes in that order, unparsed and possibly empty.
        /// </summary>
        public static string[] showNewMapPrompt()
        {
            // The game state is switched before the dialog and is not set back here, so the caller
            // has to restore it.
            Game1.currentState = Game1.GameState.Ingnore;
            string[] returnVal = new string[] { "map", "100", "100" };
            int offset = 20;

            Form prompt = new Form();
            prompt.Width = 250;
            prompt.Height = 230;
            prompt.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            prompt.Text = "Nová mapa";

            Label mapNameLbl = new Label() { Left = offset, Top = 10, Text = "Meno mapy:" };
            TextBox mapNameTxtBox = new TextBox() { Left = offset, Top = 35, Width = 210 };

            Label widthLbl = new Label() { Left = offset, Top = 60, Text = "Šírka mapy:" };
            TextBox widthTxtBox = new TextBox() { Left = offset, Top = 85, Width = 210 };

            Label heightLbl = new Label() { Left = offset, Top = 110, Text = "Výška mapy:" };
            TextBox heightTxtBox = new TextBox() { Left = offset, Top = 135, Width = 210 };

            Button confirmation = new Button() { Text = "Ok", Left = offset, Width = 210, Top = 170 };
            confirmation.Click += (sender, e) => { prompt.Close(); };

            prompt.Controls.Add(mapNameLbl);
            prompt.Controls.Add(heightLbl);
            prompt.Controls.Add(widthLbl);
            prompt.Controls.Add(mapNameTxtBox);
            prompt.Controls.Add(widthTxtBox);
            prompt.Controls.Add(heightTxtBox);
            prompt.Controls.Add(confirmation);

            // ShowDialog returns only after the form closes, whether through the Ok button or the
            // window's own close box. Its result is not checked, so both paths return the typed
            // text.
            prompt.ShowDialog();

            // These assignments always run, so the defaults set above never reach the caller.
            returnVal[0] = mapNameTxtBox.Text; 
            returnVal[1] = widthTxtBox.Text;
            returnVal[2] = heightTxtBox.Text;

            return returnVal;
        }

        /// <summary>
        /// Excludes the outer ring of cells: with mapWidth 100, x is valid from 1 to 98.
        /// </summary>
        public static bool isValidPoint(int x, int y)
        {
            if ((x < 1) || (y < 1) || (x > mapWidth - 2) || (y > mapHeight - 2))
                return false;
            else
                return true;
        }
        
        public static Item createItem(int posX, int posY, int type, int subType, byte rotation)
        {
            // An unknown type returns this plain Item.
            Item item = new Item();
                switch (type)
                {
                    case 1:
                        item = new Hammer(new Vector2(posX, posY)).setSubtype(subType).setRotation(rotation);
                        break;
                    case 2:
                        item = new Screwdriver(new Vector2(posX, posY)).setSubtype(subType).setRotation(rotation);
                        break;
                    case 3:
                        item = new Pickaxe(new Vector2(posX, posY)).setSubtype(subType).setRotation(rotation);
                        break;
                    case 4:
                        item = new Box(new Vector2(posX, posY)).setSubtype(subType).setRotation(rotation);
                        break;
                }
                return item;
        }

        public static Tile createTile(int posX, int posY, int type, int subType, byte rotation)
        {
            // An unknown type returns this plain Tile. Type 4 has no subclass and is a base Tile
            // tagged with setType(4).
            Tile tile = new Tile();
            
                switch (type)
                {
                    case 1:
                        tile = new Floor(new Vector2(posX, posY)).setRotation(rotation).setSubtype(subType);
                        break;
                    case 2:
                        // Wall takes its rotation in the constructor rather than through
                        // setRotation.
                        tile = new Wall(new Vector2(posX, posY), rotation).setSubtype(subType);
                        break;
                    case 3:
                        tile = new Door(new Vector2(posX, posY)).setSubtype(subType).setRotation(rotation);
                        break;
                    case 4: 
                        tile = new Tile(new Vector2(posX, posY)).setType(4).setSubtype(subType).setRotation(rotation);
                        break;
                    case 5:
                        tile = new Lazor(new Vector2(posX, posY)).setSubtype(subType).setRotation(rotation);
                        break;
                    case 6:
                        tile = new Mirror(new Vector2(posX, posY)).setSubtype(subType).setRotation(rotation);
                        break;
                    case 7:
                        tile = new LazorDetector(new Vector2(posX, posY)).setSubtype(subType).setRotation(rotation);
                        break;
                    case 8:
                        tile = new BoxHole(new Vector2(posX, posY)).setSubtype(subType).setRotation(rotation);
                        break;
                }
                return tile;
        }

        /// <summary>
        /// Each entry holds the door's grid indices as an int[] at [0] and the target pixel
        /// coordinates as flat x, y pairs at [1]. For example, targets (48, 72) resolve to
        /// Game1.tiles[2, 3]. The door cell must hold a Door or the cast throws, and the target
        /// array must have an even length.
        /// </summary>
        public static void LinkDoors(List<object[]> links)
        {
            foreach (object[] objects in links)
            {
                int[] doorPos = (int[])objects[0];
                Door door = (Door)Game1.tiles[doorPos[0], doorPos[1]];
                int[] targets = (int[])objects[1];
                for (int i = 0; i < targets.Length; i+=2)
                {
                    
                    door.bindTo(Game1.tiles[targets[i] / tileDimension, targets[i + 1] / tileDimension]);
                }
            }
        }
        /// <summary>
        /// Each count equals the highest subtype index that has a texture case in
        /// getTileTextureRectange: floor has subtypes 0 to 4 and returns 4, wall has 0 and 1 and
        /// returns 1, and BoxHole has 0 to 2 and returns 2.
        /// </summary>
        public static int eNumOfTileSubs(int type)
        {
            switch (type)
            {
                case 1: //floor
                    return 4;
                case 2: //wall
                    return 1;
                case 8: //boxhole
                    return 2;
                default: //bez subtypov
                    return 0;
            }
        }
        /// <summary>
        /// Box textures cover subtypes 0 and 1, so 1 is returned.
        /// </summary>
        public static int eNumOfItemSubs(int type)
        {
            switch (type)
            {
                case 4: //box
                    return 1;
                default:
                    return 0;
            }
        }

    }
}
