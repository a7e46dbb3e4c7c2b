/*
 * Builds a width-by-height grid of tiles indexed [x, y], with each tile placed at its index times
 * Constants.tileDimension. Border cells become walls and interior cells become floors with
 * randomize set. Each cell is tested against the four corners first, then the border, and
 * otherwise becomes floor.
 */
using Tile_Engine.Tiles;
using Microsoft.Xna.Framework;
using Tile_Engine.Items;

namespace Tile_Engine.Utils
{
    public static class MapBuilder
    {
        public static Tile[,] BuildMap(int width, int height)
        {
            Tile[,] tiles = new Tile[width, height];

            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    // Corners are tested before the border, so they get setSubtype(1) rather than
                    // setDestroyable(false). Each corner reuses the second Wall argument of one
                    // adjoining edge; for example, top-left takes 3, like the left edge.
                    if (x == 0 && y == 0)
                    {
                        tiles[x, y] = new Wall(new Vector2(x * Constants.tileDimension, y * Constants.tileDimension), 3).setSubtype(1);
                    }
                    else if (x == width - 1 && y == 0)
                    {
                        tiles[x, y] = new Wall(new Vector2(x * Constants.tileDimension, y * Constants.tileDimension), 0).setSubtype(1);
                    }
                    else if (x == 0 && y == height - 1)
                    {
                        tiles[x, y] = new Wall(new Vector2(x * Constants.tileDimension, y * Constants.tileDimension), 2).setSubtype(1);
                    }
                    else if (x == width - 1 && y == height - 1)
                    {
                        tiles[x, y] = new Wall(new Vector2(x * Constants.tileDimension, y * Constants.tileDimension), 1).setSubtype(1);
                    }
                    else if (x == 0 || x == width - 1 || y == 0 || y == height - 1)
                    {
                        // Only border cells that are not corners reach here, so exactly one of
                        // these four tests holds for each of them.
                        if (x == 0)
                        {
                            tiles[x, y] = new Wall(new Vector2(x * Constants.tileDimension, y * Constants.tileDimension), 3).setDestroyable(false);
                        }
                        else if (x == width - 1)
                        {
                            tiles[x, y] = new Wall(new Vector2(x * Constants.tileDimension, y * Constants.tileDimension), 1).setDestroyable(false);
                        }
                        else if (y == 0)
                        {
                            tiles[x, y] = new Wall(new Vector2(x * Constants.tileDimension, y * Constants.tileDimension), 0).setDestroyable(false);
                        }
                        else if (y == height - 1)
                        {
                            tiles[x, y] = new Wall(new Vector2(x * Constants.tileDimension, y * Constants.tileDimension), 2).setDestroyable(false);
                        }
                    }
                    else
                    {
                        // Example: width 3 and height 3 give eight walls and one floor at index
                        // (1,1), placed at (tileDimension, tileDimension).
                        tiles[x, y] = new Floor(new Vector2(x * Constants.tileDimension, y * Constants.tileDimension)).setRandomize(true);
                    }
                }
            }

            // With a width or height of 1, two corners fall on the same cell and the earlier
            // corner test wins. A width or height of 0 gives an empty array.
            return tiles;
        }
    }
}
