/*
 * Tile of type 2 whose collides and destroyable flags come from Constants lookups on type and
 * subType. Using a Pickaxe on a destroyable wall turns it in place into type 1, subType 0,
 * rotation 0, and re-reads both flags; MapLoader does not save type 1 tiles.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Tile_Engine.Items;
using Tile_Engine.Utils;

namespace Tile_Engine.Tiles {
    class Wall : Tile { 
        public Wall(Vector2 position, byte rotation) {
            this.position = position;
            this.rotation = rotation;
            this.type = 2;
            this.collides = Constants.tileCollides(this.type, this.subType);
            this.destroyable = Constants.canDestroy(this.type);
        }

        public override void Use(Item item) {
            if (destroyable && item is Pickaxe) {
                this.type = 1;
                this.subType = 0;
                this.collides = Constants.tileCollides(this.type, this.subType);
                this.destroyable = Constants.canDestroy(this.type);
                this.rotation = 0;
            }
        }
    }
}
