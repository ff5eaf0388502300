/*
 * Animates one 2D sprite particle over a limited life. Initialize creates the hidden quad the
 * particle draws with, and LaunchParticle draws randomized starting values from emitter settings
 * and shows it. Each Update then integrates speed and position, turns the sprite, blends size and
 * colour by the fraction of life used and pushes the result to the quad, until the life runs out
 * and the quad is hidden again. ApplyNewAcceleration and TimedParticleKill adjust a running
 * particle, and IsLaunched reports whether it is still running.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using SoulEngine.Tools;
using SoulEngine.Core;

namespace SoulEngine.Graphic
{
    public class CParticle2D : IUnloadable
    {        
	    protected Vector2 m_v2Position = Vector2.Zero;
        /// <summary>
        /// Unit direction the sprite faces; its angle sets the quad's rotation.
        /// </summary>
        protected Vector2 m_v2At = Vector2.Zero;
        protected Vector2 m_v2Size = Vector2.One;
        protected Vector2 m_v2Speed = Vector2.Zero;
        protected Vector2 m_v2Acc = Vector2.Zero;
        protected Vector2 m_v2InitialSize = Vector2.One;
        protected Vector2 m_v2FinalSize = Vector2.One;
        protected Color m_cInitialColor = Color.White;
        protected Color m_cFinalColor = Color.White;
        protected CSceneNode m_SceneNode;
        protected CRenderable2DQuad m_Renderable = null;
        protected bool m_bMoveOriented;
        /// <summary>
        /// Age since launch in the units of Update's step; m_fTimer / m_fMaxLife is the 0..1
        /// fraction every blend uses.
        /// </summary>
        protected float m_fTimer;
        protected float m_fMaxLife;
        /// <summary>
        /// Share of the speed lost per unit of time, applied as a linear damping step in each
        /// update.
        /// </summary>
        protected float m_fViscosity;
        /// <summary>
        /// Read as angles or as turning rates, depending on m_bRotationInterpolate.
        /// </summary>
        protected float m_fInitialRotationSpeed;
        protected float m_fFinalRotationSpeed;
        protected bool m_bRotationInterpolate;
        protected bool m_bLaunched;
        
        protected bool m_bMidColor;
        protected Color m_cMidColor;
        /// <summary>
        /// Fraction of life at which the colour reaches the mid colour.
        /// </summary>
        protected float m_fMidColorTime;
        //Fonctions générales

        public void Initialize(Texture2D a_Texture)
        {
            // Must run before any other call, since every other member uses this quad; it starts
            // as a unit quad at the origin and stays hidden until launched.
            m_Renderable = CGraphicManager.GetInstance().Create2DQuad(new Vector2(0,0), new Vector2(1,1), a_Texture);
            m_Renderable.SetVisibility(false);
            m_Renderable.SetPriority(EGraphicPriority.Particle);
        }

        public CRenderable2DQuad GetRenderable()
        {
            return m_Renderable;
        }
        public void Unload()
        {
            m_Renderable.Unload();
        }


        public Vector2 GetPosition()
        {
            return m_v2Position;
        }

        public void SetPosition(Vector2 v2Pos)
        {
            m_v2Position = v2Pos;
        }

        public float GetTotalTime()
        {
            return m_fMaxLife;
        }
        public float GetCurrentTime()
        {
            return m_fTimer;
        }

        public void SetDir(Vector2 a_v2Dir)
        {
            // Keeps the current speed magnitude and changes only the direction: speed (3, 4) with
            // direction (1, 0) becomes (5, 0); a zero direction falls back to +Y.
            Vector2 v2Dir = a_v2Dir;
            if (v2Dir != Vector2.Zero)
            {
                v2Dir.Normalize();
            }
            else
            {
                v2Dir = Vector2.UnitY;
            }
            v2Dir *= m_v2Speed.Length();
            m_v2Speed = v2Dir;
        }

        public void Update(float a_fdt)
        {
            if (m_bLaunched)
            {
                // The life check comes before the step, so the last frame drawn has a fraction
                // just under 1 and the particle hides on the update after its time is used up.
                if (m_fTimer >= m_fMaxLife)
                {
                    m_bLaunched = false;
                    m_Renderable.SetVisibility(false);
                    return;
                }
                    float l_fScale = m_fTimer / m_fMaxLife;
                    // Damping step: with viscosity 2 and a step of 0.1 the speed keeps 80% before
                    // acceleration is added.
                    m_v2Speed -= m_v2Speed * m_fViscosity *a_fdt;
                    m_v2Speed += m_v2Acc * a_fdt;
                    m_v2Position += m_v2Speed * a_fdt;
                    float l_fTheta;
                    if (m_bMoveOriented)
                    {
                        // Faces opposite the motion; at a standstill the last facing is kept,
                        // since a zero vector cannot be normalized.
                        if (m_v2Speed != Vector2.Zero)
                        {
                            m_v2At = -m_v2Speed;
                            m_v2At.Normalize();
                        }
                    }
                    else
                    {
                        if (m_bRotationInterpolate)
                        {
                            // Here the two values are angles: the facing blends from the initial
                            // angle to the final one over the life.
                            l_fTheta = l_fScale * m_fFinalRotationSpeed + (1-l_fScale) * m_fInitialRotationSpeed;
                        }
                        else
                        {
                            // Here they are turning rates: the blended rate times the step is
                            // added to the current facing angle.
                            float fSpeed = l_fScale * m_fFinalRotationSpeed + (1 - l_fScale) * m_fInitialRotationSpeed;
                            l_fTheta =CMathTools.GetXYAngle(m_v2At) + fSpeed*a_fdt;
                        }
                        m_v2At.X = (float)Math.Cos(l_fTheta);
                        m_v2At.Y = (float)Math.Sin(l_fTheta);

                    }
                    m_v2Size.X = l_fScale * m_v2FinalSize.X + (1 - l_fScale) * m_v2InitialSize.X;
                    m_v2Size.Y = l_fScale * m_v2FinalSize.Y + (1 - l_fScale) * m_v2InitialSize.Y;
                    Color c = Color.White;
                if (!m_bMidColor)
                {
                    // Each channel is blended as a float, then truncated to a byte.
                    c.R = (byte)(m_cFinalColor.R * l_fScale + m_cInitialColor.R * (1 - l_fScale));
                    c.G = (byte)(m_cFinalColor.G * l_fScale + m_cInitialColor.G * (1 - l_fScale));
                    c.B = (byte)(m_cFinalColor.B * l_fScale + m_cInitialColor.B * (1 - l_fScale));
                    c.A = (byte)(m_cFinalColor.A * l_fScale + m_cInitialColor.A * (1 - l_fScale));
                }
                else //(Fondu Enchainé)
                {
                    if (l_fScale < m_fMidColorTime)
                    {
                        // Two blends are chained at the mid time: with a mid time of 0.25, a
                        // fraction of 0.1 is 40% of the way from the initial to the mid colour,
                        // and 0.5 is a third of the way from mid to final.
                        float l_fScaleMidColor = l_fScale / m_fMidColorTime;
                        c.R = (byte)(m_cMidColor.R * l_fScaleMidColor + m_cInitialColor.R * (1 - l_fScaleMidColor));
                        c.G = (byte)(m_cMidColor.G * l_fScaleMidColor + m_cInitialColor.G * (1 - l_fScaleMidColor));
                        c.B = (byte)(m_cMidColor.B * l_fScaleMidColor + m_cInitialColor.B * (1 - l_fScaleMidColor));
                        c.A = (byte)(m_cMidColor.A * l_fScaleMidColor + m_cInitialColor.A * (1 - l_fScaleMidColor));
                    }
                    else
                    {
                        float l_fScaleMidColor = (l_fScale - m_fMidColorTime) / (1 - m_fMidColorTime);
                        c.R = (byte)(m_cFinalColor.R * l_fScaleMidColor + m_cMidColor.R * (1 - l_fScaleMidColor));
                        c.G = (byte)(m_cFinalColor.G * l_fScaleMidColor + m_cMidColor.G * (1 - l_fScaleMidColor));
                        c.B = (byte)(m_cFinalColor.B * l_fScaleMidColor + m_cMidColor.B * (1 - l_fScaleMidColor));
                        c.A = (byte)(m_cFinalColor.A * l_fScaleMidColor + m_cMidColor.A * (1 - l_fScaleMidColor));
                    }
                }
                m_Renderable.SetColor(c);
                    UpdateRenderable();
                    // Aging comes after drawing, so the first update draws with fraction 0.
                    m_fTimer += a_fdt;
            }
        }
        protected void UpdateRenderable()
        {
            // Pushes size, position and facing to the quad, both at launch and on each update.
            m_Renderable.SetSize(m_v2Size);
            m_Renderable.SetPosition(m_v2Position);
            // The quad's angle turns clockwise on screen, where y points down.
            m_Renderable.SetAngle(-CMathTools.GetXYAngle(m_v2At));
        }

        public void LaunchParticle(CParticleEmitter2DSettings a_Settings, Vector2 a_v2Pos)
        {
            
            // Each randomized value is its base setting plus its bias times a separate CRandom
            // draw around zero, drawn per axis.
            m_bLaunched = true;
            m_fTimer = 0;
            m_bMoveOriented = a_Settings.bMoveOriented;
            m_Renderable.SetVisibility(true);
            m_v2Position = a_v2Pos;
            Vector2 l_v2InitialDir = a_Settings.v2InitialDir;
            l_v2InitialDir.X += a_Settings.v2InitialDirBias.X * CRandom.GetRandomAround0();
            l_v2InitialDir.Y += a_Settings.v2InitialDirBias.Y * CRandom.GetRandomAround0();
            // The direction is perturbed, renormalized (falling back to +Y if it cancels to zero),
            // then scaled by the randomized speed, so a negative speed sends the particle
            // backward.
            if (l_v2InitialDir != Vector2.Zero)
            {
                l_v2InitialDir.Normalize();
            }
            else
            {
                l_v2InitialDir = Vector2.UnitY;
            }
            l_v2InitialDir *= a_Settings.fInitialSpeed + a_Settings.fInitialSpeedBias*CRandom.GetRandomAround0();
            m_v2Speed = l_v2InitialDir;
            m_v2Acc = a_Settings.v2InitialAcc;
            m_v2Acc.X += a_Settings.v2InitialAccBias.X * CRandom.GetRandomAround0();
            m_v2Acc.Y += a_Settings.v2InitialAccBias.Y * CRandom.GetRandomAround0();
            m_v2InitialSize = a_Settings.v2InitialSize;
            m_v2InitialSize.X += a_Settings.v2InitialSizeBias.X * CRandom.GetRandomAround0();
            // Square particles copy the width into the height and ignore the Y bias.
            if (a_Settings.bSquare)
            {
                m_v2InitialSize.Y = m_v2InitialSize.X;
            }
            else
            {
                m_v2InitialSize.Y += a_Settings.v2InitialSizeBias.Y * CRandom.GetRandomAround0();
            }
            
               
            // Constant size reuses the already randomized initial size, so the particle keeps the
            // size it was drawn with.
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
            // Life is randomized as well; Update divides by it.
            m_fMaxLife = a_Settings.fMaxLife + a_Settings.fMaxLifeBias * CRandom.GetRandomAround0();
            m_fViscosity = a_Settings.fViscosity;
            m_cInitialColor = a_Settings.cInitialColor;
            m_cFinalColor = a_Settings.cFinalColor;
            m_fInitialRotationSpeed = a_Settings.fInitialRotationSpeed + a_Settings.fInitialRotationSpeedBias * CRandom.GetRandomAround0();
            m_fFinalRotationSpeed = a_Settings.fFinalRotationSpeed + a_Settings.fFinalRotationSpeedBias * CRandom.GetRandomAround0();
            m_bRotationInterpolate = a_Settings.bRotationInterpolate;
            m_v2Size.X = m_v2InitialSize.X;
            m_v2Size.Y = m_v2InitialSize.Y;
            // Draws the initial size, colour and position at once; the facing is whatever m_v2At
            // still holds, since launch does not reset it.
            m_Renderable.SetColor(m_cInitialColor);
            UpdateRenderable();
            // Only Update reads the mid-colour settings, so setting them after the first draw is
            // enough.
            m_bMidColor = a_Settings.bUseMidColor;
            m_cMidColor = a_Settings.cMidColor;
            m_fMidColorTime = a_Settings.fMidColorTime;

        }

        public bool IsLaunched()
        {
            return m_bLaunched;
        }


        public void ApplyNewAcceleration(CParticleEmitter2DSettings a_Settings)
        {
            // Re-rolls only the acceleration from the settings; speed, position and life are kept,
            // and idle particles are skipped.
            if (m_bLaunched)
            {
                m_v2Acc = a_Settings.v2InitialAcc;
                m_v2Acc.X +=  a_Settings.v2InitialAccBias.X*CRandom.GetRandomAround0();
                m_v2Acc.Y +=  a_Settings.v2InitialAccBias.Y*CRandom.GetRandomAround0();
            }
        }
        public void TimedParticleKill(float a_fTime)
        {
            if (m_bLaunched)
            {
                // A time of 0 hides the particle at once.
                if (a_fTime == 0) //(Hard Kill)
                {
                    m_bLaunched = false;
                    m_Renderable.SetVisibility(false);
                }
                else
                {
                    // A particle with more than a_fTime left is shortened: its current size and
                    // colour become the new start values, the clock restarts and the life becomes
                    // a_fTime, so it reaches its final size and colour within that time. Example:
                    // life 4, age 1 and kill time 1 give fraction 0.25, so the new start is a
                    // quarter of the way to the final values. A particle with a_fTime or less left
                    // is unchanged.
                    if (m_fTimer < m_fMaxLife - a_fTime)
                    {
                        float l_fScale = m_fTimer / m_fMaxLife;
                        Vector2 l_v2NewInitialSize = Vector2.Zero;
                        l_v2NewInitialSize.X = l_fScale * m_v2FinalSize.X + (1 - l_fScale) * m_v2InitialSize.X;
                        l_v2NewInitialSize.Y = l_fScale * m_v2FinalSize.Y + (1 - l_fScale) * m_v2InitialSize.Y;
                        m_v2InitialSize = l_v2NewInitialSize;
                        Color c = Color.White;
                        c.R = (byte)(m_cFinalColor.R * l_fScale + m_cInitialColor.R * (1 - l_fScale));
                        c.G = (byte)(m_cFinalColor.G * l_fScale + m_cInitialColor.G * (1 - l_fScale));
                        c.B = (byte)(m_cFinalColor.B * l_fScale + m_cInitialColor.B * (1 - l_fScale));
                        c.A = (byte)(m_cFinalColor.A * l_fScale + m_cInitialColor.A * (1 - l_fScale));
                        // The colour rebase uses the plain initial-to-final blend even when the
                        // mid colour is on.
                        m_cInitialColor = c;
                        m_fTimer = 0;
                        m_fMaxLife = a_fTime;
                    }
                }
            }
        }

        public void SetTextureLeftToRight()
        {
            m_Renderable.SetTextureLeftToRight();
        }
        public void SetTextureRightToLeft()
        {
            m_Renderable.SetTextureRightToLeft();
        }
        
    }
}
