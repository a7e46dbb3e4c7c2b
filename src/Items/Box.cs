/*
 * Moves a box one grid cell: Use pushes it away from the player and SecondaryUse pulls it toward
 * the player, each along the axis where the player is farther off. Both check the destination tile
 * and the item list, shift the pixel position by tileDimension, and call Activate on a BoxHole
 * (type 8) that the box lands on.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;

using Tile_Engine;
using Tile_Engine.Items;
using Tile_Engine.Tiles;
using Tile_Engine.Utils;

namespace Tile_Engine.Items
{
    class Box : Item
    {
        public Box(Vector2 position)
        {
            // Runs first, so the assignments below overwrite any of these fields it sets.
            this.InitializeVars();
            this.position = position;
            this.type = 4;
            this.inWorld = true;
            this.destroyable = true;
            this.collides = true;
        }
        
        public override void Use()
        {
            Vector2 player = Game1.player.absolutePosition;
            int distX = (int)Math.Abs(player.X - this.position.X);
            int distY = (int)Math.Abs(player.Y - this.position.Y);
            int shift = Constants.tileDimension;
            // A tie picks the Y axis. Example: a box at (240, 120) and the player at (300, 130)
            // give distX 60 and distY 10, so X wins.
            bool chooseX = distX > distY;
            Vector2 factors = new Vector2(0, 0);
            // The sign points away from the player. In the example player.X is larger, so
            // factors.X becomes -1 and the target column is 240 / 24 - 1 = 9.
            if (chooseX)
                factors.X -= (((player.X > this.position.X)) ? 1 : -1);
            else
                factors.Y -= (((player.Y > this.position.Y)) ? 1 : -1);

            bool setvalue = true;
            int boxPosInArrayX = (int)((this.position.X / shift) + factors.X);
            int boxPosInArrayY = (int)((this.position.Y / shift) + factors.Y);
            Tile tiletonextpos = Game1.tiles[boxPosInArrayX, boxPosInArrayY];

            if (tiletonextpos.collides)
                setvalue = false;
            if (Constants.itemAt(boxPosInArrayX, boxPosInArrayY) != null)
                setvalue = false;
            // A colliding BoxHole whose isOn() is false accepts the box even when the checks above
            // refused the move, including when an item stands there.
            if (tiletonextpos.collides && tiletonextpos.type == 8 && !((BoxHole)tiletonextpos).isOn())
                setvalue = true;
            if (setvalue)
            {
                position += factors * new Vector2(shift, shift);
                Tile tiletocheck = Game1.tiles[(int)(this.position.X / shift),(int)(this.position.Y / shift)];
                if (tiletocheck.type == 8)
                    ((BoxHole)tiletocheck).Activate(this);
            }
        }




        public override void SecondaryUse()
        {
            Vector2 player = Game1.player.absolutePosition;
            int distX = (int)Math.Abs(player.X - this.position.X);
            int distY = (int)Math.Abs(player.Y - this.position.Y);
            int shift = Constants.tileDimension;
            bool chooseX = distX > distY;
            Vector2 factors = new Vector2(0,0);
            // Same axis choice as Use, but the sign is kept, so the step points toward the player.
            if (chooseX)
                factors.X += (((player.X > this.position.X)) ? 1 : -1);
            else
                factors.Y += (((player.Y > this.position.Y)) ? 1 : -1);

            bool setvalue = true;
            int boxPosInArrayX = (int)((this.position.X / shift) + factors.X);
            int boxPosInArrayY = (int)((this.position.Y / shift) + factors.Y);
            Tile tiletonextpos = Game1.tiles[boxPosInArrayX, boxPosInArrayY];
            
            if (tiletonextpos.collides)
                setvalue = false;
            if (Constants.itemAt(boxPosInArrayX, boxPosInArrayY) != null)
                setvalue = false;

            // Refuses a pull whose destination cell overlaps the player's square, which is
            // playerDimension + 1 pixels wide at the player's position. The BoxHole rule below
            // still overrides this.
            if (new Rectangle((int)player.X, (int)player.Y, Constants.playerDimension + 1, Constants.playerDimension + 1).Intersects(
                new Rectangle((int)(this.position.X + factors.X * shift), (int)(this.position.Y + factors.Y * shift), shift, shift)))
                setvalue = false;
            if (tiletonextpos.collides && tiletonextpos.type == 8 && !((BoxHole)tiletonextpos).isOn())
                setvalue = true;
            if (setvalue)
            {
                position += factors * new Vector2(shift, shift);
                Tile tiletocheck = Game1.tiles[(int)(this.position.X / shift),(int)(this.position.Y / shift)];
                if (tiletocheck.type == 8)
                    ((BoxHole)tiletocheck).Activate(this);
            }

        }
    }
}
