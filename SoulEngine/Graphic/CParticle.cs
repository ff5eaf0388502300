/*
 * Simulates one particle as a textured 3D rectangle whose position, facing, size and colour change
 * over a randomised lifetime. Initialize builds the scene node and rectangle once. LaunchParticle
 * rolls the values for this particle from a CParticleEmitterSettings and shows it. Each Update
 * integrates motion, interpolates rotation, size and colour by the fraction of life spent, and
 * writes the result into the node's matrix through UpdateRenderable. When the life runs out,
 * Update hides the particle until it is launched again, so one instance can be reused.
 * ApplyNewAcceleration and TimedParticleKill change a particle in flight.
 */
using System;
using Microsoft.Xna.Framework;
using SoulEngine.Core;
using SoulEngine.Tools;
using Microsoft.Xna.Framework.Graphics;

namespace SoulEngine.Graphic
{
    public class CParticle : IObjectMovable, IUnloadable
    {
        #region IObjectMovable Members

        public CSceneNode GetSceneNode()
        {
            return m_SceneNode;
        }

        public void SetSceneNode(CSceneNode a_SceneNode)
        {
            m_SceneNode = a_SceneNode;
        }

        #endregion

        #region Initialize

        public void Initialize(CSceneTree a_SceneTree, Texture2D a_Texture) 
        {
            // The node is attached to the tree before the rectangle is created. The rectangle is
            // tied to m_SceneNode, the node whose matrix UpdateRenderable sets.
            CSceneNode SelfNode = new CSceneNode();
            SelfNode.AttachObjectMovable(this);
            SelfNode.SetPosition(new Vector3(0,0,0));
            SelfNode.SetScale(1.0f);
            a_SceneTree.AttachChild(SelfNode);

            m_Renderable = CGraphicManager.GetInstance().Create3DRectangle(1.0f, 1.0f, m_SceneNode, a_Texture);
            // The rectangle stays hidden, with particle priority, until LaunchParticle makes it
            // visible.
            m_Renderable.SetVisibility(false);
            m_Renderable.SetPriority(EGraphicPriority.Particle);

        }

        public CRenderable3D GetRenderable()
        {
            return m_Renderable;
        }

        #endregion

        #region Unload

        public void Unload()
        {
            m_Renderable.Unload();
        }

        #endregion

        #region accessors

        public Vector3 GetPosition()
        {
            return m_v3Position;
        }

        public Vector3 GetAt()
        {
            return m_v3At;
        }

        public Vector3 GetUp() 
        {
            // Returns Z × At, which is the negation of the right axis that UpdateRenderable builds
            // from At × Z.
            return Vector3.Cross(Vector3.UnitZ, m_v3At);
        }

        public void SetPosition(Vector3 v3Pos) 
        {
            m_v3Position = v3Pos;
        }
        
        public void SetAt(Vector3 v3At) 
        {
            m_v3At = v3At;
        }

        public float GetTotalTime() 
        {
            return m_fMaxLife;
        }

        public float GetCurrentTime()
        {
            return m_fTimer;
        }

        public void SetDir(Vector3 a_v3Dir) 
        {
            // Replaces the direction of the velocity but keeps its magnitude, and a zero direction
            // falls back to +Y. For a speed of (3,4,0), whose length is 5, and a direction of
            // (0,0,2), the new speed is (0,0,5).
            Vector3 v3Dir = a_v3Dir;
            if (v3Dir != Vector3.Zero)
                v3Dir.Normalize();
            else
                v3Dir = Vector3.UnitY;
            v3Dir *= m_v3Speed.Length();
            m_v3Speed = v3Dir;
        }
        
        #endregion

        #region Update

