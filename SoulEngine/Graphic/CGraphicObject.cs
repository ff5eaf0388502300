/*
 * Declares EMoveType's four modes and ITexturedObject, the contract for setting a texture and its
 * U/V rectangle, which CRenderable3D implements.
 */
using System;

using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace SoulEngine.Graphic
{
    public enum EMoveType
    {
        Single,
        Back_Forth,
        Loop,
        Loop_Back_Forth
    }


}

namespace SoulEngine.Graphic
{
    public interface ITexturedObject
    {
        void SetTexture(Texture2D a_Texture);
        Texture2D GetTexture();

        void SetTextureUV(float a_fUMin, float a_fUMax, float a_fVMin, float a_fVMax);
    }
}
