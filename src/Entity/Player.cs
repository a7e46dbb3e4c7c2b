using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Tile_Engine.Items;
using Tile_Engine.Utils;

namespace Tile_Engine.Entity {
	public class Player {
		public Vector2 position, cameraPosition, absolutePosition;
		public byte direction;
		public float rotation;

		public Item currentTool;

		public double walkAnimFrame;

        bool walking;

		public Player() {
			position = new Vector2(40, 40);
			absolutePosition = new Vector2(40, 40);
			cameraPosition = Vector2.Zero;
			direction = 0;
			rotation = 0;

			walkAnimFrame = 0;

			currentTool = new Item();
		}

		public void Update() {

			if(cameraPosition + position != absolutePosition) {
				cameraPosition = absolutePosition - new Vector2(Constants.windowWidth / 2, Constants.windowHeight / 2);

				checkCameraPos();

				position = absolutePosition - cameraPosition;
			}

			checkCameraPos();

			if (!walking) {
				walkAnimFrame = 0;
				if (Sounds.isPlaying("playerStep")) {
					Sounds.Stop("playerStep");
				}
			}
            walking = false;
        }

		private void checkCameraPos(){
			if (cameraPosition.X < 0) {
				cameraPosition.X = 0;
			}
			else if (cameraPosition.X > Constants.mapWidth * 24 - Constants.windowWidth) {
				cameraPosition.X = Constants.mapWidth * 24 - Constants.windowWidth;
			}

			if (cameraPosition.Y < 0) {
				cameraPosition.Y = 0;
			}
			else if (cameraPosition.Y > Constants.mapHeight * 24 - Constants.windowHeight) {
				cameraPosition.Y = Constants.mapHeight * 24 - Constants.windowHeight;
			}

			if (Constants.mapWidth * 24 < Constants.windowWidth) {
				cameraPosition.X = 0;
			}
			if (Constants.mapHeight * 24 < Constants.windowHeight) {
				cameraPosition.Y = 0;
			}
		}

		public void Move(byte direction) {

			if(direction == 0 && CanGo(direction)) {

                walking = true;
                animWalk();
                rotation = 270f;
				//moving Canvas
				absolutePosition.X -= 4f;

				if (cameraPosition.X == 0) { //between
					position.X -= 4f;
				}
				//last tile
				else if (cameraPosition.X == Constants.mapWidth * 24 - Constants.windowWidth && position.X > Constants.windowWidth /2) {
					position.X -= 4f;
				}
				else {
					cameraPosition.X -= 4f;
				}
            }
            else if (direction == 1 && CanGo(direction)){
                walking = true;
                animWalk();
                rotation = 0f;
                //moving Canvas
                absolutePosition.Y -= 4f;

                if (cameraPosition.Y == 0) { //between
					position.Y -= 4f;
				}
				else if (cameraPosition.Y == Constants.mapHeight * 24 - Constants.windowHeight && position.Y > Constants.windowHeight / 2) {
					position.Y -= 4f;
				}
				else {
					cameraPosition.Y -= 4f;
				}
            }
            else if (direction == 2 && CanGo(direction)) {
                walking = true;
                animWalk();
                rotation = 90f;
				//moving Canvas
				absolutePosition.X += 4f;

				if(cameraPosition.X == 0 && position.X < Constants.windowWidth / 2) {
					position.X += 4f;
				}
				else  if(cameraPosition.X == Constants.mapWidth * 24 - Constants.windowWidth) { //last tile
					position.X += 4f;
				}
				else {
					cameraPosition.X += 4f;
				}
            }
            else if (direction == 3 && CanGo(direction)) {
                walking = true;
                animWalk();
                rotation = 180f;
				absolutePosition.Y += 4f;

				if(cameraPosition.Y == 0 && position.Y < Constants.windowHeight / 2) {
					position.Y += 4f;
				}
				else  if(cameraPosition.Y == Constants.mapHeight * 24 - Constants.windowHeight) { //last tile
					position.Y += 4f;
				}
				else {
					cameraPosition.Y += 4f;
				}
			}
		}

		public void teleportTo(Vector2 pos) {
			absolutePosition = pos;
		}

		public void PickUp(Item item) {
			if (item.type == 0) { // object of type 0 cannot be picked up once placed
				if (Constants.canPlaceItemAt((int)(item.position.X / 24f), (int)(item.position.Y / 24f))) {
					TakeItem(item);
				}
			}
			else {
				TakeItem(item);
			}
		}

		private void TakeItem(Item item) {
			if (currentTool.type != 0) {
				currentTool.toDraw = true;
				int tileX = (int)item.position.X / 24;
				int tileY = (int)item.position.Y / 24;
				currentTool.position = Game1.tiles[tileX, tileY].position;
				currentTool.inWorld = true;
			}
			item.inWorld = false;
			item.position = Vector2.Zero;
			currentTool = item;
		}

		private bool CanGo(byte dir) {
			int x = 0, y = 1, xDelta = 2, yDelta = 3;
			int[] data = new int[4];
			data[x] = (int)Math.Floor(absolutePosition.X / 24f);
			data[y] = (int)Math.Floor(absolutePosition.Y / 24f);

			data[xDelta] = (int)Math.Floor((absolutePosition.X + 36f) / 24f) - data[x];
			data[yDelta] = (int)Math.Floor((absolutePosition.Y + 36f) / 24f) - data[y];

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
			return true;
		}

		private bool isAtEdge(byte dir) {
			if (dir == 0) {
				if (Constants.isRoundNumber(absolutePosition.X / 24f)) {
					return true;
				}
			}
			else if (dir == 1) {
				if (Constants.isRoundNumber(absolutePosition.Y / 24f)) {
					return true;
				}
			}
			else if (dir == 2) {
				if (Constants.isRoundNumber((absolutePosition.X + 4 + 36) / 24f)) {
					return true;
				}
			}
			else if (dir == 3) {
				if (Constants.isRoundNumber((absolutePosition.Y + 4 + 36) / 24f)) {
					return true;
				}
			}
			return false;
		}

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
