/*
 * A tile that blocks movement until Activate consumes a box item. It then takes the box's subtype
 * plus one, stops colliding, removes the box from Game1.items and reports on.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Tile_Engine.Items;


namespace Tile_Engine.Tiles
{
    class BoxHole : UsableTile
    {
        bool on = false;

        public BoxHole(Vector2 position)
        {
            InitializeVars();
            this.collides = true;
            this.type = 8;
            this.position = position;
        }

        public void Activate(Item box)
        {
            this.subType = box.subType + 1;
            this.collides = false;
            Game1.items.Remove(box);
            on = true;
        }

        public override bool isOn()
        {
            return on;
        }

    }
}
