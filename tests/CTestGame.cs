using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using SoulEngine.Graphic;
using Stubs;
using Xunit;
using Xunit.Abstractions;

[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: TestCollectionOrderer("MyBand.Tests.CByName", "MyBand.Tests")]

namespace MyBand.Tests
{
    /// <summary>
    /// Runs the engine's collection before the game's, so that the engine's tests draw on a
    /// graphic manager that no game menu has filled.
    /// </summary>
    public class CByName : ITestCollectionOrderer
    {
        public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> a_vCollections)
        {
            return a_vCollections.OrderBy(c => c.DisplayName);
        }
    }

    /// <summary>
    /// Test helper: a game runs its own loop on a thread of its own (which owns the window and the
    /// GL context) with two virtual pads; each frame waits for a body to run in its Update, so
    /// consecutive calls of Run run on consecutive frames.
    /// </summary>
    public static class CTestGame
    {
        private static readonly BlockingCollection<Action> m_Queue = new BlockingCollection<Action>();
        private static readonly BlockingCollection<Func<Game>> m_Games = new BlockingCollection<Func<Game>>();
        private static readonly ManualResetEventSlim m_Started = new ManualResetEventSlim();
        private static readonly ManualResetEventSlim m_Stopped = new ManualResetEventSlim();
        private static Thread m_Thread;
        private static bool m_bReplacing;
        private static readonly List<Game> m_vReplaced = new List<Game>();
        public static Game m_Game;

        /// <summary>
        /// Profiles and songs are saved in a folder of this run, not in the user's.
        /// </summary>
        public static readonly string m_strSaveRoot = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "MyBand.Tests." + Environment.ProcessId);

        static CTestGame()
        {
            Environment.SetEnvironmentVariable(Microsoft.Xna.Framework.Storage.StorageDevice.SAVE_ROOT_SETTING, m_strSaveRoot);
        }
        public static CVirtualGamePad m_Pads;

        /// <summary>
        /// Runs one queued body a frame, waiting for it. The time spent waiting is not caught up
        /// with more updates, so every update is followed by its draw.
        /// </summary>
        class CPump : GameComponent
        {
            public CPump(Game a_Game) : base(a_Game) { }
            public override void Update(GameTime a_GameTime)
            {
                m_Queue.Take()();
                Game.ResetElapsedTime();
            }
        }

        /// <summary>
        /// Makes sure a game of the given type is running, replacing one of another type. Every
        /// game runs on the same thread, which MonoGame takes as its UI thread.
        /// </summary>
        public static void Start(Type a_GameType, Func<Game> a_MakeGame, Action a_AfterStart)
        {
            if (m_Game != null && m_Game.GetType() == a_GameType)
                return;
            if (m_Game != null)
            {
                // Its pads are unplugged first, so that the next game's pads take their places.
                m_Stopped.Reset();
                m_bReplacing = true;
                Run(() => { m_Pads.Detach(0); m_Pads.Detach(1); });
                Frames(2);
                Run(() => m_Game.Exit());
                m_Stopped.Wait();
                m_bReplacing = false;
            }
            if (m_Thread == null)
            {
                m_Thread = new Thread(() =>
                {
                    foreach (Func<Game> make in m_Games.GetConsumingEnumerable())
                    {
                        Game game = make();
                        m_Pads = new CVirtualGamePad(game, 2, false);
                        game.Components.Add(m_Pads);
                        game.Components.Add(new CPump(game));
                        m_Game = game;
                        m_Started.Set();
                        game.Run();
                        // A game replaced by another is kept, undisposed: disposing it quits SDL,
                        // whose GL entry points MonoGame keeps for the next game, and its
                        // finalizers would destroy its window and GL context under the next one.
                        // A game that quits by itself is disposed, so that its window and GL
                        // context go in order before the process ends.
                        if (m_bReplacing)
                            m_vReplaced.Add(game);
                        else
                            game.Dispose();
                        m_Game = null;
                        m_Stopped.Set();
                    }
                });
                m_Thread.IsBackground = true;
                m_Thread.Start();
            }
            m_Started.Reset();
            m_Games.Add(a_MakeGame);
            m_Started.Wait();
            Run(a_AfterStart);
        }

        public static void Run(Action a_Body)
        {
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
        /// Lets a_iCount frames go by.
        /// </summary>
        public static void Frames(int a_iCount)
        {
            for (int i = 0; i < a_iCount; i++)
                Run(() => { });
        }

        /// <summary>
        /// Runs the body with a graphics device made by CGraphicManager for a plain Game, whose
        /// content root is the tests' Content folder.
        /// </summary>
        public static void RunWithDevice(Action a_Body)
        {
            Start(typeof(Game), () =>
            {
                Game game = new Game();
                game.Content.RootDirectory = "Content";
                CGraphicManager.GetInstance().InitializeGraphicManager(game);
                return game;
            }, () =>
            {
                CGraphicManager.GetInstance().CreateEffects();
                CGraphicManager.GetInstance().CreateBatch();
            });
            Run(a_Body);
        }

        /// <summary>
        /// Runs the body in the game as Program starts it, with two virtual pads.
        /// </summary>
        public static void RunInGame(Action a_Body)
        {
            Start(typeof(CGame), () => new CGame(), () => { });
            Run(a_Body);
        }

        /// <summary>
        /// The menu on top of the game's menu stack.
        /// </summary>
        public static MyBand.CMenu Last()
        {
            return MyBand.CGame.m_MenuMgr.GetMenus().Last();
        }

        /// <summary>
        /// The highest menu of that type in the game's menu stack, or null.
        /// </summary>
        public static T Top<T>() where T : MyBand.CMenu
        {
            return MyBand.CGame.m_MenuMgr.GetMenus().OfType<T>().LastOrDefault();
        }

        /// <summary>
        /// Lets frames go by until a menu of that type is on top and active.
        /// </summary>
        public static void WaitForActive<T>() where T : MyBand.CMenu
        {
            WaitFor(() => Last() is T && Last().MenuState == MyBand.EMenuState.Active);
        }

        /// <summary>
        /// Presses and releases a button of a pad, over two frames.
        /// </summary>
        public static void Press(int a_iPad, Buttons a_eButton)
        {
            Run(() => m_Pads.SetButton(a_iPad, a_eButton, true));
            Run(() => m_Pads.SetButton(a_iPad, a_eButton, false));
        }

        /// <summary>
        /// Waits for the game's loop to end, as when the player quits.
        /// </summary>
        public static bool WaitForStop(int a_iMilliseconds)
        {
            return m_Stopped.Wait(a_iMilliseconds);
        }

        /// <summary>
        /// Lets frames go by until the condition holds, failing after a_iMaxFrames.
        /// </summary>
        public static void WaitFor(Func<bool> a_Condition, int a_iMaxFrames = 600)
        {
            bool bDone = false;
            for (int i = 0; i < a_iMaxFrames && !bDone; i++)
                Run(() => bDone = a_Condition());
            Assert.True(bDone, "the game did not reach the awaited state");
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
