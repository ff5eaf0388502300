/*
 * Tests the engine pieces, mostly on their own: scene node matrices, move, UV and texture
 * animation updaters, particles, fades, time, random numbers and bit arrays. Tests that draw run
 * inside CTestGame.RunWithDevice and read back the frame with RenderPixels, indexing the result as
 * y * 32 + x. Updaters and particles are stepped by hand with fixed times, either directly or
 * through Step, so every expected value can be traced from the times passed. Objects created on
 * the device are unloaded before the assertions, so a failing check leaves nothing behind in the
 * shared managers.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SoulEngine.Core;
using SoulEngine.Graphic;
using SoulEngine.Tools;
using Xunit;

namespace MyBand.Tests
{
    /// <summary>
    /// Records the UVs handed to a textured object.
    /// </summary>
    class CUVRecorder : ITexturedObject
    {
        /// <summary>
        /// The last texture given by the object under test.
        /// </summary>
        public Texture2D m_Texture;
        /// <summary>
        /// The last UVs, packed as (uMin, uMax, vMin, vMax) in the argument order of SetTextureUV.
        /// </summary>
        public Vector4 m_v4UV;
        public void SetTexture(Texture2D a_Texture) { m_Texture = a_Texture; }
        public Texture2D GetTexture() { return m_Texture; }
        public void SetTextureUV(float a_fUMin, float a_fUMax, float a_fVMin, float a_fVMax) { m_v4UV = new Vector4(a_fUMin, a_fUMax, a_fVMin, a_fVMax); }
    }

    [Collection("1 Engine")]
    public class CGraphicTests
    {
        /// <summary>
        /// Gives a time manager with the same game and real step, so Update calls advance by an
        /// exact, known amount instead of by the clock.
        /// </summary>
        static CTimeManager Step(float a_fSeconds)
        {
            CTimeManager time = new CTimeManager();
            time.m_fDeltaTime = a_fSeconds;
            time.m_fRealDeltaTime = a_fSeconds;
            return time;
        }

        [Fact]
        public void SceneNodesTakeTheirWorldMatrixFromTheirParents()
        {
            CSceneTree tree = new CSceneTree();
            // Constructing a tree makes it the one GetInstance returns.
            Assert.Same(tree, CSceneTree.GetInstance());
            CSceneNode parent = new CSceneNode();
            CSceneNode child = new CSceneNode();
            // With XNA's row vectors the node is first turned 90 degrees about Z, then moved to
            // (1, 2, 0).
            parent.SetMatrix(Matrix.CreateRotationZ(MathHelper.PiOver2) * Matrix.CreateTranslation(1, 2, 0));
            child.SetPosition(new Vector3(1, 0, 0));
            tree.AttachChild(parent);
            parent.AttachChild(child);

            // The child's offset is turned by its parent's rotation, then carried to its place.
            tree.UpdateAllSceneNodes();
            // The local (1, 0, 0) turns to (0, 1, 0) and adds (1, 2, 0), giving (1, 3, 0); the
            // cached world position and a freshly computed world matrix must both agree to five
            // places.
            Assert.Equal(0.0f, Vector3.Distance(new Vector3(1, 3, 0), child.GetPositionWorld()), 5);
            Assert.Equal(0.0f, Vector3.Distance(new Vector3(1, 3, 0), child.ComputeMatrixWorld().Translation), 5);

            // Detaching unlinks only the parent from the tree; the child keeps its parent.
            tree.DetachChild(parent);
            Assert.Null(parent.GetParent());
            Assert.Equal(0u, tree.GetNumberOfChildren());
            Assert.Same(parent, child.GetParent());
        }

        [Fact]
        public void QuadsAreDrawnInScreenUnitsWithTheirColourAndAdditiveOnesAdd()
        {
            CTestGame.RunWithDevice(() =>
            {
                CGraphicManager manager = CGraphicManager.GetInstance();
                // Both quads share one position, and the pixel checks show the smaller glow sits
                // inside the larger quad, around its centre.
                CRenderable2DQuad quad = manager.Create2DQuad(new Vector2(-0.5f, 0.5f), new Vector2(1, 1), CTestGame.WhiteTexture());
                quad.SetColor(new Color(200, 0, 0, 255));
                // BeforeAdditive draws ahead of Additive2d, so the glow is added onto the red
                // already drawn.
                quad.SetPriority(EGraphicPriority.BeforeAdditive);
                CRenderable2DQuad glow = manager.Create2DQuad(new Vector2(-0.5f, 0.5f), new Vector2(0.5f, 0.5f), CTestGame.WhiteTexture());
                glow.SetColor(new Color(0, 0, 100, 255));
                glow.SetPriority(EGraphicPriority.Additive2d);
                Color[] aPixels = CTestGame.RenderPixels();
                // Unloaded before the checks so a failed assertion leaves no quads drawn in later
                // tests.
                quad.Unload();
                glow.Unload();

                // Top-left quarter: red, with the additive blue added at its centre.
                Assert.Equal(new Color(200, 0, 100, 255), aPixels[8 * 32 + 8]);
                Assert.Equal(new Color(200, 0, 0, 255), aPixels[3 * 32 + 3]);
                Assert.Equal(Color.Black, aPixels[24 * 32 + 24]);
            });
        }

        [Fact]
        public void RenderablesIn3DAreDrawnThroughTheCamera()
        {
            CTestGame.RunWithDevice(() =>
            {
                CGraphicManager manager = CGraphicManager.GetInstance();
                // The camera sits ten units up +Z looking at the origin, with a 45 degree field
                // and a square aspect.
                manager.SetMatrixView(Matrix.CreateLookAt(new Vector3(0, 0, 10), Vector3.Zero, Vector3.Up));
                manager.SetMatrixProjection(Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, 1, 1, 100));
                CSceneNode node = new CSceneNode();
                new CSceneTree().AttachChild(node);
                // At distance 10 the half height in view is 10 * tan(22.5 degrees), about 4.14, so
                // x = -2 projects to about -0.48 in clip space, near column 8 of 32. Column 10
                // then falls on the rectangle and column 22, right of centre, stays black.
                node.SetPosition(new Vector3(-2, 0, 0));
                // Updated before the rectangle is made so the node's world matrix already holds
                // the new position.
                CSceneTree.GetInstance().UpdateAllSceneNodes();
                CRenderable3D rectangle = manager.Create3DRectangle(2, 2, node, CTestGame.WhiteTexture());
                Color[] aPixels = CTestGame.RenderPixels();
                rectangle.Unload();

                Assert.Equal(Color.White, aPixels[16 * 32 + 10]);
                Assert.Equal(Color.Black, aPixels[16 * 32 + 22]);
            });
        }

        [Fact]
        public void TextureAnimationsStepThroughFramesPackedInSheets()
        {
            CTestGame.RunWithDevice(() =>
            {
                CAnimationContent content = new CAnimationContent("Texture/Menu/tuto/tuto2", 1, 2);
                CTextureAnimation animation = new CTextureAnimation();
                animation.CreateAnimation(content, 5, 1.0f, 2);
                CUVRecorder target = new CUVRecorder();

                animation.StartAnimation(target);
                // Frame 0 takes the top-left quarter of the first sheet, so each sheet holds two
                // by two frames.
                Assert.Equal(new Vector4(0, 0.5f, 0, 0.5f), target.m_v4UV);
                animation.UpdateAnimation(0.45f);
                // The checks imply 0.2 s a frame: 0.45 s lands in frame 2, whose UVs are the
                // bottom-left quarter, so frames run across a row and then down.
                Assert.Equal(2, animation.GetCurrentFrame());
                Assert.Equal(new Vector4(0, 0.5f, 0.5f, 1), target.m_v4UV);
                Assert.Same(content.GetTexture(0), target.m_Texture);
                animation.UpdateAnimation(0.4f);
                // At 0.85 s the animation is in frame 4, which lies on the second sheet since the
                // first holds frames 0 to 3.
                Assert.Same(content.GetTexture(1), target.m_Texture);
                // Asks whether a step of the given length would carry past the last frame: 0.85 +
                // 0.2 passes 1.0 s, 0.85 + 0.1 does not.
                Assert.True(animation.IsAnimLastFrame(0.2f));
                Assert.False(animation.IsAnimLastFrame(0.1f));
                animation.UpdateAnimation(0.2f);
                // 1.05 s wraps back to frame 0 with 0.05 s carried into it.
                Assert.Equal(0, animation.GetCurrentFrame());
                Assert.Equal(0.05f, animation.GetCurrentAnimTime(), 4);
            });
        }

        [Fact]
        public void EmittersLaunchPooledParticlesThatMoveGrowAndGoIdle()
        {
            CTestGame.RunWithDevice(() =>
            {
                CParticleEmitter2D emitter = CFXManager.GetInstance().CreateParticleEmitter2D(3, 0.5f, "Texture/Menu/blank");
                CParticleEmitter2DSettings settings = emitter.GetSettings();
                // Each impulse launches two particles from the emitter's pool.
                settings.iNbParticle = 2;
                settings.fMaxLife = 1.0f;
                settings.v2InitialSize = new Vector2(0.1f, 0.1f);
                settings.v2FinalSize = new Vector2(0.3f, 0.3f);
                settings.v2InitialAcc = Vector2.Zero;
                settings.v2InitialDir = Vector2.UnitX;
                settings.fInitialRotationSpeed = 1.0f;
                settings.fFinalRotationSpeed = 1.0f;

                emitter.Impulse(Vector2.Zero);
                emitter.Impulse(Vector2.Zero);
                // Two impulses of two particles reach past the first pair, so index 2 is launched
                // as well.
                Assert.True(emitter.GetParticle(0).IsLaunched());
                Assert.True(emitter.GetParticle(2).IsLaunched());
                // Killed with no delay, so only the first particles are followed from here.
                emitter.GetParticle(2).TimedParticleKill(0);

                CFXManager.GetInstance().Update(Step(0.5f));
                CFXManager.GetInstance().Update(Step(0.25f));
                CParticle2D particle = emitter.GetParticle(0);
                // 0.5 + 0.25 s along +X with no acceleration gives x = 0.75, so under these
                // settings the particle moves one unit a second.
                Assert.Equal(0.75f, particle.GetPosition().X, 4);
                Assert.Equal(0.75f, particle.GetCurrentTime(), 4);
                Assert.True(particle.GetRenderable().IsVisible());
                // It has turned at one radian a second, counterclockwise with y up.
                Assert.Equal(-0.75f, particle.GetRenderable().GetAngle(), 4);

                CFXManager.GetInstance().Update(Step(0.5f));
                // Still flying after this update, which brings the total to 1.25 s.
                Assert.True(particle.IsLaunched());
                CFXManager.GetInstance().Update(Step(0.01f));
                // After one more small update the particle is back in the pool: not launched and
                // its renderable hidden.
                Assert.False(particle.IsLaunched());
                Assert.False(particle.GetRenderable().IsVisible());
                emitter.Unload();
            });
        }

        [Fact]
        public void AnimatedEmittersKeepTheirTextureNameAndDrawAtTheirLayer()
        {
            CTestGame.RunWithDevice(() =>
            {
                // A red full-screen quad at the particle priority, placed at layer depth 0.3.
                CRenderable2DQuad cover = CGraphicManager.GetInstance().Create2DQuad(Vector2.Zero, new Vector2(2, 2), CTestGame.WhiteTexture());
                cover.SetColor(Color.Red);
                cover.SetPriority(EGraphicPriority.Particle);
                cover.SetLayerDepth(0.3f);
                CParticleEmitter2D emitter = new CParticleEmitter2D();
                emitter.CreateEmitter(1, 0.1f, "Texture/Menu/blank", 1, false);
                emitter.Impulse(Vector2.Zero);
                Color[] aPixels = CTestGame.RenderPixels();
                cover.Unload();
                emitter.Unload();

                // The centre pixel not being red shows the emitter's particle drew over the cover
                // within the same priority.
                Assert.NotEqual(Color.Red, aPixels[16 * 32 + 16]);
                // The name is still readable after Unload.
                Assert.Equal("Texture/Menu/blank", emitter.GetTextureName());
            });
        }

        [Fact]
        public void ParticlesIn3DMoveAlongTheirSpeedAndDieAtTheEndOfTheirLife()
        {
            CTestGame.RunWithDevice(() =>
            {
                CParticle particle = new CParticle();
                // A fresh tree is made for the particle, which also becomes the tree's instance.
                particle.Initialize(new CSceneTree(), CTestGame.WhiteTexture());
                CParticleEmitterSettings settings = new CParticleEmitterSettings();
                settings.v3InitialAcc = Vector3.Zero;
                settings.fMaxLife = 1.0f;
                particle.LaunchParticle(settings, Matrix.Identity);
                particle.Update(0.5f);
                particle.Update(0.25f);
                Assert.True(particle.IsLaunched());
                // Launched from the identity matrix with no acceleration, it has moved up to y =
                // 0.75 after 0.75 s, one unit a second.
                Assert.Equal(0.75f, particle.GetPosition().Y, 3);
                particle.Update(0.5f);
                // The total passes 1.25 s on the previous update while the particle lives; this
                // extra 0.01 s retires it.
                particle.Update(0.01f);
                Assert.False(particle.IsLaunched());
                particle.Unload();
            });
        }

        [Fact]
        public void FadeGoesFromTheFirstColourToTheSecondHoldsAndComesBack()
        {
            CTestGame.RunWithDevice(() =>
            {
                CFadeFx fade = new CFadeFx();
                fade.CreateFadeOut(1, 1, 1, "Texture/Menu/blank", Color.Black, Color.White);
                // A white texture makes the drawn colour equal to the fade colour alone.
                fade.Get2DQuad().SetTexture(CTestGame.WhiteTexture());
                fade.Start();
                fade.Update(Step(0.5f));
                // The checks trace one-second phases: 0.5 s is halfway from black to white, so red
                // is near 127.
                Assert.InRange(CTestGame.RenderPixels()[0].R, 120, 135);
                fade.Update(Step(1.0f));
                // At 1.5 s the fade holds full white.
                Assert.Equal(Color.White, CTestGame.RenderPixels()[0]);
                fade.Update(Step(1.25f));
                // At 2.75 s it is three quarters of the way back, red near 64, and still
                // activated.
                Assert.InRange(CTestGame.RenderPixels()[0].R, 60, 68);
                Assert.True(fade.IsActivated());
                fade.Update(Step(0.5f));
                // At 3.25 s the fade has ended, deactivated and black again.
                Assert.False(fade.IsActivated());
                Assert.Equal(Color.Black, CTestGame.RenderPixels()[0]);
                fade.Unload();
            });
        }

        [Fact]
        public void UVTransformScrollsWrapsAndResets()
        {
            CUVRecorder target = new CUVRecorder();
            // The V range stays 0 to 1 with a second speed of 0, while the U range keeps its width
            // of one as it moves.
            CUVTransformUpdater updater = new CUVTransformUpdater(0.75f, 0);
            updater.StartTransform(target);
            updater.UpdateTransform(1.0f);
            Assert.Equal(new Vector4(-0.25f, 0.75f, 0, 1), target.m_v4UV);
            updater.UpdateTransform(1.0f);
            Assert.Equal(new Vector4(-0.5f, 0.5f, 0, 1), target.m_v4UV);
            // Stopping without reset freezes the UVs, so a further update changes nothing.
            updater.StopTransform(false);
            updater.UpdateTransform(1.0f);
            Assert.Equal(new Vector4(-0.5f, 0.5f, 0, 1), target.m_v4UV);
            updater.StartTransform(target);
            updater.UpdateTransform(0.5f);
            // Stopping with reset puts the full texture back, (0, 1, 0, 1).
            updater.StopTransform(true);
            Assert.Equal(new Vector4(0, 1, 0, 1), target.m_v4UV);
        }

        [Theory]
        [InlineData(EMoveType.Single, 2.0f, true)]
        [InlineData(EMoveType.Loop, 0.4f, false)]
        [InlineData(EMoveType.Back_Forth, 1.6f, false)]
        [InlineData(EMoveType.Loop_Back_Forth, 1.6f, false)]
        public void MovesFollowTheirModeAtTheEndOfTheRun(EMoveType a_eType, float a_fX, bool a_bEnd)
        {
            CSceneNode node = new CSceneNode();
            C3DMoveUpdater mover = new C3DMoveUpdater();
            mover.SetTranslation(new Vector3(2, 0, 0));
            mover.SetSmoothMove(false);
            mover.SetMoveType(a_eType);
            // Without smoothing the node moves linearly: 2 units in 1 s, so x = 1 at 0.5 s. After
            // 0.7 s more, at 1.2 s in all, Single has stopped at 2 and reports the end; Loop
            // restarts and is 0.2 s into a new run at 0.4; both back-and-forth modes are 0.2 s on
            // the way back at 1.6.
            mover.StartMove(node);
            Assert.False(mover.UpdateMove(0.5f));
            Assert.Equal(1.0f, node.GetPosition().X, 4);
            Assert.Equal(a_bEnd, mover.UpdateMove(0.7f));
            Assert.Equal(a_fX, node.GetPosition().X, 4);
        }

        [Theory]
        [InlineData(EMoveType.Single, true)]
        [InlineData(EMoveType.Back_Forth, true)]
        [InlineData(EMoveType.Loop_Back_Forth, false)]
        public void OnlyOnceModesStopWhenTheyComeBackToTheStart(EMoveType a_eType, bool a_bEnd)
        {
            CSceneNode node = new CSceneNode();
            C3DMoveUpdater mover = new C3DMoveUpdater();
            mover.SetTranslation(new Vector3(0, 0, 1));
            mover.SetUpRotation(MathHelper.PiOver2);
            mover.SetSmoothMove(false);
            mover.SetMoveType(a_eType);
            mover.StartMove(node);
            // Three seconds in two steps: one run out and one back for the back-and-forth modes.
            mover.UpdateMove(1.5f);
            // Single already ended on the first update, so its second result is not checked.
            Assert.Equal(a_bEnd, mover.UpdateMove(1.5f) || a_eType == EMoveType.Single);
            // Stopping with reset puts the node back to its starting matrix, here identity.
            mover.StopMove(true);
            Assert.Equal(Matrix.Identity, node.GetMatrix());
        }

        [Fact]
        public void AMoveTurnsAroundItsPivotInTheStartingAxes()
        {
            CSceneNode node = new CSceneNode();
            // The node is turned 90 degrees about Z and placed at (5, 0, 0).
            node.SetMatrix(Matrix.CreateRotationZ(MathHelper.PiOver2) * Matrix.CreateTranslation(5, 0, 0));
            C3DMoveUpdater mover = new C3DMoveUpdater();
            // The pivot is given in the node's own axes: its local (1, 0, 0) points to world (0,
            // 1, 0) at the start, putting the pivot at (5, 1, 0).
            mover.SetRotationPoint(new Vector3(1, 0, 0));
            mover.SetAtRotation(MathHelper.PiOver2);
            mover.SetSmoothMove(false);
            mover.StartMove(node);
            Vector3 v3Pivot = new Vector3(5, 1, 0);
            for (int i = 0; i < 2; i++)
            {
                // The first pass updates by 0 s and the second by 0.5 s, and the pivot must stay
                // at (5, 1, 0) both times.
                mover.UpdateMove(0.5f * i);
                Matrix matrix = node.GetMatrix();
                Assert.Equal(0.0f, Vector3.Distance(v3Pivot, matrix.Translation + Vector3.TransformNormal(new Vector3(1, 0, 0), matrix)), 4);
            }
            // Shows the node really moved while turning about the pivot.
            Assert.NotEqual(5.0f, node.GetMatrix().Translation.X, 2);
        }

        [Fact]
        public void AModelDrawsNothingBeforeItHasAModelAndANode()
        {
            CModel model = new CModel();
            model.SetVisibility(true);
            // Passes if Draw does not throw without a model, and again with only a scene node.
            model.Draw();
            model.SetSceneNode(new CSceneNode());
            model.Draw();
        }

        [Fact]
        public void TimeManagerSumsTheGameStepsSinceStart()
        {
            CTimeManager time = new CTimeManager();
            // The 20 ms sleep falls only before the first two updates.
            time.Start();
            System.Threading.Thread.Sleep(20);
            time.Update(new GameTime(TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(1.0 / 60)));
            time.Update(new GameTime(TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(1.0 / 60)));
            Assert.Equal(1.0f / 60, time.m_fDeltaTime, 5);
            // The total adds the game time steps, 2/60 s after two updates of 1/60.
            Assert.Equal(2.0f / 60, time.m_fTotalTime, 5);
            // Start again clears the total, leaving only the next 0.1 s step.
            time.Start();
            time.Update(new GameTime(TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(0.1)));
            Assert.Equal(0.1f, time.m_fTotalTime, 5);
            // The real delta read after the second Start is below the earlier sleep.
            Assert.InRange(time.m_fRealDeltaTime, 0.0f, 0.019f);
        }

        [Fact]
        public void RandomValuesStayInTheirRanges()
        {
            bool[] aSeen = new bool[3];
            // Two thousand draws check the ranges and must hit each of the three integer results.
            for (int i = 0; i < 2000; i++)
            {
                Assert.InRange(CRandom.GetRandom(), 0.0f, 1.0f);
                Assert.InRange(CRandom.GetRandomAround0(), -1.0f, 1.0f);
                aSeen[CRandom.GetRandomInt(3)] = true;
            }
            Assert.All(aSeen, Assert.True);
            // With a range of one only 0 can come out.
            Assert.Equal(0, CRandom.GetRandomInt(1));
            // The angle is taken in the XY plane and the Z of the 3D vector is ignored.
            Assert.Equal(MathHelper.PiOver2, CMathTools.GetXYAngle(new Vector3(0, 3, 5)), 5);
            Assert.Equal(MathHelper.Pi, CMathTools.GetXYAngle(new Vector2(-1, 0)), 5);
        }

        [Fact]
        public void BitArraySetsAndClearsEachBitAlone()
        {
            CBitArray bits = new CBitArray();
            // Bits 0 and 13 set, then 0 cleared: bit 13 must survive and its neighbour 12 stay
            // clear.
            bits.SetBit(0, true);
            bits.SetBit(13, true);
            bits.SetBit(0, false);
            Assert.False(bits.GetBit(0));
            Assert.True(bits.GetBit(13));
            Assert.False(bits.GetBit(12));
            // Clearing empties every bit.
            bits.ClearArray();
            Assert.False(bits.GetBit(13));
        }
    }
}
