/*
 * Holds the state of one world object: where it sits, how it is rotated, which type and subtype it
 * is, and flags for pickup, destruction, collision, drawing and presence in the world. The setters
 * return the same instance so calls can be chained. setType and setSubtype recompute pickupable,
 * destroyable and collides from Constants lookups keyed by the current type and subtype. Use and
 * SecondaryUse hand the item to Game1.player when it is pickupable, and Update stops drawing it
 * once it leaves the world.
 */
using Tile_Engine;
using Tile_Engine.Tiles;
using Tile_Engine.Effects;
using Tile_Engine.Utils;
using NBT;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

namespace Tile_Engine.Items
{
    public class Item
    {
        public bool pickupable,
                   destroyable,
                   collides,
                   toDraw,
                   inWorld;

        public Vector2 position;

        public int type,
                   subType;
        public byte rotation;
        /// <summary>
        /// Base constructor
        /// </summary>
        public Item()
        {
            this.InitializeVars();
        }

        public virtual Item setPosition(Vector2 pos)
        {
            this.position = pos;
            return this;
        }

        /// <summary>
        /// The flags are looked up with the current type, so set the type before the subtype.
        /// </summary>
        public virtual Item setSubtype(int subType)
        {
            this.subType = subType;
            pickupable = Constants.itemPickupable(type, subType);
            destroyable = Constants.itemDestroyable(type, subType);
            collides = Constants.itemCollides(type, subType);
            return this;

        }

        public virtual Item setRotation(byte rotation)
        {
            this.rotation = rotation;
            return this;
        }

        public virtual Item setType(int type)
        {
            this.type = type;
            // The subtype resets to 0 here, so calling setSubtype before setType loses the
            // subtype.
            this.subType = 0;
            pickupable = Constants.itemPickupable(type, subType);
            destroyable = Constants.itemDestroyable(type, subType);
            collides = Constants.itemCollides(type, subType);
            return this;
        }

        public virtual void Use()
        {
            // Both use actions do the same thing here and pass this same instance to the global
            // player.
            if (pickupable)
                Game1.player.PickUp(this);
        }

        public virtual void SecondaryUse()
        {
            if (pickupable)
                Game1.player.PickUp(this);
        }

        public virtual void Update()
        {
            // This only ever clears toDraw; nothing in Update sets it back to true when inWorld
            // returns.
            if (!inWorld)
                toDraw = false;
        }

        public virtual void InitializeVars()
        {
            type = 0;
            subType = 0;
            position = Vector2.Zero;
            rotation = 0;
            collides = false;
            pickupable = false;
            destroyable = false;
            toDraw = true;
            this.inWorld = true;
        }
    }

    class Pickaxe : Item
    {
        /// <summary>
        /// The flags are set directly rather than through setType, so the Constants lookups are not
        /// used for this item.
        /// </summary>
        public Pickaxe(Vector2 position)
        {
            InitializeVars();
            this.position = position;
            type = 3;
            inWorld = true;
            pickupable = true;
            destroyable = true;
        }
    }
}
