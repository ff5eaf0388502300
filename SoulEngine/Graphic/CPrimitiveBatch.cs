using Microsoft.Xna.Framework.Graphics;

namespace SoulEngine.Graphic
{
    /// <summary>
    /// The batch for primitives drawn on the given device; the engine creates and keeps one.
    /// </summary>
    public class CPrimitiveBatch
    {
        protected GraphicsDevice m_GraphicsDevice;

        public CPrimitiveBatch(GraphicsDevice a_GraphicsDevice)
        {
            m_GraphicsDevice = a_GraphicsDevice;
        }
    }
}
