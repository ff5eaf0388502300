/*
 * Plays flipbook animations from textures laid out as square grids of frames. CAnimationContent
 * preloads a numbered run of textures, and the CreateAnimation overloads take their textures from
 * such a content object or load them by name, storing each frame's cumulative end time.
 * StartAnimation binds a textured object and shows frame 0. UpdateAnimation then moves the clock
 * forward or backward, wraps it within the total duration and maps the current frame to a texture
 * and a grid cell, whose UV rectangle it sets on the object.
 */
using Microsoft.Xna.Framework.Graphics;
using SoulEngine.Core;
using Microsoft.Xna.Framework.Content;

namespace SoulEngine.Graphic
{
    public class CAnimationContent 
    {
        protected Texture2D[] m_aTexture;
        public CAnimationContent(string a_strName, int a_iFirstFrame, int a_iNbFrame)
        {
            m_aTexture = new Texture2D[a_iNbFrame];

            string strTextureName;
            CGraphicManager l_Manager = CGraphicManager.GetInstance();
            for (int i = 0; i < a_iNbFrame; i++)
            {
                strTextureName = string.Format("{0}{1}", a_strName, (i+a_iFirstFrame).ToString());
                m_aTexture[i] = l_Manager.GetContentManager().Load<Texture2D>(strTextureName);
            }
        }
        public Texture2D GetTexture(int a_iFrame)
        {
            // Indexes the preloaded array directly, so an index at or past the count throws.
            return m_aTexture[a_iFrame];
        }
    }


    public class CTextureAnimation : IUnloadable
    {
        protected Texture2D[] m_aTexture;
        protected float[] m_afFrameTime;
        protected int m_iNbFrame;
        /// <summary>
        /// Number appended to the base name of the first texture; only the by-name overloads read
        /// it, so it must be set before calling them.
        /// </summary>
        protected int m_iFirstNameIndex;
        
        /// <summary>
        /// Frames per grid side; each texture holds this number squared.
        /// </summary>
        protected int m_iTextureSize;
        protected float m_fCurrentTime;
        protected ITexturedObject m_AnimatedRenderable;
        protected int m_iCurrentFrame;

        public void SetFirstNameIndex(int a_iIndex)
        {
            m_iFirstNameIndex = a_iIndex;
        }

        public void CreateAnimation(CAnimationContent a_AnimationContent,int a_iNbFrame, float[] a_afFrameTime, int a_iTextureSize)
        {
            m_iTextureSize = a_iTextureSize;
            m_iNbFrame = a_iNbFrame;
            int l_iNbTexture;
            // The texture count is the frame count divided by frames per texture, rounded up: 10
            // frames on a 2 by 2 grid need 3 textures.
            int iFramesPerTexture = (a_iTextureSize * a_iTextureSize);
            if (m_iNbFrame % iFramesPerTexture == 0)
            {
                l_iNbTexture = m_iNbFrame / iFramesPerTexture;
            }
            else
            {
                l_iNbTexture = 1 + m_iNbFrame / iFramesPerTexture;
            }
            m_afFrameTime = new float[m_iNbFrame];
            m_aTexture = new Texture2D[l_iNbTexture];
            for (int i = 0; i < m_iNbFrame; i++)
            {
                // The given times are copied as they are and read as cumulative end times, so they
                // must rise, and the last one is the full duration.
                m_afFrameTime[i] = a_afFrameTime[i];
            }
            for (int i = 0; i < l_iNbTexture; i++)
            {
                // Textures are taken from the content in order from index 0, so the content must
                // hold at least this many.
                m_aTexture[i] = a_AnimationContent.GetTexture(i);
            }
        }
        public void CreateAnimation(CAnimationContent a_AnimationContent, int a_iNbFrame, float a_fAnimDur, int a_iTextureSize)
        {
            m_iTextureSize = a_iTextureSize;
            m_iNbFrame = a_iNbFrame;
            int l_iNbTexture;
            int iFramesPerTexture = (a_iTextureSize * a_iTextureSize);
            if (m_iNbFrame % iFramesPerTexture == 0)
            {
                l_iNbTexture = m_iNbFrame / iFramesPerTexture;
            }
            else
            {
                l_iNbTexture = 1 + m_iNbFrame / iFramesPerTexture;
            }
            m_afFrameTime = new float[m_iNbFrame];
            m_aTexture = new Texture2D[l_iNbTexture];
            // Even spacing: a duration of 1 over 4 frames gives end times 0.25, 0.5, 0.75 and 1.
            float fFrameDuration = a_fAnimDur / m_iNbFrame;
            for (int i = 0; i < m_iNbFrame; i++)
            {
                m_afFrameTime[i] = (i + 1) * fFrameDuration;
            }
            for (int i = 0; i < l_iNbTexture; i++)
            {
                m_aTexture[i] = a_AnimationContent.GetTexture(i);
            }
            
        }
        
