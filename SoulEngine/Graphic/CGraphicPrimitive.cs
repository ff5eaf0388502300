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
        /// Within one pass, later values are drawn over earlier ones. CGraphicManager.Render
        /// draws Background up to Normal, then Additive2d in its own batch, then HUDDepth up to
        /// HUDTop.
        /// </summary>
        Background,
        BeforeAdditive,
        Normal,
        HUDDepth = Normal,
        AboveNormal,

        /// <summary>
        /// Draw() turns off depth writes for this priority.
        /// </summary>
        Particle,
        HUDTop,
        Additive2d,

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
