/*
 * Lists effect kinds for CGraphicManager.GetEffect; Number equals the count of entries before it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using SoulEngine.Core;


namespace SoulEngine.Graphic
{
    public enum EEffectType
    {
        Normal,
        Number,
    }
}