        public void CreateAnimation(string a_TextureName, int a_iNbFrame, float[] a_afFrameTime, int a_iTextureSize)
        {
            m_iTextureSize = a_iTextureSize;
            m_iNbFrame = a_iNbFrame;
            int l_iNbTexture;
            int iFramesPerTexture = (a_iTextureSize * a_iTextureSize);
            if (m_iNbFrame % iFramesPerTexture == 0)
            {
                l_iNbTexture = m_iNbFrame / iFramesPerTexture;
            }
            else
            {
                l_iNbTexture = 1 + m_iNbFrame / iFramesPerTexture;
            }
            m_afFrameTime = new float[m_iNbFrame];
            m_aTexture = new Texture2D[l_iNbTexture];
            string strTextureName;
            CGraphicManager l_Manager = CGraphicManager.GetInstance();
            for (int i = 0; i < m_iNbFrame; i++)
            {
                m_afFrameTime[i] = a_afFrameTime[i];
            }
            for (int i = 0; i < l_iNbTexture; i++)
            {
                // Loaded names start at m_iFirstNameIndex, not at 0.
                strTextureName = string.Format("{0}{1}", a_TextureName, (i + m_iFirstNameIndex).ToString());
                m_aTexture[i] = l_Manager.GetContentManager().Load<Texture2D>(strTextureName);
            }
        }
        public void CreateAnimation(string a_TextureName, int a_iNbFrame, float a_fAnimDur, int a_iTextureSize)
        {
            m_iTextureSize = a_iTextureSize;
            m_iNbFrame = a_iNbFrame;
            int l_iNbTexture;
            int iFramesPerTexture = (a_iTextureSize * a_iTextureSize);
            if (m_iNbFrame % iFramesPerTexture == 0)
            {
                l_iNbTexture = m_iNbFrame / iFramesPerTexture;
            }
            else
            {
                l_iNbTexture = 1 + m_iNbFrame / iFramesPerTexture;
            }
            m_afFrameTime = new float[m_iNbFrame];
            m_aTexture = new Texture2D[l_iNbTexture];
            string strTextureName;
            CGraphicManager l_Manager = CGraphicManager.GetInstance();
            float fFrameDuration = a_fAnimDur / m_iNbFrame;
            for (int i = 0; i < m_iNbFrame; i++)
            {
                m_afFrameTime[i] =(i+1) * fFrameDuration;
            }

            for (int i = 0; i < l_iNbTexture; i++)
            {
                strTextureName = string.Format("{0}{1}", a_TextureName, (i+m_iFirstNameIndex).ToString());
                m_aTexture[i] = l_Manager.GetContentManager().Load<Texture2D>(strTextureName);
            }
        
        
        }
        
        
        public void CreateAnimation(ContentManager a_pContent,string a_TextureName, int a_iNbFrame, float a_fAnimDur, int a_iTextureSize)
        {
            m_iTextureSize = a_iTextureSize;
            m_iNbFrame = a_iNbFrame;
            int l_iNbTexture;
            int iFramesPerTexture = (a_iTextureSize * a_iTextureSize);
            if (m_iNbFrame % iFramesPerTexture == 0)
            {
                l_iNbTexture = m_iNbFrame / iFramesPerTexture;
            }
            else
            {
                l_iNbTexture = 1 + m_iNbFrame / iFramesPerTexture;
            }
            m_afFrameTime = new float[m_iNbFrame];
            m_aTexture = new Texture2D[l_iNbTexture];
            string strTextureName;
            float fFrameDuration = a_fAnimDur / m_iNbFrame;
            for (int i = 0; i < m_iNbFrame; i++)
            {
                m_afFrameTime[i] =(i+1) * fFrameDuration;
            }

            for (int i = 0; i < l_iNbTexture; i++)
            {
                strTextureName = string.Format("{0}{1}", a_TextureName, (i+m_iFirstNameIndex).ToString());
                // Loads through the given content manager instead of the graphic manager's.
                m_aTexture[i] = a_pContent.Load<Texture2D>(strTextureName);
            }

            
        }
        
