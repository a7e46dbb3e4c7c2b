using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Tile_Engine.Tiles;
using Tile_Engine.Items;

namespace Tile_Engine.Effects {
    class LazorLight : Effect {
        public LazorLight(Vector2 position, int rotation) {
            InitializeVars();
            this.type = 1;
            this.position = position;

            //rotace y tilu je posunute toho by uplatnoval vzdy o 2 tily dopredu
            rotation += 2;
            // The shifted value is wrapped back into 0–3 with a single subtraction. For example, 3
            // + 2 = 5 becomes 1. This holds only for inputs 0–3; a larger input would stay out of
            // range.
            if (rotation > 3) rotation -= 4;
            this.rotation = rotation;
        }
    }
}
