namespace SoulEngine.Core
{
    /// <summary>
    /// An object that holds resources and releases them in Unload.
    /// </summary>
    public interface IUnloadable
    {
        void Unload();
    }
}
