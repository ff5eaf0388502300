/*
 * Holds public, mutable settings for a 2D particle emitter, with no behaviour of its own: emission
 * counts, lifetimes and gaps, direction, speed, acceleration, size, viscosity, colours, rotation
 * speeds, emission box, blending and animation speed. Many values have a matching Bias field
 * beside them.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SoulEngine.Tools;

namespace SoulEngine.Graphic
{
    /// <summary>
    /// Settings of a 2D particle emitter, the twin of CParticleEmitterSettings in screen units.
    /// </summary>
    public class CParticleEmitter2DSettings
    {
        #region emmission
        /// <summary>
        /// iNbParticle defaults to 1, fMaxLife to 2 and fEmittionGape to 0.05, and every Bias field
        /// starts at zero.
        /// </summary>
        public int iNbParticle = 1;
        public int iNbParticleBias;
        public float fMaxLife = 2;
        public float fMaxLifeBias;
        public float fEmittionGape = 0.05f;
        public float fEmittionGapeBias;
        /// <summary>
        /// The default direction UnitY and the default acceleration -UnitY are opposite vectors.
        /// </summary>
        public Vector2 v2InitialDir = Vector2.UnitY;
        public Vector2 v2InitialDirBias = Vector2.Zero;
        public float fInitialSpeed = 1.0f;
        public float fInitialSpeedBias;
        public Vector2 v2InitialAcc = -Vector2.UnitY;
        public Vector2 v2InitialAccBias = Vector2.Zero;
        public bool bSquare;

        /// <summary>
        /// The initial and final sizes both default to Vector2.One.
        /// </summary>
        public Vector2 v2InitialSize = Vector2.One;
        public Vector2 v2InitialSizeBias = Vector2.Zero;
        public bool bConstantSize;
        public Vector2 v2FinalSize = Vector2.One;
        public Vector2 v2FinalSizeBias = Vector2.Zero;
        public float fViscosity = 0;

        /// <summary>
        /// The initial, final and mid colours all default to white.
        /// </summary>
        public Color cInitialColor = Color.White;
        public Color cFinalColor = Color.White;

        public float fInitialRotationSpeed = 0;
        public float fInitialRotationSpeedBias = 0;
        public float fFinalRotationSpeed = 0;
        public float fFinalRotationSpeedBias = 0;
        public bool bRotationInterpolate;
        public Vector2 v2EmissionBox = Vector2.Zero;
        #endregion

        public bool bUseRealTime = true;
        public EBlendingType eBlendingType;
        public bool bEmittionBoxOriented = false;

        public bool bMoveOriented;

        public bool bUseMidColor;
        public Color cMidColor = Color.White;
        public float fMidColorTime = 0.5f;

        public float fAnimationSpeedCoef = 1.0f;
    }
}
