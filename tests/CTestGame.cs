using System;
using System.Collections.Concurrent;
using System.Runtime.ExceptionServices;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SoulEngine.Graphic;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MyBand.Tests
{
    /// <summary>
    /// Test helper: one thread owns the MonoGame window and its GL context for the whole test
    /// process; every test that touches the device runs its body there through Run.
    /// </summary>
    public static class CTestGame
    {
        private static readonly BlockingCollection<Action> m_Queue = new BlockingCollection<Action>();
        private static Thread m_Thread;
        public static Game m_Game;

        public static void Run(Action a_Body)
        {
            lock (m_Queue)
            {
                if (m_Thread == null)
                {
                    m_Thread = new Thread(() => { foreach (Action action in m_Queue.GetConsumingEnumerable()) action(); });
                    m_Thread.IsBackground = true;
                    m_Thread.Start();
                }
            }
            Exception error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                m_Queue.Add(() => { try { a_Body(); } catch (Exception e) { error = e; } done.Set(); });
                done.Wait();
            }
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }

        /// <summary>
        /// Runs the body with a graphics device made by CGraphicManager for a plain Game, whose
        /// content root is the tests' Content folder.
        /// </summary>
        public static void RunWithDevice(Action a_Body)
        {
            Run(() =>
            {
                if (m_Game == null)
                {
                    m_Game = new Game();
                    m_Game.Content.RootDirectory = "Content";
                    CGraphicManager.GetInstance().InitializeGraphicManager(m_Game);
                    m_Game.RunOneFrame();
                    CGraphicManager.GetInstance().CreateEffects();
                    CGraphicManager.GetInstance().CreateBatch();
                }
                a_Body();
            });
        }

        /// <summary>
        /// Draws one frame of CGraphicManager into a 32x32 target and returns its pixels.
        /// </summary>
        public static Color[] RenderPixels()
        {
            GraphicsDevice device = CGraphicManager.GetInstance().GetGraphicsDeviceManager().GraphicsDevice;
            using (RenderTarget2D target = new RenderTarget2D(device, 32, 32, false, SurfaceFormat.Color, DepthFormat.Depth24))
            {
                device.SetRenderTarget(target);
                CGraphicManager.GetInstance().PreRender(true);
                CGraphicManager.GetInstance().Render();
                CGraphicManager.GetInstance().PostRender();
                device.SetRenderTarget(null);
                Color[] aPixels = new Color[32 * 32];
                target.GetData(aPixels);
                return aPixels;
            }
        }

        public static Texture2D WhiteTexture()
        {
            Texture2D texture = new Texture2D(CGraphicManager.GetInstance().GetGraphicsDeviceManager().GraphicsDevice, 1, 1);
            texture.SetData(new[] { Color.White });
            return texture;
        }
    }
}
