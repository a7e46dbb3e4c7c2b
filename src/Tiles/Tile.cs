/*
 * Defines the tile types of a grid world and a laser puzzle built from them. The base Tile holds a
 * pixel position, a type and subType, a rotation and collision flags. UsableTile adds four-way
 * rotation and a list of visual effects. A Lazor charges over several updates and then traces a
 * beam across Game1.tiles one cell at a time, adding a LazorLight for each open cell. It passes
 * the beam on to Mirror.Reflect, which traces onward, or to LazorDetector.ReceiveLazor. Mirrors
 * and detectors keep per-frame "being hit" flags that their own Update clears, so they stay lit
 * only while the beam is traced again each frame. A Door polls the tiles bound to it through isOn.
 */
using System;
using System.Collections.Generic;
using Tile_Engine.Tiles;
using Tile_Engine.Effects;
using Tile_Engine.Items;
using Tile_Engine.Utils;
using NBT;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

namespace Tile_Engine.Tiles
{
    public class Tile
    {
        public bool referenceTile,
                   collides,
                   destroyable;

        /// <summary>
        /// subType selects a variant of the type, and several subclasses reuse it as a state value:
        /// a charge frame for Lazor, a lit flag for Mirror, an open flag for Door.
        /// </summary>
        public int type,
                   subType;
        /// <summary>
        /// Position is in pixels; the grid cell is found by dividing each coordinate by
        /// Constants.tileDimension.
        /// </summary>
        public Vector2 position;

        /// <summary>
        /// Rotation runs 0 to 3; the beam code maps 0 to -X, 1 to -Y, 2 to +X and 3 to +Y.
        /// </summary>
        public byte rotation;

        public Tile(Vector2 position)
        {
            InitializeVars();
            this.position = position;
        }

        public Tile()
        {
            InitializeVars();
        }

        /// <summary>
        /// Constructors call this to reset the shared fields; subType is not reset here, so it
        /// keeps its default of 0 only on a fresh object.
        /// </summary>
        public virtual void InitializeVars()
        {
            position = Vector2.Zero;
            type = 0;
            collides = false;
            destroyable = false;
            rotation = 0;
        }

        #region Set Methods

        public Tile setPosition(Vector2 pos)
        {
            this.position = pos;
            return this;
        }

        /// <summary>
        /// Changing the type resets subType to 0 and recomputes both collides and destroyable from
        /// Constants, overwriting any earlier setDestroyable call.
        /// </summary>
        public Tile setType(int type)
        {
            this.type = type;
            this.subType = 0;
            collides = Constants.tileCollides(type, subType);
            destroyable = Constants.canDestroy(type);
            return this;
        }

        /// <summary>
        /// Only collides depends on the subtype here; destroyable is left as setType computed it.
        /// </summary>
        public Tile setSubtype(int subType)
        {
            this.subType = subType;
            collides = Constants.tileCollides(type, subType);
            return this;
        }

        public Tile setRotation(byte rotation)
        {
            this.rotation = rotation;
            return this;
        }

        public Tile setDestroyable(bool value)
        {
            this.destroyable = value;
            return this;
        }
        #endregion

        #region Update N Use
        public virtual void Update()
        {
        }

        /// <summary>
        /// Forwards the player's current tool to the item overload.
        /// </summary>
        public virtual void Use()
        {
            Use(Game1.player.currentTool);
        }

        /// <summary>
        /// Converts the pixel position to a grid cell and hands the use to whatever item lies on
        /// this tile, if any.
        /// </summary>
        public virtual void Use(Item item)
        {
            Item i = Constants.itemAt((int)(position.X / Constants.tileDimension), (int)(position.Y / Constants.tileDimension));
            if (i != null)
                i.Use();
        }

        public virtual void SecondaryUse()
        {
            Item i = Constants.itemAt((int)(position.X / Constants.tileDimension), (int)(position.Y / Constants.tileDimension));
            if (i != null)
                i.SecondaryUse();
        }
        #endregion
    }

    /// <summary>
    /// Base for interactive tiles, adding rotation stepping, an effects list and the on/off query
    /// that Door reads.
    /// </summary>
    class UsableTile : Tile
    {
        public int bgTile;

