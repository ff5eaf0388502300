/*
 * Tests the engine's panels, buttons, gauges, text, state machine, game manager, parallax and
 * service lookup with xUnit. Most cases run inside CTestGame.RunWithDevice so a graphics device
 * exists and drawing can be read back as a 32 by 32 pixel array. Small helper classes log the
 * calls they receive, or expose protected buttons, so tests can assert on order and state. Lit
 * indexes the pixel array and Count counts lit runs on the middle row.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SoulEngine.Core;
using SoulEngine.Game;
using SoulEngine.Graphic;
using SoulEngine.Services;
using Xunit;

namespace MyBand.Tests
{
    /// <summary>
    /// Logs the calls an updatable gets, each with its name.
    /// </summary>
    class CLoggedUpdatable : IUpdatable
    {
        /// <summary>
        /// Static, so every instance writes to one log. Tests must clear it before use, as the game
        /// manager test does.
        /// </summary>
        public static List<string> m_vLog = new List<string>();
        string m_strName;
        public CLoggedUpdatable(string a_strName) { m_strName = a_strName; }
        public void Start() { m_vLog.Add("start " + m_strName); }
        public void Update(CTimeManager a_Time) { m_vLog.Add("update " + m_strName); }
        public void Stop() { m_vLog.Add("stop " + m_strName); }
        public void Pause() { m_vLog.Add("pause " + m_strName); }
        public void Resume() { m_vLog.Add("resume " + m_strName); }
    }

    /// <summary>
    /// Writes enter and exit into a list shared by all states of one machine, so a test can check
    /// the order across states.
    /// </summary>
    class CLoggedState : CState
    {
        public List<string> m_vLog;
        string m_strName;
        public CLoggedState(string a_strName, List<string> a_vLog) { m_strName = a_strName; m_vLog = a_vLog; }
        public override void Enter() { m_vLog.Add("enter " + m_strName); }
        public override void Exit() { m_vLog.Add("exit " + m_strName); }
    }

    /// <summary>
    /// A transition whose result the test sets directly through m_bSet.
    /// </summary>
    class CFlag : ITransition
    {
        public bool m_bSet;
        public bool Verify() { return m_bSet; }
    }

    class CRangeProbe : CUIBoundedRangeModel
    {
        /// <summary>
        /// The test below finds the value held between 0 and 6.
        /// </summary>
        public CRangeProbe(CUIPanel a_Panel) : base("Volume", 5, 0, 6, 2, a_Panel, "Texture/Menu/blank", "Texture/Menu/tuto/tuto21", "Texture/Menu/tuto/tuto22") { }
        /// <summary>
        /// Exposes the protected buttons so a test can set their states directly.
        /// </summary>
        public CUIButton Increase() { return m_ButtonIncrease; }
        public CUIButton Decrease() { return m_ButtonDecrease; }
    }

    /// <summary>
    /// Tests in the same xUnit collection do not run in parallel, so the engine's shared instances
    /// are never touched by two tests at once.
    /// </summary>
    [Collection("1 Engine")]
    public class CGameLayerTests
    {
        /// <summary>
        /// Reads pixel (x, y) from a row-major array that is 32 pixels wide, with row 0 first.
        /// </summary>
        static Color Lit(Color[] a_aPixels, int a_iX, int a_iY) { return a_aPixels[a_iY * 32 + a_iX]; }

        [Fact]
        public void PanelsPlaceSizeColourShowAndHideTheirObjectsAndChildren()
        {
            CTestGame.RunWithDevice(() =>
            {
                CUIPanel panel = new CUIPanel(CTestGame.WhiteTexture());
                panel.SetPosition(-0.5f, 0.0f);
                panel.SetSize(1.0f, 2.0f);
                panel.SetColor(Color.Red);
                CUIPanel child = new CUIPanel(CTestGame.WhiteTexture());
                child.SetPosition(0.0f, 0.5f);
                child.SetSize(1.0f, 0.5f);
                child.SetColor(Color.Blue);
                panel.AddObject(child);
                CUILabel label = new CUILabel();
                panel.AddObject(label);
                label.SetText("label");
                panel.SetVisible(true);
                panel.Update(0.0f);

                // The child's position and size come out combined with the parent's placement
                // rather than as the values passed to the child.
                Assert.Equal(new Vector2(-0.5f, 0.5f), child.GetPosition());
                Assert.Equal(new Vector2(0.5f, 0.5f), child.GetSize());
                Assert.True(label.IsVisible());
                Color[] aPixels = CTestGame.RenderPixels();
                // In the left half, the blue child is at the top and the red parent below it. The
                // right half is outside the panel and stays black.
                Assert.Equal(Color.Blue, Lit(aPixels, 8, 8));
                Assert.Equal(Color.Red, Lit(aPixels, 8, 24));
                Assert.Equal(Color.Black, Lit(aPixels, 24, 16));

                // Hiding the parent hides its label and removes its pixels too.
                panel.SetVisible(false);
                Assert.False(label.IsVisible());
                Assert.Equal(Color.Black, Lit(CTestGame.RenderPixels(), 8, 24));
                panel.Unload();
            });
        }

        [Fact]
        public void ButtonsChangeStateAndTextureOnFocusAndPress()
        {
            CTestGame.RunWithDevice(() =>
            {
                CUIButtonDynamic button = new CUIButtonDynamic("Texture/Menu/blank", "Texture/Menu/tuto/tuto21", "Texture/Menu/tuto/tuto22");
                button.AddText("off");
                button.AddText("on");
                button.SetSize(0.5f, 0.5f);
                button.SetManageFocus(true);
                button.SetVisible(true);
                // The quad is private, so the test reads it by reflection and compares textures by
                // reference.
                C2DObject quad = (C2DObject)typeof(CUIButton).GetField("m_Object2D", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(button);
                Texture2D normal = quad.GetTexture();

                button.Update(0.1f);
                button.Update(0.1f);
                // With focus managed, the state reads OVER after two updates.
                Assert.Equal(EButtonState.BUTTON_STATE_OVER, button.GetState());
                Texture2D over = quad.GetTexture();
                Assert.NotSame(normal, over);
                // A press steps the text from off to on and switches to a third texture.
                button.SetState(EButtonState.BUTTON_STATE_PRESSED);
                Assert.Equal("on", button.GetText());
                Assert.NotSame(over, quad.GetTexture());
                // After a press, one update gives RELEASE and the next returns to OVER.
                button.Update(0.1f);
                Assert.Equal(EButtonState.BUTTON_STATE_RELEASE, button.GetState());
                button.Update(0.1f);
                Assert.Equal(EButtonState.BUTTON_STATE_OVER, button.GetState());
                // Moved to (0.8, 0.8), the button reaches NORMAL after two updates and shows its
                // original texture after a third.
                button.SetPosition(0.8f, 0.8f);
                button.Update(0.1f);
                button.Update(0.1f);
                Assert.Equal(EButtonState.BUTTON_STATE_NORMAL, button.GetState());
                button.Update(0.1f);
                Assert.Same(normal, quad.GetTexture());

                // Pressed from outside, with no focus to manage, the label advances once.
                button.SetManageFocus(false);
                button.SetState(EButtonState.BUTTON_STATE_PRESSED);
                button.Update(0.1f);
                // The text wraps from on back to off, the first of its two labels.
                Assert.Equal("off", button.GetText());
                button.Unload();
            });
        }

        [Fact]
        public void GaugesShowTheirValueAndTheRangeModelStaysWithinItsBounds()
        {
            CTestGame.RunWithDevice(() =>
            {
                CUIGauge gauge = new CUIGauge(null, CTestGame.WhiteTexture(), null, null);
                gauge.SetSize(new Vector2(2.0f, 2.0f));
                // A value of 0.5 fills only the left half: x 10 is lit and x 20 is black. A value
                // of 1.0 lights x 20 too.
                gauge.SetValue(0.5f);
                gauge.SetVisible(true);
                Color[] aPixels = CTestGame.RenderPixels();
                Assert.Equal(Color.White, Lit(aPixels, 10, 16));
                Assert.Equal(Color.Black, Lit(aPixels, 20, 16));
                gauge.SetValue(1.0f);
                Assert.Equal(Color.White, Lit(CTestGame.RenderPixels(), 20, 16));
                gauge.Unload();

                // Three icons are placed between x -0.5 and 0.5 across the middle row.
                CUIIntGauge lives = new CUIIntGauge(CTestGame.WhiteTexture(), 3);
                lives.SetPosition(new Vector2(-0.5f, 0), new Vector2(0.5f, 0));
                lives.SetSize(new Vector2(0.2f, 0.2f));
                lives.SetValue(3);
                lives.SetVisible(true);
                // Dropping to 2 removes an icon only after time passes: three still show 0.01
                // later, and two show after a further 0.5.
                lives.SetValue(2);
                lives.Update(0.01f);
                Assert.Equal(3, Count(CTestGame.RenderPixels()));
                lives.Update(0.5f);
                Assert.Equal(2, Count(CTestGame.RenderPixels()));
                lives.Unload();

                CUIPanel panel = new CUIPanel();
                CRangeProbe range = new CRangeProbe(panel);
                // A released increase moves the value up to the bound of 6.
                range.Increase().SetState(EButtonState.BUTTON_STATE_RELEASE);
                range.Update(0.1f);
                Assert.Equal(6, range.GetValue());
                range.Increase().SetState(EButtonState.BUTTON_STATE_NORMAL);
                // Holding decrease with REPEAT_PRESSED for four updates brings the value down to 0
                // and no lower.
                range.Decrease().SetState(EButtonState.BUTTON_STATE_REPEAT_PRESSED);
                for (int i = 0; i < 4; i++)
                    range.Update(0.1f);
                Assert.Equal(0, range.GetValue());
                panel.Unload();
            });
        }

        /// <summary>
        /// The number of lit icons on the row at y 16.
        /// </summary>
        static int Count(Color[] a_aPixels)
        {
            int iCount = 0;
            // A lit pixel with a black left neighbour starts an icon, so touching icons would
            // count as one. Starting at x 1 keeps x - 1 inside the row.
            for (int x = 1; x < 32; x++)
                if (Lit(a_aPixels, x, 16) != Color.Black && Lit(a_aPixels, x - 1, 16) == Color.Black)
                    iCount++;
            return iCount;
        }

        /// <summary>
        /// The pixel range expected for the measured edge: the left edge near the left, the centre
        /// near the middle, and the right edge near the right of the 32-pixel target.
        /// </summary>
        [Theory]
        [InlineData(CText2D.ETextAlign.Left, 7, 10)]
        [InlineData(CText2D.ETextAlign.Center, 12, 16)]
        [InlineData(CText2D.ETextAlign.Right, 19, 24)]
        public void TextIsDrawnAlignedInItsBoxWithItsColour(CText2D.ETextAlign a_eAlign, int a_iFrom, int a_iTo)
        {
            CTestGame.RunWithDevice(() =>
            {
                CText2DManager manager = CText2DManager.GetInstance();
                manager.LoadFonts(CGraphicManager.GetInstance().GetSpriteBatch(), CTestGame.m_Game.Content, 1, new[] { "Font/font" });
                CText2D text = new CText2D();
                manager.RegisterText2D(text);
                text.SetText("MM");
                text.SetSize(new Vector2(1.0f, 1.0f));
                text.SetColor(Color.Red);
                text.SetAlign(a_eAlign);
                text.SetVisible(true);
                GraphicsDevice device = CGraphicManager.GetInstance().GetGraphicsDeviceManager().GraphicsDevice;
                Color[] aPixels = new Color[32 * 32];
                // Renders into its own 32 by 32 target so the text manager's Render can run
                // between the graphic manager's Render and PostRender.
                using (RenderTarget2D target = new RenderTarget2D(device, 32, 32))
                {
                    device.SetRenderTarget(target);
                    CGraphicManager.GetInstance().PreRender(true);
                    CGraphicManager.GetInstance().Render();
                    manager.Render();
                    CGraphicManager.GetInstance().PostRender();
                    // In XNA a render target must be unset before GetData can read it.
                    device.SetRenderTarget(null);
                    target.GetData(aPixels);
                }
                text.Unload();

                List<int> vColumns = new List<int>();
                for (int x = 0; x < 32; x++)
                    for (int y = 0; y < 32; y++)
                        if (Lit(aPixels, x, y).R > 100)
                        {
                            Assert.Equal(0, Lit(aPixels, x, y).G);
                            vColumns.Add(x);
                        }
                vColumns.Sort();
                // The left edge, the middle or the right edge of the text, as aligned.
                int iEdge = a_eAlign == CText2D.ETextAlign.Left ? vColumns[0] : a_eAlign == CText2D.ETextAlign.Right ? vColumns[vColumns.Count - 1] : (vColumns[0] + vColumns[vColumns.Count - 1]) / 2;
                Assert.InRange(iEdge, a_iFrom, a_iTo);
                // The measured text height must be above 0.8 of the unit box it was given.
                Assert.True(text.GetRealTextSize().Y > 0.8f);
            });
        }

        [Fact]
        public void StateMachineMovesToTheFirstVerifiedTransitionWithExitAndEnter()
        {
            List<string> vLog = new List<string>();
            CLoggedState idle = new CLoggedState("idle", vLog), walk = new CLoggedState("walk", vLog), run = new CLoggedState("run", vLog);
            CFlag toWalk = new CFlag(), toRun = new CFlag();
            // Both transitions leave idle, and the one to walk is added first.
            idle.AddTransition(walk, toWalk);
            idle.AddTransition(run, toRun);
            CFiniteStateMachine machine = new CFiniteStateMachine();
            machine.AddState(idle);
            machine.AddState(walk);
            machine.AddState(run);
            machine.Initialize(idle);
            // With both flags false, the machine stays in idle.
            machine.Update(new CTimeManager());
            Assert.Same(idle, machine.GetStateCurrent());
            toWalk.m_bSet = true;
            toRun.m_bSet = true;
            // Both transitions now verify and the first one added, walk, wins, so run is never
            // entered.
            machine.Update(new CTimeManager());
            Assert.Same(walk, machine.GetStateCurrent());
            Assert.Equal(new[] { "enter idle", "exit idle", "enter walk" }, vLog);
        }

        [Fact]
        public void GameManagerDrivesRegisteredUpdatablesInOrderUntilUnregistered()
        {
            // The game manager comes from the shared service lookup, which is why the static log
            // is cleared before registering.
            CGameManager manager = CYellowPages.GetGameManager();
            CLoggedUpdatable first = new CLoggedUpdatable("a"), second = new CLoggedUpdatable("b");
            CLoggedUpdatable.m_vLog.Clear();
            manager.RegisterUpdatable(first);
            manager.RegisterUpdatable(second);
            manager.Start();
            manager.Update(new CTimeManager());
            manager.Pause();
            manager.Resume();
            // Unregistering a between the two updates means the second update and Stop reach only
            // b.
            manager.UnregisterUpdatable(first);
            manager.Update(new CTimeManager());
            manager.Stop();
            manager.UnregisterUpdatable(second);
            Assert.Equal(new[] { "start a", "start b", "update a", "update b", "pause a", "pause b", "resume a", "resume b", "update b", "stop b" }, CLoggedUpdatable.m_vLog);
        }

        [Fact]
        public void ParallaxLayersMoveByTheirFactorsAndReset()
        {
            CTestGame.RunWithDevice(() =>
            {
                CParallax parallax = new CParallax();
                CSceneTree tree = CYellowPages.GetSceneTree();
                parallax.AddLayer(CGraphicManager.GetInstance(), tree, new Vector2(1, 0), Vector2.One, -5, new Vector2(0.5f, 0.5f), null, CTestGame.WhiteTexture());
                parallax.AddLayer(CGraphicManager.GetInstance(), tree, Vector2.Zero, Vector2.One, -1, new Vector2(2, 0), null, CTestGame.WhiteTexture());
                parallax.Move(new Vector2(2, 2));
                // Move adds the offset scaled by each layer's factor to its start. Layer 0 gives
                // (1,0)+(2,2)*(0.5,0.5)=(2,1), and layer 1 gives (0,0)+(2,2)*(2,0)=(4,0).
                Assert.Equal(new Vector2(2, 1), parallax.GetLayer(0).GetPosition());
                Assert.Equal(new Vector2(4, 0), parallax.GetLayer(1).GetPosition());
                // SetPosition replaces the offset rather than adding to it:
                // (1,0)+(3,2)*(0.5,0.5)=(2.5,1).
                parallax.SetPosition(new Vector2(3, 2));
                Assert.Equal(new Vector2(2.5f, 1), parallax.GetLayer(0).GetPosition());
                // The world position appears only after the scene tree update, with the layer's -5
                // as Z.
                tree.UpdateAllSceneNodes();
                Assert.Equal(new Vector3(2.5f, 1, -5), parallax.GetLayer(0).GetRenderable().GetSceneNode().GetPositionWorld());
                // Resetting returns each layer to its starting position.
                parallax.ResetPosition();
                Assert.Equal(new Vector2(1, 0), parallax.GetLayer(0).GetPosition());
                Assert.Equal(Vector2.Zero, parallax.GetLayer(1).GetPosition());
                parallax.Unload();
            });
        }

        [Fact]
        public void YellowPagesHandOutTheSingleInstanceOfEachService()
        {
            // Each CYellowPages getter must return the same object as the service's own
            // GetInstance.
            Assert.Same(CServiceInput.GetInstance(), CYellowPages.GetServiceInput());
            Assert.Same(CServiceAudio.GetInstance(), CYellowPages.GetServiceAudio());
            Assert.Same(CServiceCamera.GetInstance(), CYellowPages.GetServiceCamera());
            Assert.Same(CServiceCollision.GetInstance(), CYellowPages.GetServiceCollision());
            // The scene tree is compared with itself across two calls, so repeated lookups must
            // return one object.
            Assert.Same(CYellowPages.GetSceneTree(), CYellowPages.GetSceneTree());
        }
    }
}
