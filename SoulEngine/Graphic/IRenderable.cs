using SoulEngine.Core;

namespace SoulEngine.Graphic
{
    /// <summary>
    /// Load() must run before Draw(); IsVisible gates drawing.
    /// </summary>
    public interface IRenderable : IDrawable, IUnloadable
    {
        //
        // Call in Load()
        //
        void Load();
       
        //
        // Defini si le rendu doit se faire ou pas
        //
        bool IsVisible();
        void SetVisibility(bool a_bIsVisible);
    }
}