        public bool hasEffects;
        /// <summary>
        /// Effects are rebuilt from scratch on each beam trace; Lazor and Mirror fill them with one
        /// LazorLight per cell the beam crosses.
        /// </summary>
        public List<Effect> effects;

        public bool rotatable;
        public bool moveable;

        public UsableTile()
        {
            InitializeVars();
        }

        public override void InitializeVars()
        {
            base.InitializeVars();
            this.bgTile = 1;
            this.effects = new List<Effect>();
            this.hasEffects = false;
            moveable = false;
            rotatable = false;
        }

        public override void Update()
        {
        }

        /// <summary>
        /// Steps rotation with wrap-around inside 0 to 3, so clockwise from 3 gives 0 and
        /// counter-clockwise from 0 gives 3.
        /// </summary>
        public virtual void Rotate(bool clockwise)
        {
            if (clockwise)
            {
                if (rotation == 3)
                    rotation = 0;
                else
                    rotation++;
            }
            else
            {
                if (rotation == 0)
                    rotation = 3;
                else
                    rotation--;
            }
        }

        /// <summary>
        /// Plain usable tiles never report on; LazorDetector overrides this.
        /// </summary>
        public virtual bool isOn()
        {
            return false;
        }
    }

    class Door : UsableTile
    {
        /// <summary>
        /// Tiles whose isOn state decides whether the door opens.
        /// </summary>
        public List<Tile> bound;

        public Door(Vector2 position)
        {
            this.InitializeVars();
            this.collides = true;
            this.type = 3;
            this.position = position;
            this.bound = new List<Tile>();
        }

        /// <summary>
        /// Only an open door (subType 1) acts when used, switching the game to the menu state.
        /// </summary>
        public override void Use()
        {
            if (subType == 1)
                Game1.currentState = Game1.GameState.InMenu;
        }

        public Door bindTo(Tile t)
        {
            bound.Add(t);
            return this;
        }
        
        /// <summary>
        /// Scans bound tiles until the first usable one that is off; tiles that are not UsableTile
        /// are skipped and count neither way.
        /// </summary>
        public override void Update()
        {
            bool haveOn = false, allOn = true;
            foreach (Tile t in bound)
                if (t is UsableTile)
                    if ((t as UsableTile).isOn())
                        haveOn = true;
                    else
                    {
                        allOn = false;
                        break;
                    }

            // The door opens only if at least one bound tile is on and none is off, so an empty
            // list leaves it closed; nothing here closes it again once opened.
            if (haveOn && allOn)
                this.subType = 1;
        }
    }


    /// <summary>
    /// Mirror that reflects the lazor.
    /// </summary>
    class Mirror : UsableTile
    {
        /// <summary>
        /// Source laser of the beam last reflected, so the mirror can go dark when that laser stops
        /// firing.
        /// </summary>
        private Lazor reflectedLazor;
        /// <summary>
        /// Set by Reflect and cleared at the end of every Update, so it is true only if a beam
        /// arrived since the last update.
        /// </summary>
        private bool isReflecting;

        public Mirror(Vector2 position)
        {
            InitializeVars();
            this.position = position;
            this.type = 6;
            this.rotatable = true;
            this.collides = true;
            this.isReflecting = false;
            this.hasEffects = true;
        }

        /// <summary>
        /// When no beam reached the mirror since the previous update, the lit state and the traced
        /// beam are dropped.
        /// </summary>
        public override void Update()
        {
            if (!isReflecting)
            {
                this.subType = 0;
                this.effects.Clear();
            }

            // The beam is also dropped as soon as its source laser stops being fully charged and
            // active.
            if (reflectedLazor != null)
                if (!reflectedLazor.isActivated())
                {
                    this.effects.Clear();
                    this.isReflecting = false;
                    this.subType = 0;
                }
            // Cleared for the next frame; a new Reflect call must set it again to keep the mirror
            // lit.
            isReflecting = false;
        }

        /// <summary>
        /// Primary use turns clockwise and secondary use counter-clockwise, and both switch the
        /// mirror off until a beam hits it again.
        /// </summary>
        public override void Use()
        {
            Rotate(true);
            subType = 0;
        }

