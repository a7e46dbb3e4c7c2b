/*
 * Item of type 2 that starts placed in the world at the given position and can be picked up and
 * destroyed.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Tile_Engine.Items {
    class Screwdriver : Item {
        public Screwdriver(Vector2 position) {
            InitializeVars();
            this.position = position;
            this.type = 2;
            this.inWorld = true;
            this.pickupable = true;
            this.destroyable = true;
        }
    }
}
