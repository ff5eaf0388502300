/*
 * Declares CUICtrl as a CUIObject subclass that adds no members and whose constructor does
 * nothing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Graphics.PackedVector;
using SoulEngine.Tools;

namespace SoulEngine.Game
{
    public class CUICtrl : CUIObject
    {
        public CUICtrl()
        {
        }
    }
}