        public override void SecondaryUse()
        {
            Rotate(false);
            subType = 0;
        }

        /// <summary>
        /// Sends the beam on from this mirror, normally in the mirror's own facing direction.
        /// </summary>
        public void Reflect(Lazor refLazor, byte incomingRotation)
        {
            this.reflectedLazor = refLazor;
            this.subType = 1;
            this.isReflecting = true;
            effects.Clear();
            byte rota = rotation;

            // A beam arriving from the opposite direction leaves one step counter-clockwise
            // instead, so rotation 0 hit with incoming 2 sends the beam out at 3 (+Y).
            if (Math.Abs(rota - incomingRotation) == 2)
            {
                if (rota - 1 < 0)
                    rota = 3;
                else
                    rota--;
            }

            int iterateValueX = 0,
                iterateValueY = 0;

            switch (rota) 
            {
                case 0: iterateValueX = -1; break;
                case 1: iterateValueY = -1; break;
                case 2: iterateValueX = 1; break;
                case 3: iterateValueY = 1; break;

            }

            // Starts one cell beyond the mirror in the outgoing direction.
            int x = (int)Math.Floor(this.position.X / Constants.tileDimension) + iterateValueX,
                y = (int)Math.Floor(this.position.Y / Constants.tileDimension) + iterateValueY;

            // An adjacent mirror or detector collides, so the loop below would stop at once; it is
            // handed the beam here instead.
            if (Game1.tiles[x, y] is Mirror || Game1.tiles[x, y] is LazorDetector)
            {
                Tile m = Game1.tiles[x, y];

                if (m is Mirror)
                {
                    if (Constants.canReflect(m.rotation, rota))
                        (m as Mirror).Reflect(this.reflectedLazor, rota);
                }
                else if (m is LazorDetector)
                {
                    if (Constants.canRecieveLazor(m.rotation, rota))
                        (m as LazorDetector).ReceiveLazor();
                }
            }


            // Walks cell by cell until a colliding tile or colliding item is reached, so the beam
            // never covers a blocked cell.
            while (!Game1.tiles[x, y].collides && (Constants.itemAt(x, y) == null || !Constants.itemAt(x, y).collides))
            {
                int subType = 0;
                // The last open cell before an obstacle gets subType 1 (a beam end), unless the
                // obstacle is a mirror or detector that accepts the beam, which keeps it as 0 and
                // passes the beam on.
                if (Game1.tiles[x + iterateValueX, y + iterateValueY].collides ||
                    Constants.itemAt(x + iterateValueX, y + iterateValueY) != null && Constants.itemAt(x + iterateValueX, y + iterateValueY).collides)
                {
                    subType = 1;
                    Tile m = Game1.tiles[x + iterateValueX, y + iterateValueY];

                    if (m != null && m is Mirror)
                    {
                        if (Constants.canReflect(m.rotation, rota))
                        {
                            subType = 0;
                            (m as Mirror).Reflect(this.reflectedLazor, rota);
                        }
                    }
                    else if (m != null && m is LazorDetector && Constants.canRecieveLazor(m.rotation, rota))
                    {
                            subType = 0;
                            (m as LazorDetector).ReceiveLazor();
                    }
                }
                // The light is placed at the pixel position of the current cell and faces the
                // outgoing direction.
                effects.Add(new LazorLight(new Vector2(x * Constants.tileDimension, y * Constants.tileDimension), rota).setSubtype(subType));
                x += iterateValueX;
                y += iterateValueY;
            }
        }
    }

    /// <summary>
    /// Simple floor.
    /// </summary>
    class Floor : Tile
    {
        public bool randomize;
        public Floor(Vector2 position)
        {
            base.InitializeVars();
            this.position = position;
            type = 1;
        }

        /// <summary>
        /// Turning randomization on picks a subtype at once; turning it off leaves the current
        /// subtype unchanged.
        /// </summary>
        public Tile setRandomize(bool value)
        {
            randomize = value;
            if (randomize)
                Randomize();
            return this;
        }

        public override void InitializeVars()
        {
            base.InitializeVars();
            randomize = false;
        }

