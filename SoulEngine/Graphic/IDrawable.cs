namespace SoulEngine.Graphic
{
    ///
    /// Interface IDrawable
    ///
    /// Decrit l'interface de base d'un objet affichable.
    /// Sert au graph du niveau d'affichage
    /// 
    public interface IDrawable
    {
        void Draw();
        /// <summary>
        /// Priority decides draw layering and, for Particle, depth writing.
        /// </summary>
        EGraphicPriority GetPriority();
        void SetPriority(EGraphicPriority a_ePriority);
    }
}