        /// <summary>
        /// Releases nothing.
        /// </summary>
        public void Unload()
        {
        }


        
        public void StartAnimation(ITexturedObject a_Renderable)
        {
            // Restarts at frame 0 and time 0; must follow a CreateAnimation call, since it reads
            // the textures and grid size that call sets.
            m_iCurrentFrame = 0;
            m_fCurrentTime = 0;
            m_AnimatedRenderable = a_Renderable;
            int iNumberOfGrid = m_iTextureSize*m_iTextureSize;
            // Frame to cell: with a grid side of 2, frame 6 is on texture 1, cell 2, column 0, row
            // 1, giving column bounds 0 to 0.5 and row bounds 0.5 to 1.
            int iFrame_Grid = m_iCurrentFrame % iNumberOfGrid;
            int iFrame_Texture = m_iCurrentFrame / iNumberOfGrid;
            int iFrame_X = iFrame_Grid % m_iTextureSize;
            int iFrame_Y = iFrame_Grid / m_iTextureSize;
            float fSizeOfGrid = 1f / m_iTextureSize;
            m_AnimatedRenderable.SetTexture(m_aTexture[iFrame_Texture]);
            m_AnimatedRenderable.SetTextureUV(fSizeOfGrid * iFrame_X, fSizeOfGrid * (1 + iFrame_X), fSizeOfGrid * iFrame_Y, fSizeOfGrid * (1 + iFrame_Y));
            
           
        }
        public void UpdateAnimation(float a_fdt)
        {
            m_fCurrentTime += a_fdt;
            float l_fNextTime;
            // Positive steps play forward; zero and negative steps take the backward branch.
            if (a_fdt > 0)
            {
                // Steps past each frame whose end time has been reached; past the last frame the
                // total duration is subtracted and play restarts at frame 0. Example: with end
                // times 0.25 to 1, a time of 0.9 plus 0.2 gives 1.1, which wraps to frame 0 at
                // 0.1. The total duration must be positive for this loop to end.
                while (m_fCurrentTime >= m_afFrameTime[m_iCurrentFrame])
                {
                    m_iCurrentFrame++;
                    if (m_iCurrentFrame == m_iNbFrame)
                    {
                        m_fCurrentTime -= m_afFrameTime[m_iCurrentFrame - 1];
                        m_iCurrentFrame = 0;
                    }
                }
            }
            else
            {
                // The current frame starts at the previous frame's end time, or at 0 for frame 0;
                // the loop steps back while the time is at or before that start. Example: time 0.3
                // on frame 1 with a step of −0.1 gives 0.2, before frame 1's start of 0.25, so
                // play moves to frame 0.
                if (m_iCurrentFrame == 0)
                {
                    l_fNextTime = 0;
                }
                else
                {
                    l_fNextTime = m_afFrameTime[m_iCurrentFrame - 1];
                }
                while (m_fCurrentTime <= l_fNextTime)
                {
                    m_iCurrentFrame--;
                    if (m_iCurrentFrame < 0)
                    {
                        // Below frame 0 the total duration is added and play resumes on the last
                        // frame; with the start still at 0, the loop ends unless the time is still
                        // not positive.
                        m_fCurrentTime += m_afFrameTime[m_iNbFrame - 1];
                        m_iCurrentFrame = m_iNbFrame - 1;
                    }
                    else if (m_iCurrentFrame == 0)
                    {
                        l_fNextTime = 0;
                    }
                    else
                    {
                        l_fNextTime = m_afFrameTime[m_iCurrentFrame - 1];
                    }
                    
                }
            }
            int iNumberOfGrid = m_iTextureSize * m_iTextureSize;
            int iFrame_Grid = m_iCurrentFrame % iNumberOfGrid;
            int iFrame_Texture = m_iCurrentFrame / iNumberOfGrid;
            int iFrame_X = iFrame_Grid % m_iTextureSize;
            int iFrame_Y = iFrame_Grid / m_iTextureSize;
            float fSizeOfGrid = 1f / m_iTextureSize;
            m_AnimatedRenderable.SetTexture(m_aTexture[iFrame_Texture]);
            m_AnimatedRenderable.SetTextureUV(fSizeOfGrid * iFrame_X, fSizeOfGrid * (1 + iFrame_X), fSizeOfGrid * iFrame_Y, fSizeOfGrid * (1 + iFrame_Y));
        }

        public bool IsAnimLastFrame(float a_fdt)
        {
            // True when the given step would reach the total duration, so the next forward update
            // wraps.
            return (m_fCurrentTime + a_fdt >= m_afFrameTime[m_iNbFrame - 1]);
        }
        public bool IsAnimFirstFrame(float a_fdt)
        {
            // True when stepping back by a_fdt would reach time 0 or below.
            return a_fdt >= m_fCurrentTime ;
        }

        public float GetCurrentAnimTime()
        {
            return m_fCurrentTime;
        }
        public float GetAnimDuration()
        {
            // The last cumulative end time is the full duration.
            return m_afFrameTime[m_iNbFrame-1];
        }
        public int GetCurrentFrame()
        {
            return m_iCurrentFrame;
        }

    }
}