        private void Randomize()
        {
            if (type == 1)
            {
                // Next(1001) yields 0 to 1000, so each of the subtypes 1 to 4 comes up with a
                // chance of 1 in 1001 and plain floor otherwise.
                double x = Constants.random.Next(1001);
                if (x == 1)
                {
                    subType = 1;
                }
                else if (x == 2)
                {
                    subType = 2;
                }
                else if (x == 3)
                {
                    subType = 3;
                }
                else if (x == 4)
                {
                    subType = 4;
                }
                else
                {
                    subType = 0;
                }
            }
            else
                subType = 0;
        }
    }

    /// <summary>
    /// The teleports.
    /// </summary>
    class Teleport : UsableTile
    {
        /// <summary>
        /// Set through setLink; without a link, using the teleport does nothing.
        /// </summary>
        private Teleport linkedTeleport;
        /// <summary>
        /// Destination for a player arriving from the linked teleport; it is not set in this class.
        /// </summary>
        public Vector2 portPos;

        public Teleport(Vector2 position)
            : base()
        {
            InitializeVars();
            this.position = position;
            this.type = 6;
            this.linkedTeleport = null;
        }

        public Teleport setLink(Teleport t)
        {
            linkedTeleport = t;
            return this;
        }

        public override void Use()
        {
            if (linkedTeleport != null)
                Game1.player.teleportTo(linkedTeleport.portPos);

        }

        /// <summary>
        /// Cycles rotation clockwise with the same wrap as Rotate(true).
        /// </summary>
        public override void SecondaryUse()
        {
            if (rotation < 3)
                rotation++;
            else
                rotation = 0;
        }
    }

    class LazorDetector : UsableTile
    {
        /// <summary>
        /// Grows by 0.125 per beam hit until the detector turns on; its integer part becomes the
        /// displayed subType.
        /// </summary>
        private float lazorStrength;
        private bool on;
        private bool recieving;

        public LazorDetector(Vector2 position) : base()
        {
            InitializeVars();
            this.position = position;
            this.collides = true;
            this.type = 7;
            this.lazorStrength = 0;
            this.on = false;
            this.recieving = false;
        }

        /// <summary>
        /// subType follows the strength of the previous update, so strength 2.875 shows frame 2;
        /// starting from 0, 24 hits bring the strength to exactly 3 and turn it on.
        /// </summary>
        public override void Update()
        {
            this.subType = (int)Math.Floor(lazorStrength);
            // Once on, the detector stays on; nothing here turns it off again.
            if (lazorStrength == 3)
                on = true;

            // When on, strength shows 3 while a beam arrives and 4 when it does not, giving the
            // lit and unlit frames.
            if (!recieving && on)
                this.lazorStrength = 4;
            else if (recieving && on)
                this.lazorStrength = 3;

            recieving = false;
        }

        /// <summary>
        /// Hits add to the charge only while off, and each call in the same frame adds again; the
        /// flag tells the next Update that a beam arrived.
        /// </summary>
        public void ReceiveLazor()
        {
            if (!on)
                lazorStrength += 0.125f;
            recieving = true;
        }

        public override bool isOn()
        {
            return on;
        }
    }

    /// <summary>
    /// Lazor tile.
    /// </summary>
    class Lazor : UsableTile
    {
        /// <summary>
        /// Charge frame from 0 to 4 in steps of 0.125; both step and range are exact in a double,
        /// so the equality checks below hold.
        /// </summary>
        public double currentFrame;
        public bool activated;

        /// <summary>
        /// While true, Update runs the charge down to 0 and clears the beam.
        /// </summary>
        private bool discharging;

        public Lazor(Vector2 position) : base()
        {
            this.InitializeVars();
            this.activated = false;
            this.discharging = false;
            this.currentFrame = 0;
            this.position = position;
            this.rotatable = true;
            this.moveable = false;
            this.type = 5;
            this.collides = true;
            this.hasEffects = true;
        }

