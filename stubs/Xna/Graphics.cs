// Stand-in for XNA 4.0: drawing is taken and not shown.
namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Texture2D and SpriteFont hold no data, and every SpriteBatch and Clear call has an empty
    /// body.
    /// </summary>
    public class GraphicsDevice
    {
        public void Clear(Color color)
        {
        }
    }

    public class Texture2D
    {
    }

    public class SpriteFont
    {
    }

    public enum SpriteEffects
    {
        None
    }

    public class SpriteBatch
    {
        public SpriteBatch(GraphicsDevice graphicsDevice)
        {
        }

        public void Begin()
        {
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Color color)
        {
        }

        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color)
        {
        }

        public void End()
        {
        }
    }
}
