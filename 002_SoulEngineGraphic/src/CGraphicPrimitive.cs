using System;

using SoulEngine.Core;

namespace SoulEngine.Graphic
{
    ///
    /// Enum EGraphicPriority
    ///
    /// Defini les differents priorites pour l'affichage des graphiques.
    /// Les graphiques les plus prioritaires passent par dessus les autres, 
    /// et ce, meme si l'ordre de rendu a ete influence
    /// 
    public enum EGraphicPriority
    {
        /// <summary>
        /// Order is significant: later values are drawn over earlier ones.
        /// </summary>
        BeforeAdditive,
        Additive2d,
        Normal,

        /// <summary>
        /// Draw() turns off depth writes for this priority.
        /// </summary>
        Particle,

        /// <summary>
        /// Count of priorities, not a real priority.
        /// </summary>
        Number
    }


    ///
    /// Enum EBlendingType
    ///
    /// Defini les differents types de rendu pour un graphique
    /// Cela permet de faire des effets, par exemple, ce qui est
    /// le cas pour les particules.
    ///
    public enum EBlendingType
    {
        Alpha,
        Additive
    }

}