        /// <summary>
        /// Charging: from frame 0 it takes 32 updates to reach 4, and from then on every update
        /// traces the beam again with Shoot.
        /// </summary>
        public override void Update()
        {
            if (!discharging && activated)
            {
                // Floor of the frame is shown while charging, so 3.875 still shows frame 3.
                this.subType = (int)Math.Floor(this.currentFrame);
                if (currentFrame < 4)
                    currentFrame += 0.125;
                else if (currentFrame == 4)
                    this.Shoot();
            }
            else if (discharging && activated)
            {
                // Discharging shows the ceiling of the frame, so the sprite leaves each frame as
                // soon as the charge drops below it.
                effects.Clear();
                this.subType = (int)Math.Ceiling(this.currentFrame);
                if (currentFrame > 0)
                    currentFrame -= 0.125;
                else if (currentFrame == 0)
                    this.discharging = false;
            }
            else if (!activated && currentFrame == 4)
            {
                // A laser switched off at full charge drops straight back to frame 0 and loses its
                // beam.
                this.currentFrame = 0;
                this.subType = 0;
                effects.Clear();
            }
        }

        /// <summary>
        /// Toggles firing; the beam only appears after the charge reaches 4 in Update.
        /// </summary>
        public override void Use()
        {
            if (!activated)
                this.activated = true;
            else
                this.activated = false;
        }

        /// <summary>
        /// Turning the laser drops the charge to 0, so it must charge again for 32 updates before
        /// firing in the new direction.
        /// </summary>
        public override void SecondaryUse()
        {
            this.Rotate(true);
            this.currentFrame = 0;
            effects.Clear();
        }

        /// <summary>
        /// Same trace as Mirror.Reflect, starting from the laser's own rotation and passing itself
        /// as the beam source.
        /// </summary>
        private void Shoot()
        {
            effects.Clear();
            int itrX = 0,
                itrY = 0;

            switch (rotation)
            {
                case 0: itrX = -1; break;
                case 1: itrY = -1; break;
                case 2: itrX = 1; break;
                case 3: itrY = 1; break;
            }

            int x = (int)Math.Floor(this.position.X / Constants.tileDimension) + itrX,
                y = (int)Math.Floor(this.position.Y / Constants.tileDimension) + itrY;

            // A mirror or detector directly next to the laser is handled here because the loop
            // stops at once on a colliding cell.
            if (Game1.tiles[x, y] is Mirror || Game1.tiles[x, y] is LazorDetector)
            {
                Tile m = Game1.tiles[x, y];

                if (m is Mirror)
                {
                    if (Constants.canReflect(m.rotation, this.rotation))
                        (m as Mirror).Reflect(this, this.rotation);
                }
                else if (m is LazorDetector)
                {
                    if (Constants.canRecieveLazor(m.rotation, this.rotation))
                        (m as LazorDetector).ReceiveLazor();
                }

            }


            // Stops at the first cell with a colliding tile or a colliding item.
            while (!Game1.tiles[x, y].collides && 
                   (Constants.itemAt(x, y) == null || !Constants.itemAt(x, y).collides))
            {
                int subType = 0;

                // A cell followed by an obstacle gets the end frame (subType 1), unless the
                // obstacle is a mirror or detector that takes the beam.
                if (Game1.tiles[x + itrX, y + itrY].collides || 
                    Constants.itemAt(x + itrX, y + itrY) != null && Constants.itemAt(x + itrX, y + itrY).collides)
                {
                    subType = 1;
                    Tile m = Game1.tiles[ x + itrX, y + itrY];
                    if (m != null && m is Mirror)
                    {
                        if (Constants.canReflect(m.rotation, rotation))
                        {
                            subType = 0;
                            (m as Mirror).Reflect(this, rotation);
                        }
                    }
                    else if (m != null && m is LazorDetector && Constants.canRecieveLazor(m.rotation, rotation))
                    {
                        subType = 0;
                        (m as LazorDetector).ReceiveLazor();
                    }
                }
                effects.Add(new LazorLight(new Vector2(x * Constants.tileDimension, y * Constants.tileDimension),
                            rotation).setSubtype(subType));
                x += itrX;
                y += itrY;
            }
        }
        /// <summary>
        /// True only while switched on and fully charged, which is when the beam is being traced;
        /// mirrors check this to keep their reflection alive.
        /// </summary>
        public bool isActivated()
        {
            return activated && currentFrame == 4;
        }
    }
}