        public void Update(float a_fdt)
        {
            if (m_bLaunched)
            {
                // This is checked before anything moves, so a particle whose rolled life is zero
                // or negative is hidden on its first Update.
                if (m_fTimer >= m_fMaxLife)
                {
                    m_bLaunched = false;
                    m_Renderable.SetVisibility(false);
                    return;
                }
                // Fraction of life spent, from 0 up to just below 1. It weights every
                // interpolation below.
                float percent = m_fTimer / m_fMaxLife;

                // Viscosity removes a share of the speed proportional to dt before acceleration is
                // added. With viscosity 2 and dt 0.1, the speed keeps 80%. The position then moves
                // with the updated speed.
                m_v3Speed -= m_v3Speed * m_fViscosity * a_fdt;
                m_v3Speed += m_v3Acc * a_fdt;
                
                m_v3Position += m_v3Speed * a_fdt;
                if (m_bMoveOriented)
                {
                    // A zero velocity cannot be normalised, so it is skipped and At keeps its last
                    // value. Otherwise At points against the motion.
                    if (m_v3Speed != Vector3.Zero)
                    {
                        m_v3At = -m_v3Speed;
                        m_v3At.Normalize();
                    }
                }
                else
                {
                    float newAngle;
                    if (m_bRotationInterpolate)
                    {
                        // In this mode the interpolated rotation values are used directly as an
                        // angle in radians, not as a rate.
                        newAngle = percent * m_fFinalRotationSpeed + (1.0f - percent) * m_fInitialRotationSpeed;
                    }
                    else
                    {
                        // Otherwise the values are an angular speed: the interpolated rate times
                        // dt is added to At's current angle in the XY plane.
                        float speed = percent * m_fFinalRotationSpeed + (1.0f - percent) * m_fInitialRotationSpeed;
                        newAngle = CMathTools.GetXYAngle(m_v3At) + speed * a_fdt;
                    }
                    // At is rebuilt as a unit vector in the XY plane, which drops any Z component
                    // taken from the launch matrix.
                    m_v3At.X = (float)Math.Cos(newAngle);
                    m_v3At.Y = (float)Math.Sin(newAngle);
                    m_v3At.Z = 0;
                }

                m_v3Size.X = percent * m_v2FinalSize.X + (1.0f - percent) * m_v2InitialSize.X;
                m_v3Size.Y = percent * m_v2FinalSize.Y + (1.0f - percent) * m_v2InitialSize.Y;
                m_v3Size.Z = 1;

                Color c = new Color();
                if (!m_bMidColor)
                {
                    c.R = (byte)(m_cFinalColor.R * percent + m_cInitialColor.R * (1.0f - percent));
                    c.G = (byte)(m_cFinalColor.G * percent + m_cInitialColor.G * (1.0f - percent));
                    c.B = (byte)(m_cFinalColor.B * percent + m_cInitialColor.B * (1.0f - percent));
                    c.A = (byte)(m_cFinalColor.A * percent + m_cInitialColor.A * (1.0f - percent));
                }
                else
                {
                    // With a mid colour, life is split at m_fMidColorTime: before it the colour
                    // runs from initial to mid, after it from mid to final. With 0.5 and percent
                    // 0.75, per is 0.5, halfway from mid to final. A value of 0 skips the first
                    // leg. With 1, the second leg is never reached because percent stays below 1.
                    if (percent < m_fMidColorTime)
                    {
                        float per = percent / m_fMidColorTime;
                        c.R = (byte)(m_cMidColor.R * per + m_cInitialColor.R * (1.0f - per));
                        c.G = (byte)(m_cMidColor.G * per + m_cInitialColor.G * (1.0f - per));
                        c.B = (byte)(m_cMidColor.B * per + m_cInitialColor.B * (1.0f - per));
                        c.A = (byte)(m_cMidColor.A * per + m_cInitialColor.A * (1.0f - per));
                    }
                    else
                    {
                        float per = (percent - m_fMidColorTime) / (1 - m_fMidColorTime);
                        c.R = (byte)(m_cFinalColor.R * per + m_cMidColor.R * (1.0f - per));
                        c.G = (byte)(m_cFinalColor.G * per + m_cMidColor.G * (1.0f - per));
                        c.B = (byte)(m_cFinalColor.B * per + m_cMidColor.B * (1.0f - per));
                        c.A = (byte)(m_cFinalColor.A * per + m_cMidColor.A * (1.0f - per));
                    }
                }
                m_Renderable.SetColor(c);

                // The timer advances after the frame is built, so the first Update after a launch
                // renders at percent 0.
                UpdateRenderable();
                m_fTimer += a_fdt;
            }
        }

        #endregion

        #region UpdateRenderable

        protected void UpdateRenderable()
        {
            Matrix m = Matrix.Identity;

            // Right is perpendicular to both At and Z, so the rectangle lies in the plane of At
            // and Right. If At lies along Z, the cross product is zero and the rectangle has no
            // width.
            Vector3 v3Right = Vector3.Cross(m_v3At, Vector3.UnitZ);

            m.Up = m_v3At;
            m.Right = v3Right;

            // The basis rows are scaled directly, so the rectangle is sized along its own axes
            // within this one matrix.
            m.Right *= m_v3Size.X;
            m.Up *= m_v3Size.Y;
            m.Forward *= m_v3Size.Z;

            m.Translation = m_v3Position;
            m_SceneNode.SetMatrix(m);
        }

        #endregion


        #region Launch particule

