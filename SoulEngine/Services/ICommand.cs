using Microsoft.Xna.Framework;

namespace SoulEngine.Services
{
    /// <summary>
    /// A condition on the inputs, updated once a frame after them and then asked whether it holds.
    /// </summary>
    public interface ICommand
    {
        void Update(GameTime a_GameTime);
        bool IsActivated();
    }
}
