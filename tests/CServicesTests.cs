/*
 * Exercises the engine services one at a time: input states and commands built from simulated
 * pads, rumble timing, sound playback and fading, camera shake and travelling, and collision
 * detection and ray tracing. The services are singletons, so each test registers what it needs and
 * unregisters or frees it afterwards, leaving later tests unaffected. Small probe classes subclass
 * engine types to expose protected state, and COwner records what the collision service reports.
 * Work that touches the pads or the game goes through CTestGame.Run.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using SoulEngine.Core;
using SoulEngine.Services;
using Xunit;

namespace MyBand.Tests
{
    /// <summary>
    /// Exposes the rumble slots and the XNA instance that the services keep to themselves.
    /// </summary>
    class CRumbleProbe : CServiceInput
    {
        /// <summary>
        /// Slots are indexed by pad number from zero, so slot 1 is the second pad.
        /// </summary>
        public SPadRumble Get(int a_iPad) { return m_aPadVibration[a_iPad]; }
    }

    class CSoundProbe : CSoundInstance
    {
        public CSoundProbe(CSound a_Sound, IAudioEmitter a_Emitter) : base(a_Sound, a_Emitter) { }
        /// <summary>
        /// The raw XNA instance lets tests read the volume, pitch, loop flag and state actually
        /// applied.
        /// </summary>
        public SoundEffectInstance Get() { return m_SoundEffectInstance; }
    }

    class CEmitter : IAudioEmitter
    {
        public Vector3 GetAudioEmitterPosition() { return new Vector3(5, 0, 0); }
        public Vector3 GetAudioEmitterAt() { return Vector3.Forward; }
        public Vector3 GetAudioEmitterUp() { return Vector3.Up; }
        public Vector3 GetAudioEmitterVelocity() { return Vector3.Zero; }
    }

    /// <summary>
    /// Keeps the forms it was told it collides with.
    /// </summary>
    class COwner : IOwner
    {
        /// <summary>
        /// Both lists grow together, one entry per reported collision, so the same index in each
        /// describes the same collision.
        /// </summary>
        public List<IForm> m_vTouched = new List<IForm>();
        public List<CCollisionParameters> m_vParameters = new List<CCollisionParameters>();
        public void ManageCollision(CCollisionList a_CollisionList, bool a_bDynamic)
        {
            foreach (ICollision collision in a_CollisionList)
            {
                // Records the other form of the pair: the second form when the first belongs to
                // this owner, otherwise the first; a collision with no second form is recorded as
                // null.
                m_vTouched.Add(collision.GetFormSecond() == null ? null : (collision.GetFormFirst().GetOwner() == this ? collision.GetFormSecond() : collision.GetFormFirst()));
                CCollisionParameters parameters;
                collision.ComputeCollisionParameters(out parameters);
                m_vParameters.Add(parameters);
            }
        }
    }

    [Collection("1 Engine")]
    public class CServicesTests
    {
        static GameTime Step(double a_dSeconds)
        {
            // Only the elapsed time matters to the updates driven here; total time stays zero.
            return new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(a_dSeconds));
        }

        /// <summary>
        /// For each frame, the action sets the pads, input advances by one 1/60 s update, and then
        /// the input's state is read, so the result holds one state per action, in order.
        /// </summary>
        static EInputState[] Frames(CInput a_Input, params Action[] a_aFrames)
        {
            List<EInputState> vStates = new List<EInputState>();
            foreach (Action frame in a_aFrames)
            {
                CTestGame.Run(() =>
                {
                    frame();
                    CServiceInput.GetInstance().Update(Step(1.0 / 60));
                    vStates.Add(a_Input.GetState());
                });
            }
            return vStates.ToArray();
        }

        [Fact]
        public void PadButtonGoesThroughPressedHoldReleasedAndNone()
        {
            CTestGame.RunWithDevice(() => { });
            // PlayerIndex.Two reads pad slot 1, the slot the actions below change.
            CInput input = new CInput(EHardwareType.PAD, EInputId.BUTTON_B, PlayerIndex.Two);
            CServiceInput.GetInstance().RegisterInput(input);
            Action down = () => CTestGame.m_Pads.SetButton(1, Buttons.B, true);
            Action up = () => CTestGame.m_Pads.SetButton(1, Buttons.B, false);
            EInputState[] aStates = Frames(input, up, down, down, up, up);
            CServiceInput.GetInstance().UnregisterInput(input);
            // Up, down, down, up, up traces to none, pressed, hold, released, none: pressed and
            // released each last a single update.
            Assert.Equal(new[] { EInputState.NONE, EInputState.PRESSED, EInputState.HOLD, EInputState.RELEASED, EInputState.NONE }, aStates);
        }

        [Theory]
        [InlineData(EInputId.STICK_LEFT_LEFT, 0.75f, 0.9f)]
        [InlineData(EInputId.STICK_RIGHT_RIGHT, 0.3f, 0.45f)]
        [InlineData(EInputId.TRIGGER_RT, 0.05f, 0.15f)]
        public void AnalogInputsCountAsPressedFromTheirThreshold(EInputId a_eId, float a_fBelow, float a_fAbove)
        {
            CTestGame.RunWithDevice(() => { });
            CInput input = new CInput(EHardwareType.PAD, a_eId, PlayerIndex.One);
            CServiceInput.GetInstance().RegisterInput(input);
            // One value drives both sticks and the right trigger at once, with the left stick
            // pushed left, so the same frames suit every id; each row's threshold lies between its
            // below and above values, for example between 0.75 and 0.9 for the left stick.
            Func<float, Action> set = (float a_fValue) => () =>
            {
                CTestGame.m_Pads.SetStick(0, false, new Vector2(-a_fValue, 0));
                CTestGame.m_Pads.SetStick(0, true, new Vector2(a_fValue, 0));
                CTestGame.m_Pads.SetTrigger(0, true, a_fValue);
            };
            EInputState[] aStates = Frames(input, set(a_fBelow), set(a_fAbove), set(a_fAbove), set(0));
            CServiceInput.GetInstance().UnregisterInput(input);
            Assert.Equal(new[] { EInputState.NONE, EInputState.PRESSED, EInputState.HOLD, EInputState.RELEASED }, aStates);
        }

        [Fact]
        public void CommandsActivateAsTheirInputsAreDoneAndActionsFollowThem()
        {
            CTestGame.RunWithDevice(() => { });
            Func<Buttons, CInput> pad = (Buttons b) => new CInput(EHardwareType.PAD, b == Buttons.A ? EInputId.BUTTON_A : EInputId.BUTTON_X, PlayerIndex.One);
            CCommandPressed pressedA = new CCommandPressed(pad(Buttons.A));
            CCommandHold holdA = new CCommandHold(pad(Buttons.A));
            CCommandPressed pressedX = new CCommandPressed(pad(Buttons.X));
            // Columns of each frame string, in order: A pressed, A held, A held with X pressed, A
            // or X pressed, and A then X within 0.5 s; the action follows the last one.
            ICommand[] aCommands = {
                pressedA, holdA,
                new CCommandAND(new CCommandHold(pad(Buttons.A)), new CCommandPressed(pad(Buttons.X))),
                new CCommandOR(new CCommandPressed(pad(Buttons.A)), new CCommandPressed(pad(Buttons.X))),
                new CCommandSuite(new CCommandPressed(pad(Buttons.A)), new CCommandPressed(pad(Buttons.X)), 0.5f) };
            CAction action = new CAction(aCommands[4]);
            foreach (ICommand command in aCommands)
                CServiceInput.GetInstance().RegisterCommand(command);
            List<string> vFrames = new List<string>();
            Action<bool, bool, double> frame = (bool a_bA, bool a_bX, double a_dStep) => CTestGame.Run(() =>
            {
                CTestGame.m_Pads.SetButton(0, Buttons.A, a_bA);
                CTestGame.m_Pads.SetButton(0, Buttons.X, a_bX);
                CServiceInput.GetInstance().Update(Step(a_dStep));
                string s = "";
                foreach (ICommand command in aCommands)
                    s += command.IsActivated() ? "1" : "0";
                // Each frame becomes five digits for the commands, plus ! when the action is
                // activated.
                vFrames.Add(s + (action.IsActivated() ? "!" : "."));
            });
            frame(true, false, 0.1);   // A pressed
            frame(true, false, 0.1);   // A held
            frame(true, true, 0.1);    // A held, X pressed
            frame(false, false, 0.1);
            frame(false, true, 0.1);   // X pressed 0.4 s after A: the suite's window is still open
            frame(true, false, 0.1);
            frame(false, false, 0.3);
            frame(false, true, 0.3);   // X pressed 0.6 s after A: too late
            ((CCommandSuite)aCommands[4]).Initialize();
            frame(true, false, 0.1);   // A pressed after a restart
            frame(false, true, 0.1);   // X pressed 0.1 s after A: the window is the same
            foreach (ICommand command in aCommands)
                CServiceInput.GetInstance().UnregisterCommand(command);
            // The third and fifth frames show the suite staying armed from one A press: it
            // completes at 0.2 s and again at 0.4 s without a new A.
            Assert.Equal(new[] { "10010.", "01000.", "01111!", "00000.", "00011!", "10010.", "00000.", "00010.", "10010.", "00011!" }, vFrames);
        }

        [Fact]
        public void VibrationRunsForItsDurationThenStopsAndCanBeDisabled()
        {
            CTestGame.RunWithDevice(() => { });
            CRumbleProbe service = new CRumbleProbe();
            // As the assertions read the arguments: pad 1, 0.8 on the right engine and a
            // one-second duration, so one 0.6 s update leaves 0.4 s.
            service.LaunchVibration(1, 0.5f, 0.8f, 1.0f);
            CTestGame.Run(() => service.Update(Step(0.6)));
            Assert.Equal(0.8f, service.Get(1).m_fRightEngine);
            Assert.Equal(0.4f, service.Get(1).m_fDuration, 3);
            CTestGame.Run(() => service.Update(Step(0.6)));
            // A second 0.6 s update takes the duration past zero, since 1.0 - 1.2 is negative.
            Assert.True(service.Get(1).m_fDuration <= 0);
            service.SetVibration(false);
            service.LaunchVibration(2, 1, 1, 1);
            // With vibration disabled, a launch leaves the slot's duration at zero.
            Assert.Equal(0.0f, service.Get(2).m_fDuration);
        }

        [Fact]
        public void SoundsPlayLoopFadeOutPauseAndResume()
        {
            CTestGame.RunWithDevice(() =>
            {
                CServiceAudio audio = CServiceAudio.GetInstance();
                CTimeManager time = new CTimeManager();
                // Audio updates advance by this 0.25 s, so the 0.5 s fade below takes exactly two
                // of them.
                time.m_fDeltaTime = 0.25f;
                CSound sound = new CSound("Audio/Menu/change", true);
                CSoundProbe instance = new CSoundProbe(sound, null);
                instance.SetLoop(true);
                instance.SetVolume(0.5f);
                instance.SetPitch(0.25f);
                audio.SetGlobalVolume(0.5f);
                instance.Play();
                Assert.True(instance.IsPlaying());
                Assert.True(instance.Get().IsLooped);
                // The applied volume is the instance's 0.5 times the global 0.5, hence 0.25; the
                // pitch is applied as given.
                Assert.Equal(0.25f, instance.Get().Volume, 3);
                Assert.Equal(0.25f, instance.Get().Pitch, 3);

                audio.PauseAllSound();
                Assert.Equal(SoundState.Paused, instance.Get().State);
                audio.ResumeAllSound();
                Assert.True(instance.IsPlaying());

                instance.Stop(0.5f);
                Assert.True(instance.IsFadingOut());
                audio.Update(time);
                Assert.Equal(0.25f, instance.Get().Volume, 3);
                Assert.True(instance.IsPlaying());
                audio.Update(time);
                Assert.False(instance.IsPlaying());

                CSoundProbe positioned = new CSoundProbe(sound, new CEmitter());
                positioned.Play();
                Assert.True(positioned.IsPlaying());
                audio.StopAllSound();
                Assert.False(positioned.IsPlaying());

                // A sound unloaded while it plays hands a working instance back to its pool.
                CSound pooled = new CSound("Audio/Menu/change");
                CSoundInstance unloaded = new CSoundInstance(pooled);
                unloaded.Play();
                unloaded.Unload();
                CSoundInstance next = new CSoundInstance(pooled);
                next.Play();
                Assert.True(next.IsPlaying());
                next.Unload();
                positioned.Unload();
                instance.Unload();
                // The global volume goes back to 1 so later audio tests start from full volume.
                audio.SetGlobalVolume(1.0f);
            });
        }

        [Fact]
        public void CameraShakesTheRealViewForTheQuakeOnlyAndTravelsAndComesBack()
        {
            CServiceCamera camera = CServiceCamera.GetInstance();
            // With the camera at z = 10 looking at the origin, a near plane of 1 and a far plane
            // of 100, the unit sphere at the origin is 10 ahead and the one at z = 20 is behind
            // the camera.
            camera.SetCameraViewMatrix(Matrix.CreateLookAt(new Vector3(0, 0, 10), Vector3.Zero, Vector3.Up));
            camera.SetCameraProjectionMatrix(Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, 1, 1, 100));
            camera.Start();
            Assert.True(camera.IsInFrustrum(new BoundingSphere(Vector3.Zero, 1)));
            Assert.False(camera.IsInFrustrum(new BoundingSphere(new Vector3(0, 0, 20), 1)));

            CTimeManager time = new CTimeManager();
            // The quake runs on real delta time, so five updates of 0.1 s span 0.5 s: the view
            // differs from the camera's after the first and matches it after the fifth.
            time.m_fRealDeltaTime = 0.1f;
            new CQuakeCamera().StartQuakeCamera();
            camera.Update(time);
            Assert.NotEqual(camera.GetCameraViewMatrix(), camera.GetViewMatrix());
            for (int i = 0; i < 4; i++)
                camera.Update(time);
            Assert.Equal(camera.GetCameraViewMatrix(), camera.GetViewMatrix());

            Vector3 v3Start = camera.GetCameraPosition();
            CTravelingCpnt travel = new CTravelingCpnt();
            // Traced from the calls: 0.5 s moves halfway to the point 4 to the right, another 1.0
            // s reaches it, the next 1.0 s still returns false, and the one after returns true
            // with the camera back at its start.
            travel.StartTraveling(v3Start + new Vector3(4, 0, 0), 1, 1, 1);
            Assert.False(travel.Update(0.5f));
            Assert.Equal(v3Start.X + 2, camera.GetCameraPosition().X, 3);
            travel.Update(1.0f);
            Assert.Equal(v3Start.X + 4, camera.GetCameraPosition().X, 3);
            Assert.False(travel.Update(1.0f));
            Assert.True(travel.Update(1.0f));
            Assert.Equal(v3Start, camera.GetCameraPosition());
        }

        /// <summary>
        /// The owner may be null for shape tests that never report to an owner.
        /// </summary>
        static CRound Round(COwner a_Owner, Vector2 a_v2Pos, float a_fRadius)
        {
            CRound round = new CRound();
            round.SetOwner(a_Owner);
            round.m_v2Position = a_v2Pos;
            round.m_fRadius = a_fRadius;
            return round;
        }

        [Fact]
        public void OverlappingAwakeFormsOfMatchingTypesAreReportedToTheirOwners()
        {
            CServiceCollision service = CServiceCollision.GetInstance();
            COwner first = new COwner(), second = new COwner(), far = new COwner(), wall = new COwner();
            CRound round1 = Round(first, Vector2.Zero, 1);
            // round1 and round2 are 1.5 apart with radii 1, so they overlap; round3 at x = 10 lies
            // beyond the floor's end at x = 5, while the floor at y = -0.5 cuts the two rounds
            // that reach y = -1.
            CRound round2 = Round(second, new Vector2(1.5f, 0), 1);
            CRound round3 = Round(far, new Vector2(10, 0), 1);
            CLineList floor = new CLineList();
            floor.SetOwner(wall);
            floor.AddPoint(new Vector2(-5, -0.5f));
            floor.AddPoint(new Vector2(5, -0.5f));
            IForm[] aForms = { round1, round2, round3 };
            foreach (IForm form in aForms)
                service.RegisterFormDynamic(form);
            service.RegisterFormStatic(floor);

            service.ComputeAllCollision();
            // For each owner, the expected order lists the dynamic partner before the static
            // floor.
            Assert.Equal(new IForm[] { round2, floor }, first.m_vTouched);
            Assert.Equal(new IForm[] { round1, floor }, second.m_vTouched);
            Assert.Empty(far.m_vTouched);
            // Index 1 is the floor collision, whose parameters are the 2D kind.
            Assert.IsType<CCollisionParameters2D>(first.m_vParameters[1]);

            first.m_vTouched.Clear();
            second.m_vTouched.Clear();
            // With round2 asleep, and round1's type 2 outside the type 1 the floor collides with,
            // no owner is told of anything.
            round2.SetAwake(false);
            round1.SetFormType(2);
            floor.SetFormCollideWithType(1);
            service.ComputeAllCollision();
            Assert.Empty(first.m_vTouched);
            Assert.Empty(second.m_vTouched);

            foreach (IForm form in aForms)
                service.UnregisterFormDynamic(form);
            service.UnregisterFormStatic(floor);
        }

        [Fact]
        public void RectanglesOverlapAsAxisAlignedBoxesAndTouchRounds()
        {
            CRectangle box = new CRectangle();
            CRectangle other = new CRectangle();
            // Between centre offsets of 0.9 and 1.1 the default boxes stop overlapping on X; a
            // round of radius 0.5 at 0.9 touches the box, and one at 3 does not.
            other.SetPosition(new Vector2(0.9f, 0));
            ICollision collision;
            box.ComputeCollision(other, out collision);
            Assert.NotNull(collision);
            other.SetPosition(new Vector2(1.1f, 0));
            box.ComputeCollision(other, out collision);
            Assert.Null(collision);
            box.ComputeCollision(Round(null, new Vector2(0.9f, 0), 0.5f), out collision);
            Assert.NotNull(collision);
            box.ComputeCollision(Round(null, new Vector2(3, 0), 0.5f), out collision);
            Assert.Null(collision);
            CServiceCollision.GetInstance().FreeAllCollision();
        }

        [Fact]
        public void ACircleMeetsALineOnlyBetweenItsEnds()
        {
            CLine line = new CLine();
            line.SetStart(Vector2.Zero);
            line.SetEnd(new Vector2(2, 0));
            CCollision2D collision = new CCollision2D();
            CCollisionParameters parameters;
            // Centre (1, 0.5) with radius 1 over the segment from (0, 0) to (2, 0): a distance of
            // 0.5 gives an interpenetration of 1 - 0.5 = 0.5. At (3, 0.5) the centre is past the
            // end at x = 2, and the value turns negative.
            collision.SetForms(Round(null, new Vector2(1, 0.5f), 1), line);
            collision.ComputeCollisionParameters(out parameters);
            Assert.Equal(0.5f, parameters.m_fInterpenetration, 4);
            collision.SetForms(Round(null, new Vector2(3, 0.5f), 1), line);
            collision.ComputeCollisionParameters(out parameters);
            Assert.True(parameters.m_fInterpenetration < 0);
            CServiceCollision.GetInstance().FreeAllCollision();
        }

        [Fact]
        public void RayTracingFindsTheNearestLineListHitAndItsNormal()
        {
            CServiceCollision service = CServiceCollision.GetInstance();
            CLineList near = new CLineList(), far = new CLineList();
            // A unit square whose far edge comes first in point order, and a line beyond it.
            near.AddPoint(new Vector2(0, 0));
            near.AddPoint(new Vector2(1, 0));
            near.AddPoint(new Vector2(1, 1));
            near.AddPoint(new Vector2(0, 1));
            far.AddPoint(new Vector2(3, -1));
            far.AddPoint(new Vector2(3, 2));
            // far is registered first, so a hit on near shows that the nearest crossing wins over
            // registration order.
            service.RegisterFormStatic(far);
            service.RegisterFormStatic(near);
            SRayTracingInOut ray = new SRayTracingInOut();
            ray.v2Start = new Vector2(-1, 0.5f);
            ray.v2End = new Vector2(5, 0.5f);
            // The ray runs along y = 0.5 from x = -1 to 5 and meets the square's left side at x =
            // 0 before its right side at 1 and the far line at 3; the normal there points along
            // -X, back toward the start.
            bool bHit = service.RayTracing(ref ray, 1);
            SRayTracingInOut miss = new SRayTracingInOut();
            miss.v2Start = new Vector2(5, 0);
            // This vertical ray at x = 5 lies to the right of both forms, so nothing is hit.
            miss.v2End = new Vector2(5, 5);
            bool bMiss = service.RayTracing(ref miss, 1);
            // The forms are unregistered before the asserts, so a failing assert cannot leave them
            // in the shared service.
            service.UnregisterFormStatic(far);
            service.UnregisterFormStatic(near);

            Assert.True(bHit);
            Assert.Equal(new Vector2(0, 0.5f), ray.v2ColPos);
            Assert.Same(near, ray.pCollisionMesh);
            Assert.Equal(new Vector2(-1, 0), ray.v2ColNormal);
            Assert.False(bMiss);
        }
    }
}
