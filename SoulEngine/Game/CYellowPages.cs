/*
 * A static lookup point that returns the shared game manager, scene tree and camera, collision,
 * input and audio services, and holds one primitive batch. CreatePrimitveBatch must be called with
 * the graphics device before GetPrimitiveBatch returns anything but null; calling it a second time
 * throws InvalidOperationException.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Graphics.PackedVector;
using SoulEngine.Graphic;
using SoulEngine.Services;

namespace SoulEngine.Game
{
    public static class CYellowPages
    {
        //Members Declaration
        private static CPrimitiveBatch m_PrimitiveBatch;
        
        public static CGameManager GetGameManager() 
        { 
            return CGameManager.GetInstance(); 
        }
        
        public static CSceneTree GetSceneTree() 
        { 
            return CSceneTree.GetInstance(); 
        }

        public static CServiceCamera GetServiceCamera() 
        { 
            return CServiceCamera.GetInstance(); 
        }

        public static CServiceCollision GetServiceCollision() 
        { 
            return CServiceCollision.GetInstance(); 
        }

        public static CServiceInput GetServiceInput() 
        {
            return CServiceInput.GetInstance(); 
        }

        public static CServiceAudio GetServiceAudio()
        {
            return CServiceAudio.GetInstance();
        }

        public static CPrimitiveBatch GetPrimitiveBatch() 
        { 
            // Returns null until CreatePrimitveBatch has run.
            return m_PrimitiveBatch; 
        }

        public static void CreatePrimitveBatch(GraphicsDevice a_GraphicDevice)
        {
            // The first batch is kept; nothing here replaces or clears it.
            if(m_PrimitiveBatch != null)
            {
                throw new System.InvalidOperationException("Primitive Batch Is Allready Created.");
            }
            m_PrimitiveBatch = new CPrimitiveBatch(a_GraphicDevice);
        }
    }
}
