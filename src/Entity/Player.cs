/*
 * Tracks the player's world position, the camera offset and the on-screen sprite position, and
 * keeps camera plus screen equal to world while the player walks on the tile grid. Move checks
 * CanGo, sets the walking flag, steps the walk animation and shifts either the sprite or the
 * camera. Update then re-centres the camera when the three positions disagree, clamps it to the
 * map, and clears the walking flag, so a frame's Move calls must come before its Update for the
 * step to count. CanGo reads Game1.tiles and Constants.itemAt to block steps, and PickUp swaps the
 * held tool with an item lying in the world.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Tile_Engine.Items;
using Tile_Engine.Utils;

namespace Tile_Engine.Entity {
	public class Player {
		/// <summary>
		/// position is the sprite's pixel position on screen, cameraPosition the map pixel at the
		/// window's top-left corner, and absolutePosition the player's map pixel position; Update
		/// restores cameraPosition + position == absolutePosition whenever it breaks.
		/// </summary>
		public Vector2 position, cameraPosition, absolutePosition;
		public byte direction;
		/// <summary>
		/// Facing in degrees as set by Move: 0 up, 90 right, 180 down, 270 left.
		/// </summary>
		public float rotation;

		public Item currentTool;

		/// <summary>
		/// Steps by 0.25 in animWalk and drops back to 0 in Update on frames without a successful
		/// Move.
		/// </summary>
		public double walkAnimFrame;

        /// <summary>
        /// Set by a successful Move and cleared at the end of every Update.
        /// </summary>
        bool walking;

		public Player() {
			position = new Vector2(40, 40);
			absolutePosition = new Vector2(40, 40);
			cameraPosition = Vector2.Zero;
			direction = 0;
			rotation = 0;

			walkAnimFrame = 0;

			// TakeItem only drops the held tool back into the world when its type is not 0.
			currentTool = new Item();
		}

		public void Update() {

			// The sum breaks after teleportTo or after a clamp moved the camera. The camera is
			// then centred on the player, e.g. with an 800×600 window a player at (1000, 700) gets
			// a camera of (600, 400) before clamping, and position is recomputed from the clamped
			// camera so the sum holds again.
			if(cameraPosition + position != absolutePosition) {
				cameraPosition = absolutePosition - new Vector2(Constants.windowWidth / 2, Constants.windowHeight / 2);

				checkCameraPos();

				position = absolutePosition - cameraPosition;
			}

			// Clamps on every frame, not only after re-centring, so a scroll step from Move that
			// overshoots 0 or the map end is pulled back.
			checkCameraPos();

			// No Move succeeded since the last Update, so the animation returns to its first frame
			// and the step sound is stopped.
			if (!walking) {
				walkAnimFrame = 0;
				if (Sounds.isPlaying("playerStep")) {
					Sounds.Stop("playerStep");
				}
			}
            walking = false;
        }

		/// <summary>
		/// Keeps the camera between 0 and map pixel size minus window size on each axis. When the
		/// map is smaller than the window, that upper bound is negative and the else-if would set a
		/// negative camera; the last two checks force 0, e.g. a 600-pixel-wide map in an 800-pixel
		/// window with the camera at 0 first gets -200, then 0.
		/// </summary>
		private void checkCameraPos(){
			if (cameraPosition.X < 0) {
				cameraPosition.X = 0;
			}
			else if (cameraPosition.X > Constants.mapWidth * Constants.tileDimension - Constants.windowWidth) {
				cameraPosition.X = Constants.mapWidth * Constants.tileDimension - Constants.windowWidth;
			}

			if (cameraPosition.Y < 0) {
				cameraPosition.Y = 0;
			}
			else if (cameraPosition.Y > Constants.mapHeight * Constants.tileDimension - Constants.windowHeight) {
				cameraPosition.Y = Constants.mapHeight * Constants.tileDimension - Constants.windowHeight;
			}

			if (Constants.mapWidth * Constants.tileDimension < Constants.windowWidth) {
				cameraPosition.X = 0;
			}
			if (Constants.mapHeight * Constants.tileDimension < Constants.windowHeight) {
				cameraPosition.Y = 0;
			}
		}

		/// <summary>
		/// 0 left, 1 up, 2 right, 3 down; any other value or a blocked step changes nothing. A
		/// successful step moves the world position by playerWalkSpeed, then either scrolls the
		/// camera or, while the camera rests against a map edge, moves the sprite on screen
		/// instead, so camera plus screen still equals world.
		/// </summary>
		public void Move(byte direction) {

			if(direction == 0 && CanGo(direction)) {

                walking = true;
                animWalk();
                rotation = 270f;
				//moving Canvas
				absolutePosition.X -= Constants.playerWalkSpeed;

				// With the camera already at the left end, the sprite walks toward the screen's
				// left side instead of scrolling.
				if (cameraPosition.X == 0) { //between
					position.X -= Constants.playerWalkSpeed;
				}
				//last tile
				else if (cameraPosition.X == Constants.mapWidth * Constants.tileDimension - Constants.windowWidth && position.X > Constants.windowWidth /2) {
					// At the right end of the map, the sprite first walks back to the screen
					// centre before the camera scrolls again.
					position.X -= Constants.playerWalkSpeed;
				}
				else {
					cameraPosition.X -= Constants.playerWalkSpeed;
				}
            }
            else if (direction == 1 && CanGo(direction)){
                walking = true;
                animWalk();
                rotation = 0f;
                //moving Canvas
                absolutePosition.Y -= Constants.playerWalkSpeed;

                if (cameraPosition.Y == 0) { //between
					position.Y -= Constants.playerWalkSpeed;
				}
				else if (cameraPosition.Y == Constants.mapHeight * Constants.tileDimension - Constants.windowHeight && position.Y > Constants.windowHeight / 2) {
					position.Y -= Constants.playerWalkSpeed;
				}
				else {
					cameraPosition.Y -= Constants.playerWalkSpeed;
				}
            }
            else if (direction == 2 && CanGo(direction)) {
                walking = true;
                animWalk();
                rotation = 90f;
				//moving Canvas
				absolutePosition.X += Constants.playerWalkSpeed;

				// Starting from the left end, the sprite walks right until it reaches the screen
				// centre; then the camera scrolls until it hits the right end, where the sprite
				// takes over again.
				if(cameraPosition.X == 0 && position.X < Constants.windowWidth / 2) {
					position.X += Constants.playerWalkSpeed;
				}
				else  if(cameraPosition.X == Constants.mapWidth * Constants.tileDimension - Constants.windowWidth) { //last tile
					position.X += Constants.playerWalkSpeed;
				}
				else {
					cameraPosition.X += Constants.playerWalkSpeed;
				}
            }
            else if (direction == 3 && CanGo(direction)) {
                walking = true;
                animWalk();
                rotation = 180f;
				absolutePosition.Y += Constants.playerWalkSpeed;

				// Same scheme as moving right, along Y.
				if(cameraPosition.Y == 0 && position.Y < Constants.windowHeight / 2) {
					position.Y += Constants.playerWalkSpeed;
				}
				else  if(cameraPosition.Y == Constants.mapHeight * Constants.tileDimension - Constants.windowHeight) { //last tile
					position.Y += Constants.playerWalkSpeed;
				}
				else {
					cameraPosition.Y += Constants.playerWalkSpeed;
				}
			}
		}

		/// <summary>
		/// Only the world position changes; the next Update sees camera plus screen no longer
		/// matching and re-centres the camera on the new spot.
		/// </summary>
		public void teleportTo(Vector2 pos) {
			absolutePosition = pos;
		}

		public void PickUp(Item item) {
			if (item.type == 0) { // object of type 0 cannot be picked up once placed
				// The item's pixel position divided by tileDimension and truncated gives the tile
				// index passed to canPlaceItemAt.
				if (Constants.canPlaceItemAt((int)(item.position.X / Constants.tileDimension), (int)(item.position.Y / Constants.tileDimension))) {
					TakeItem(item);
				}
			}
			else {
				TakeItem(item);
			}
		}

		/// <summary>
		/// Swaps the held tool with item. A held tool whose type is not 0 is put back into the
		/// world at the position of the tile under item. That tile is found from item.position, so
		/// this must run before item.position is reset below. The picked item then leaves the world
		/// at position zero and becomes currentTool.
		/// </summary>
		private void TakeItem(Item item) {
			if (currentTool.type != 0) {
				currentTool.toDraw = true;
				int tileX = (int)item.position.X / Constants.tileDimension;
				int tileY = (int)item.position.Y / Constants.tileDimension;
				currentTool.position = Game1.tiles[tileX, tileY].position;
				currentTool.inWorld = true;
			}
			item.inWorld = false;
			item.position = Vector2.Zero;
			currentTool = item;
		}

		/// <summary>
		/// Returns false when a colliding tile or item blocks the next step. data holds the tile
		/// column and row of the top-left corner, plus how many tile boundaries the far edge
		/// crosses: with 32-pixel tiles and a 40-pixel player, X = 64 gives column 2 and xDelta 1,
		/// while X = 90 gives column 2 and xDelta 2, so only the second case checks a third column
		/// or row. Collision is tested only when isAtEdge holds; otherwise the step is allowed.
		/// </summary>
		private bool CanGo(byte dir) {
			int x = 0, y = 1, xDelta = 2, yDelta = 3;
			int[] data = new int[4];
			data[x] = (int)Math.Floor(absolutePosition.X / Constants.tileDimension);
			data[y] = (int)Math.Floor(absolutePosition.Y / Constants.tileDimension);

			data[xDelta] = (int)Math.Floor((absolutePosition.X + Constants.playerDimension) / Constants.tileDimension) - data[x];
			data[yDelta] = (int)Math.Floor((absolutePosition.Y + Constants.playerDimension) / Constants.tileDimension) - data[y];

			// Left: column data[x] - 1 is tested in rows y and y + 1, and in row y + 2 when the
			// player overlaps three rows.
			if (dir == 0 && isAtEdge(dir)) { // left
				if (Game1.tiles[data[x] - 1, data[y]].collides || Game1.tiles[data[x] - 1, data[y] + 1].collides) {
					return false;
				}
				if (data[yDelta] == 2) {
					if (Game1.tiles[data[x] - 1, data[y] + data[yDelta]].collides || Constants.itemAt(data[x] - 1, data[y] + 2) != null && Constants.itemAt(data[x] - 1, data[y] + 2).collides) {
						return false;
					}
				}

				if (Constants.itemAt(data[x] - 1, data[y]) != null && Constants.itemAt(data[x] - 1, data[y]).collides || Constants.itemAt(data[x] - 1, data[y] + 1) != null && Constants.itemAt(data[x] - 1, data[y] + 1).collides) {
					return false;
				}
			}
			else if (dir == 1 && isAtEdge(dir)) { // up
				// Up: row data[y] - 1 is tested in columns x and x + 1, plus x + 2 when xDelta is
				// 2.
				if (Game1.tiles[data[x], data[y] - 1].collides || Game1.tiles[data[x] + 1, data[y] - 1].collides) {
					return false;
				}
				if (data[xDelta] == 2) {
					if (Game1.tiles[data[x] + 2, data[y] - 1].collides || Constants.itemAt(data[x] + 2, data[y] - 1) != null && Constants.itemAt(data[x] + 2, data[y] - 1).collides) {
						return false;
					}
				}

				if (Constants.itemAt(data[x], data[y] - 1) != null && Constants.itemAt(data[x], data[y] - 1).collides || Constants.itemAt(data[x] + 1, data[y] - 1) != null && Constants.itemAt(data[x] + 1, data[y] - 1).collides) {
					return false;
				}
			}
			else if (dir == 2 && isAtEdge(dir)) { // right
				// Right: the column two to the right of data[x] is tested, treating the player as
				// filling columns x and x + 1.
				if (Game1.tiles[data[x] + 2, data[y]].collides || Game1.tiles[data[x] + 2, data[y] + 1].collides) {
					return false;
				}
				if (data[yDelta] == 2) {
					if (Game1.tiles[data[x] + 2, data[y] + 2].collides || Constants.itemAt(data[x] + 2, data[y] + 2) != null && Constants.itemAt(data[x] + 2, data[y] + 2).collides) {
						return false;
					}
				}

				if (Constants.itemAt(data[x] + 2, data[y] + 1) != null && Constants.itemAt(data[x] + 2, data[y] + 1).collides || Constants.itemAt(data[x] + 2, data[y]) != null && Constants.itemAt(data[x] + 2, data[y]).collides) {
					return false;
				}
			}
			else if (dir == 3 && isAtEdge(dir)) { // down
                // Down: the row two below data[y] is tested in columns x and x + 1, plus x + 2
                // when xDelta is 2.
                if (Game1.tiles[data[x], data[y] + 2].collides || Game1.tiles[data[x] + 1, data[y] + 2].collides) {
					return false;
				}
				if (data[xDelta] == 2) {
					if (Game1.tiles[data[x] + 2, data[y] + 2].collides || Constants.itemAt(data[x] + 2, data[y] + 2) != null && Constants.itemAt(data[x] + 2, data[y] + 2).collides) {
						return false;
					}
				}

				if (Constants.itemAt(data[x], data[y] + 2) != null && Constants.itemAt(data[x], data[y] + 2).collides || Constants.itemAt(data[x] + 1, data[y] + 2) != null && Constants.itemAt(data[x] + 1, data[y] + 2).collides) {
					return false;
				}
			}
			// Also reached for a direction outside 0 to 3 and whenever isAtEdge is false.
			return true;
		}

		/// <summary>
		/// Passes position / tileDimension to Constants.isRoundNumber. Left and up test the current
		/// left or top edge; right and down test where the right or bottom edge (position +
		/// playerDimension) will be after one more step of playerWalkSpeed.
		/// </summary>
		private bool isAtEdge(byte dir) {
			if (dir == 0) {
				if (Constants.isRoundNumber(absolutePosition.X / Constants.tileDimension)) {
					return true;
				}
			}
			else if (dir == 1) {
				if (Constants.isRoundNumber(absolutePosition.Y / Constants.tileDimension)) {
					return true;
				}
			}
			else if (dir == 2) {
				if (Constants.isRoundNumber((absolutePosition.X + Constants.playerWalkSpeed + Constants.playerDimension) / Constants.tileDimension)) {
					return true;
				}
			}
			else if (dir == 3) {
				if (Constants.isRoundNumber((absolutePosition.Y + Constants.playerWalkSpeed + Constants.playerDimension) / Constants.tileDimension)) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Cycles 0, 0.25, … 7.75 and back to 0, so 32 successful steps make one loop. 0.25 is
		/// exact in binary, which keeps the equality test with 7.75 reliable. The step sound is
		/// started only when it is not already playing.
		/// </summary>
		private void animWalk() {
			if (walkAnimFrame == 7.75) {
				walkAnimFrame = 0;
			}
			else {
				walkAnimFrame += 0.25;
			}
			if (!Sounds.isPlaying("playerStep")) {
				Sounds.Play("playerStep");
			}
		}
	}
}
