/*
 * Holds an effect's position, rotation, type, subtype and deletion flag, with an overridable
 * Update that does nothing here.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Tile_Engine.Items;

namespace Tile_Engine.Effects {
	public class Effect {
        public Vector2 position;
        public int rotation;
        public int type;
        public int subType;
        public bool toDelete;

		public Effect() {
            InitializeVars();
		}

        public Effect(Vector2 position, int type, int subType, int rotation){
            // Defaults are reset first, so the arguments assigned below win over anything an
            // overriding InitializeVars sets.
            InitializeVars();
            this.position = position;
            this.type = type;
            this.subType = subType;
            this.rotation = rotation;
            toDelete = false;
        }

        public virtual void InitializeVars() {
            position = new Vector2();
            type = 0;
            subType = 0;
            rotation = 0;
            toDelete = false;
        }

        /// <summary>
        /// Returns the same instance so calls can be chained, e.g. new Effect().setSubtype(2).
        /// </summary>
        public Effect setSubtype(int subType) {
            this.subType = subType;
            return this;
        }

        public virtual void Update() {
            
        }
		
	}
}