        /// <summary>
        /// Restarts this particle from the settings and the emitter transform a_Matrix. The
        /// position comes from its translation, the facing from its Up row, and the rolled
        /// direction is read in its local axes.
        /// </summary>
        public void LaunchParticle(CParticleEmitterSettings a_Settings, Matrix a_Matrix)
        {
            m_bLaunched = true;
            m_fTimer = 0.0f;
            m_bMoveOriented = a_Settings.bMoveOriented;
            m_Renderable.SetVisibility(true);
            m_Renderable.SetBlendingType(a_Settings.eBlendingType);

            m_v3Position = a_Matrix.Translation;
            m_v3At = a_Matrix.Up;
            
            Vector3 v3Dir = a_Settings.v3InitialDir;
            v3Dir.X += a_Settings.v3InitialDirBias.X * CRandom.GetRandomAround0();
            v3Dir.Y += a_Settings.v3InitialDirBias.Y * CRandom.GetRandomAround0();
            v3Dir.Z += a_Settings.v3InitialDirBias.Z * CRandom.GetRandomAround0();
            // The random bias can cancel the direction to zero, which cannot be normalised, so +Y
            // is used instead. The length is then set to the rolled speed.
            if (v3Dir != Vector3.Zero)
                v3Dir.Normalize();
            else
                v3Dir = Vector3.UnitY;
            v3Dir *= a_Settings.fInitialSpeed + (a_Settings.fInitialSpeedBias * CRandom.GetRandomAround0());

            // Local X, Y and Z of the direction map to the emitter's Right, Up and Forward, so the
            // initial velocity follows the emitter's orientation. The acceleration below is not
            // transformed and stays in world axes.
            m_v3Speed = a_Matrix.Forward * v3Dir.Z + a_Matrix.Right * v3Dir.X + a_Matrix.Up * v3Dir.Y;

            m_v3Acc = a_Settings.v3InitialAcc;
            m_v3Acc.X += a_Settings.v3InitialAccBias.X * CRandom.GetRandomAround0();
            m_v3Acc.Y += a_Settings.v3InitialAccBias.Y * CRandom.GetRandomAround0();
            m_v3Acc.Z += a_Settings.v3InitialAccBias.Z * CRandom.GetRandomAround0();

            m_v2InitialSize = a_Settings.v2InitialSize;
            m_v2InitialSize.X += a_Settings.v2InitialSizeBias.X * CRandom.GetRandomAround0();
            // For square particles the Y size copies the rolled X size, and the Y bias is not
            // rolled.
            if (a_Settings.bSquare)
            {
                m_v2InitialSize.Y = m_v2InitialSize.X;
            }
            else
            {
                m_v2InitialSize.Y += a_Settings.v2InitialSizeBias.Y * CRandom.GetRandomAround0();
            }

            // With constant size, the final size equals the rolled initial size, so v2FinalSize
            // and its bias are not read.
            if (a_Settings.bConstantSize)
            {
                m_v2FinalSize = m_v2InitialSize;
            }
            else
            {
                m_v2FinalSize = a_Settings.v2FinalSize;
                m_v2FinalSize.X += a_Settings.v2FinalSizeBias.X * CRandom.GetRandomAround0();
                if (a_Settings.bSquare)
                {
                    m_v2FinalSize.Y = m_v2FinalSize.X;
                }
                else
                {
                    m_v2FinalSize.Y += a_Settings.v2FinalSizeBias.Y * CRandom.GetRandomAround0();
                }
            }
            m_fMaxLife = a_Settings.fMaxLife + a_Settings.fMaxLifeBias * CRandom.GetRandomAround0();

            m_fViscosity = a_Settings.fViscosity;

            m_cInitialColor = a_Settings.cInitialColor;
            m_cFinalColor = a_Settings.cFinalColor;

            m_fInitialRotationSpeed = a_Settings.fInitialRotationSpeed +
                a_Settings.fInitialRotationSpeedBias * CRandom.GetRandomAround0();
            m_fFinalRotationSpeed = a_Settings.fFinalRotationSpeed +
                a_Settings.fFinalRotationSpeedBias * CRandom.GetRandomAround0();
            m_bRotationInterpolate = a_Settings.bRotationInterpolate;

            // m_v3Size is filled before UpdateRenderable so that the first matrix uses the new
            // initial size, not the last size of the previous life.
            m_v3Size.X = m_v2InitialSize.X;
            m_v3Size.Y = m_v2InitialSize.Y;
            m_v3Size.Z = 1;

            m_Renderable.SetColor(m_cInitialColor);

            UpdateRenderable();

            // Only Update reads the mid-colour values, so assigning them after UpdateRenderable is
            // enough.
            m_bMidColor = a_Settings.bUseMidColor;
            m_cMidColor = a_Settings.cMidColor;
            m_fMidColorTime = a_Settings.fMidColorTime;
        }

