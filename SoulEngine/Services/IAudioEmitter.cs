using Microsoft.Xna.Framework;

namespace SoulEngine.Services
{
    /// <summary>
    /// Where a 3D sound comes from: position, facing, up and velocity.
    /// </summary>
    public interface IAudioEmitter
    {
        Vector3 GetAudioEmitterPosition();
        Vector3 GetAudioEmitterAt();
        Vector3 GetAudioEmitterUp();
        Vector3 GetAudioEmitterVelocity();
    }
}
