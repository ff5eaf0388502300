using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using SoulEngine.Graphic;
using SoulEngine.Services;

namespace MyBand
{
    /**
     * @brief Contains definition of animated sprite.
     *
     *
     * @ingroup MyBand
    */
    public class CAnimationParam
    {
        /// <summary>
        /// The texture is identified by its asset name; this class does not load it.
        /// </summary>
        public string   m_TextureName; ///< Name of the texture to display in the animation.
        public int      m_iNbFrame; ///< Number of frame in the animation.
        public float    m_fAnimDur; ///< Duration of the animation.
        public int      m_iTextureSize; ///< Size of the texture.

        /**
         * @brief Constructor for the CAnimationParam class.
         *
         *
         * @param a_Texture: Texture to display in the animation.
         * @param a_iNbFrame: Number of frame in the animation.
         * @param a_fAnimDur: Duration of the animation.
         * @param a_iTextureSize: Size of the texture.
         * @returns instance of CAnimationParam.
        */
        public CAnimationParam(string a_Texture,  int a_iNbFrame, float a_fAnimDur, int a_iTextureSize)
        {
            m_TextureName = a_Texture;
            m_iNbFrame = a_iNbFrame;
            m_fAnimDur = a_fAnimDur;
            m_iTextureSize = a_iTextureSize;
        }
    };
}