        #endregion

        public bool IsLaunched() 
        {
            return m_bLaunched;
        }

        #region ApplyNewAcceleration

        /// <summary>
        /// Re-rolls the acceleration from the settings for a particle in flight. Velocity and all
        /// other values stay unchanged, and particles that are not launched are left alone.
        /// </summary>
        public void ApplyNewAcceleration(CParticleEmitterSettings a_Settings)
        {
            if (m_bLaunched)
            {
                m_v3Acc = a_Settings.v3InitialAcc;
                m_v3Acc.X += a_Settings.v3InitialAccBias.X * CRandom.GetRandomAround0();
                m_v3Acc.Y += a_Settings.v3InitialAccBias.Y * CRandom.GetRandomAround0();
                m_v3Acc.Z += a_Settings.v3InitialAccBias.Z * CRandom.GetRandomAround0();
            }
        }

        public void TimedParticleKill(float a_fTime)
        {
            if (m_bLaunched)
            {
                // A time of zero hides the particle at once.
                if (a_fTime == 0.0f)
                {
                    m_bLaunched = false;
                    m_Renderable.SetVisibility(false);
                }
                else if (m_fTimer < (m_fMaxLife - a_fTime))
                {
                    // Otherwise, if more than a_fTime of life remains, the life restarts so that
                    // it ends in a_fTime. The current size and colour become the new initial
                    // values, so blending continues from where it is toward the final values. For
                    // a life of 4, a timer of 1 and a_fTime of 1, percent is 0.25, the size is
                    // frozen 25% of the way to final, and the new life is 1. The colour snapshot
                    // uses the direct initial-to-final blend, without the mid colour.
                    float percent = m_fTimer / m_fMaxLife;
                    
                    Vector2 v2Size = Vector2.Zero;
                    v2Size.X = percent * m_v2FinalSize.X + (1.0f - percent) * m_v2InitialSize.X;
                    v2Size.Y = percent * m_v2FinalSize.Y + (1.0f - percent) * m_v2InitialSize.Y;
                    m_v2InitialSize = v2Size;
                    
                    Color c = new Color();
                    c.R = (byte)(m_cFinalColor.R * percent + m_cInitialColor.R * (1.0f - percent));
                    c.G = (byte)(m_cFinalColor.G * percent + m_cInitialColor.G * (1.0f - percent));
                    c.B = (byte)(m_cFinalColor.B * percent + m_cInitialColor.B * (1.0f - percent));
                    c.A = (byte)(m_cFinalColor.A * percent + m_cInitialColor.A * (1.0f - percent));
                    m_cInitialColor = c;

                    m_fTimer = 0.0f;
                    m_fMaxLife = a_fTime;
                }
            }
        }

        #endregion        

        public void SetTextureLeftToRight()
        {
            m_Renderable.SetTextureLeftToRight();
        }

        public void SetTextureRightToLeft()
        {
            m_Renderable.SetTextureRightToLeft();
        }
        
        protected Vector3 m_v3Position = Vector3.Zero;
        /// <summary>
        /// Facing of the particle, which UpdateRenderable uses as the rectangle's Up axis.
        /// </summary>
        protected Vector3 m_v3At = Vector3.UnitZ;
        protected Vector3 m_v3Size = Vector3.One;
        protected Vector3 m_v3Speed = Vector3.Zero;
        protected Vector3 m_v3Acc = Vector3.Zero;
        protected CSceneNode m_SceneNode;
        protected CRenderable3D m_Renderable;
        protected bool m_bMoveOriented;
        protected Vector2 m_v2InitialSize = Vector2.One;
        protected Vector2 m_v2FinalSize = Vector2.One;
        /// <summary>
        /// Age of the current life, reset by LaunchParticle and TimedParticleKill.
        /// </summary>
        protected float m_fTimer;
        protected float m_fMaxLife;
        protected float m_fViscosity;
        protected Color m_cInitialColor = Color.White;
        protected Color m_cFinalColor = Color.White;
        protected float m_fInitialRotationSpeed;
        protected float m_fFinalRotationSpeed;
        protected bool m_bRotationInterpolate;
        protected bool m_bLaunched;

        protected bool m_bMidColor;
        protected Color m_cMidColor;
        /// <summary>
        /// Fraction of life, from 0 to 1, at which the colour reaches m_cMidColor.
        /// </summary>
        protected float m_fMidColorTime;
    }
}
