/*
 * Item of type 1 that starts placed in the world at the given position and can be picked up and
 * destroyed.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Tile_Engine.Items {
    class Hammer : Item {
        public Hammer(Vector2 position) {
            InitializeVars();
            this.position = position;
            this.type = 1;
            this.inWorld = true;
            this.pickupable = true;
            this.destroyable = true;
        }
    }
}
