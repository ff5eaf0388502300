/*
 * Drives instruments and the live concert through simulated pads in the running game. Helpers join
 * players and choose instruments through the menus, create an instrument from its enum name by
 * reflection, and set the pad before each instrument update. Since several private fields matter,
 * Field reads them by reflection. The tests check each instrument's sound, animation and
 * particles, guitar and drum rules, choosing and joining, losing a pad, and a full run from the
 * choice to the concert, pause, how-to and quit. ReachMainMenu from CGameTests starts and ends
 * most tests, so the shared game is left at the main menu.
 */
using System;
using System.Linq;
using System.Reflection;
using SoulEngine.Graphic;
using SoulEngine.Services;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace MyBand.Tests
{
    /// <summary>
    /// An instrument of a size of its own, with only the drum's idle animation.
    /// </summary>
    class CSizedInstrument : CInstrument
    {
        /// <summary>
        /// Passes a quad size of 0.2 by 0.4, which the sizing test reads back.
        /// </summary>
        public CSizedInstrument() : base(PlayerIndex.One, 0, Vector2.Zero, new Vector2(0.2f, 0.4f), 1, 0, false) { }
        /// <summary>
        /// Fills only the first animation slot.
        /// </summary>
        protected override void LoadAnimationParam() { m_aAnimationParam[0] = new CAnimationParam("Animation/Drum/static_", 50, 2.0f, 8); }
    }

    [Collection("3 Game")]
    public class CLiveTests
    {
        /// <summary>
        /// From the main menu, both pads join the mode, step right to their instruments and
        /// confirm them.
        /// </summary>
        internal static void JoinAndChoose(EGameMode a_eMode, EInstrument a_eInstrument0, EInstrument a_eInstrument1)
        {
            CGameTests.ReachMainMenu();
            // Studio is the entry one below where the main menu starts.
            if (a_eMode == EGameMode.Studio)
                CTestGame.Press(0, Buttons.DPadDown);
            // A on the main menu opens the controller choice with pad 0 joined.
            CTestGame.Press(0, Buttons.A);
            CTestGame.WaitFor(() => CTestGame.Top<CMenuChooseController>() != null && CTestGame.Top<CMenuChooseController>().MenuState == EMenuState.Active);
            // Pad 1 joins by pressing Start.
            CTestGame.Press(1, Buttons.Start);
            EInstrument[] aWanted = { a_eInstrument0, a_eInstrument1 };
            for (int iPad = 0; iPad < 2; iPad++)
            {
                // Each press of Right steps this pad to the next instrument until the manager
                // reports the wanted one.
                while (CGame.m_ControllerManager.GetInstrumentType(iPad) != aWanted[iPad])
                    CTestGame.Press(iPad, Buttons.DPadRight);
                CTestGame.Press(iPad, Buttons.A);
            }
        }

        internal static T Field<T>(object a_Object, Type a_Type, string a_strName)
        {
            // Reads a private instance field declared on a_Type; reflection with these flags does
            // not return private fields of a base class, so callers pass the declaring type. A
            // wrong name makes GetField return null and throw on GetValue.
            return (T)a_Type.GetField(a_strName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(a_Object);
        }

        internal static bool AnySoundPlaying(CInstrument a_Instrument)
        {
            // Empty sound slots are skipped.
            return Field<CSoundInstance[]>(a_Instrument, typeof(CInstrument), "m_aSounds").Any(s => s != null && s.IsPlaying());
        }

        /// <summary>
        /// Builds an instrument for pad one as the controller manager does, on top of a menu that
        /// keeps the input from the main menu.
        /// </summary>
        internal static CInstrument Build(EInstrument a_eInstrument)
        {
            CGameTests.ReachMainMenu();
            CInstrument instrument = null;
            CTestGame.Run(() =>
            {
                // The test menu takes the input so the pad presses below never act on the main
                // menu.
                CGame.m_MenuMgr.AddMenu(new CTestMenu(0, 0, false), PlayerIndex.One);
                // The class name is built from the enum value, for example EInstrument.Guitar
                // gives MyBand.CGuitar, and its public constructor taking a pad, a position and a
                // flag is called.
                instrument = (CInstrument)Activator.CreateInstance(typeof(CGame).Assembly.GetType("MyBand.C" + a_eInstrument), BindingFlags.Public | BindingFlags.Instance, null, new object[] { PlayerIndex.One, Vector2.Zero, true }, null);
                instrument.Start();
            });
            return instrument;
        }

        /// <summary>
        /// Sets the pad for the next frame, then updates the instrument on it.
        /// </summary>
        internal static void Play(CInstrument a_Instrument, params Buttons[] a_aDown)
        {
            CTestGame.Run(() =>
            {
                // Every listed button is written each time, so one not passed is released; this
                // makes a press last a single frame unless it is passed again.
                foreach (Buttons button in new[] { Buttons.A, Buttons.B, Buttons.X, Buttons.Y, Buttons.RightShoulder, Buttons.DPadDown, Buttons.DPadUp })
                    CTestGame.m_Pads.SetButton(0, button, a_aDown.Contains(button));
            });
            // The update runs in its own step, after the pad state is set.
            CTestGame.Run(() => a_Instrument.Update(CGame.m_TimeManager));
        }

        [Theory]
        [InlineData(EInstrument.Guitar)]
        [InlineData(EInstrument.Bass)]
        [InlineData(EInstrument.Zither)]
        [InlineData(EInstrument.Shehnai)]
        [InlineData(EInstrument.Violin)]
        [InlineData(EInstrument.Harp)]
        [InlineData(EInstrument.Biniou)]
        [InlineData(EInstrument.Drum)]
        [InlineData(EInstrument.Tabla)]
        public void EveryInstrumentPlaysAnimatesAndBurstsFromThePadAndReplaysFromARecorder(EInstrument a_eInstrument)
        {
            CInstrument instrument = Build(a_eInstrument);
            // Strummed instruments need a fret held plus the strum on DPadDown; the drum and tabla
            // play from a single button.
            bool bStrummed = a_eInstrument != EInstrument.Drum && a_eInstrument != EInstrument.Tabla;
            Assert.Equal(0, Field<int>(instrument, typeof(CInstrument), "m_iCurAnimIndex"));
            Play(instrument);
            // No button, no note.
            Assert.False(instrument.Played);
            Play(instrument, bStrummed ? new[] { Buttons.A, Buttons.DPadDown } : new[] { Buttons.A });
            Assert.True(instrument.Played);
            Assert.True(AnySoundPlaying(instrument));
            Assert.NotEqual(0, Field<int>(instrument, typeof(CInstrument), "m_iCurAnimIndex"));
            Play(instrument);
            // Played holds only on the frame a note starts, not while it is held.
            Assert.False(instrument.Played);
            CParticleEmitter2D[] aEmitters = Field<CParticleEmitter2D[]>(instrument, typeof(CInstrument), "m_aParticle");
            // At least one of the instrument's emitters must have launched a particle.
            Assert.Contains(aEmitters, e => Enumerable.Range(0, e.GetParticleNb()).Any(i => e.GetParticle(i).IsLaunched()));
            // Forty idle updates let the play animation finish and return to the idle index 0.
            for (int i = 0; i < 40; i++)
                Play(instrument);
            Assert.Equal(0, Field<int>(instrument, typeof(CInstrument), "m_iCurAnimIndex"));

            // Playback built from a recorder of this instrument must be the same instrument class.
            CInstrument playBack = CController.CreateInstrumentPlayBack(new CRecorder(instrument));
            Assert.Equal(instrument.GetType(), playBack.GetType());
            // Built this way, each instrument's quad is 0.6 by 1.1.
            Assert.Equal(new Vector2(0.6f, 1.1f), QuadSize(instrument));
            CTestGame.Run(() => instrument.UnloadContent());
            CGameTests.ReachMainMenu();
        }

        static Vector2 QuadSize(CInstrument a_Instrument)
        {
            // Reads the private size of the instrument's private quad.
            return Field<Vector2>(Field<CRenderable2DQuad>(a_Instrument, typeof(CInstrument), "m_RenderableQuad"), typeof(CRenderable2DQuad), "m_v2Size");
        }

        [Fact]
        public void AnInstrumentGivenASizeIsDrawnAtThatSize()
        {
            CGameTests.ReachMainMenu();
            CInstrument instrument = null;
            CTestGame.Run(() => instrument = new CSizedInstrument());
            Assert.Equal(new Vector2(0.2f, 0.4f), QuadSize(instrument));
            CTestGame.Run(() => instrument.UnloadContent());
        }

        [Fact]
        public void ChoosingWrapsAroundAndWaitsForEveryJoinedPlayerOnly()
        {
            CGameTests.ReachMainMenu();
            CTestGame.Press(0, Buttons.A);
            CTestGame.WaitFor(() => CTestGame.Top<CMenuChooseController>() != null && CTestGame.Top<CMenuChooseController>().MenuState == EMenuState.Active);
            CControllerManager manager = CGame.m_ControllerManager;
            // Only pad 0 has joined so far.
            Assert.Equal(1, manager.CountNbPlayer());
            CTestGame.Press(0, Buttons.DPadLeft);
            // Left from Guitar wraps round to Biniou, and Right comes back to Guitar.
            Assert.Equal(EInstrument.Biniou, manager.GetInstrumentType(0));
            CTestGame.Press(0, Buttons.DPadRight);
            Assert.Equal(EInstrument.Guitar, manager.GetInstrumentType(0));
            CTestGame.Press(0, Buttons.A);
            // With only one player joined, the single confirmed choice completes the choice.
            Assert.True(manager.IsAllInstrumentChosen());
            CTestGame.Press(1, Buttons.Start);
            Assert.Equal(2, manager.CountNbPlayer());
            // The newly joined player's unconfirmed choice makes the choice incomplete again.
            Assert.False(manager.IsAllInstrumentChosen());
            CTestGame.Press(1, Buttons.A);
            Assert.True(manager.IsAllInstrumentChosen());

            // Back leaves only once the main player's choice is undone.
            CTestGame.Press(0, Buttons.B);
            Assert.NotNull(CTestGame.Top<CMenuChooseController>());
            // With pad 0's choice undone, a second B leaves for the main menu.
            CTestGame.Press(0, Buttons.B);
            CTestGame.WaitFor(() => CTestGame.Top<CMenuMain>() != null);

            // Two pads that join in the same frame take the next two profile slots.
            try
            {
                CTestGame.Run(() =>
                {
                    // Profile slot 0 is given pad Three, so pads One and Two must land in the
                    // following slots.
                    CProfileManager.SetPlayerIndex(0, PlayerIndex.Three);
                    manager.Reset(true);
                    CTestGame.m_Pads.SetButton(0, Buttons.Start, true);
                    CTestGame.m_Pads.SetButton(1, Buttons.Start, true);
                });
                // Releasing in the next step makes the presses single-frame.
                CTestGame.Run(() =>
                {
                    CTestGame.m_Pads.SetButton(0, Buttons.Start, false);
                    CTestGame.m_Pads.SetButton(1, Buttons.Start, false);
                });
                // One frame for the manager to act on the joins.
                CTestGame.Frames(1);
                // Slot 0 keeps Three, and the two pads fill slots 1 and 2 in pad order.
                Assert.Equal(new[] { PlayerIndex.Three, PlayerIndex.One, PlayerIndex.Two }, new[] { 0, 1, 2 }.Select(CProfileManager.GetPlayerIndex));
            }
            finally
            {
                CTestGame.Run(() =>
                {
                    // Restores slot 0 to pad One and resets the manager so later tests see the
                    // usual mapping, even when an assertion fails.
                    CProfileManager.SetPlayerIndex(0, PlayerIndex.One);
                    manager.Reset(true);
                });
            }
        }

        internal static CSoundInstance Sound(CInstrument a_Instrument, EGuitarSound a_eSound)
        {
            // The sound array is indexed by the EGuitarSound value.
            return Field<CSoundInstance[]>(a_Instrument, typeof(CInstrument), "m_aSounds")[(int)a_eSound];
        }

        [Fact]
        public void GuitarNotesNeedAStrumOrAHammerOnAndTwoFretsMakeASharp()
        {
            CInstrument guitar = Build(EInstrument.Guitar);
            Play(guitar, Buttons.A);
            // Holding the green fret over two frames, without a strum, plays nothing.
            Play(guitar, Buttons.A);
            Assert.False(guitar.Played);
            Play(guitar, Buttons.A, Buttons.DPadDown);
            // The strum with the fret held plays its note.
            Assert.True(Sound(guitar, EGuitarSound.Sound1).IsPlaying());

            // Red pressed within 0.2 s while Green is held: a hammer-on of the sharp between them.
            Play(guitar, Buttons.A);
            Play(guitar, Buttons.A, Buttons.B);
            Assert.True(guitar.Played);
            Assert.True(Sound(guitar, EGuitarSound.Sound1Diese).IsPlaying());
            Assert.True(Sound(guitar, EGuitarSound.Sound1).IsFadingOut());

            // Releasing a fret of the sharp lets it fade out.
            Play(guitar, Buttons.B);
            Assert.True(Sound(guitar, EGuitarSound.Sound1Diese).IsFadingOut());

            // Past the hammer-on window, a new fret plays nothing without a strum.
            for (int i = 0; i < 20; i++)
                Play(guitar, Buttons.B);
            Play(guitar, Buttons.B, Buttons.Y);
            Assert.False(guitar.Played);
            // Yellow added without a strum leaves its sound silent.
            Assert.False(Sound(guitar, EGuitarSound.Sound3).IsPlaying());
            CTestGame.Run(() => guitar.UnloadContent());
            CGameTests.ReachMainMenu();
        }

        [Fact]
        public void DrumPlaysOnTheStrikeOnly()
        {
            CInstrument drum = Build(EInstrument.Drum);
            Play(drum, Buttons.X);
            // The first frame of the strike plays.
            Assert.True(drum.Played);
            Play(drum, Buttons.X);
            // Keeping the button held does not play again.
            Assert.False(drum.Played);
            Play(drum);
            // Released for a frame and struck again, it plays once more.
            Play(drum, Buttons.X);
            Assert.True(drum.Played);
            CTestGame.Run(() => drum.UnloadContent());
            CGameTests.ReachMainMenu();
        }

        [Fact]
        public void LosingTheFirstPadPausesTheConcertAndLeavesTheChoice()
        {
            JoinAndChoose(EGameMode.Live, EInstrument.Guitar, EInstrument.Drum);
            // Cleared so the how-to does not open over the concert.
            CSaveManager.m_bFirstTimePlaying = false;
            // With both instruments confirmed, A starts the concert.
            CTestGame.Press(0, Buttons.A);
            CTestGame.WaitFor(() => CTestGame.Top<CMenuConcert>() != null && !CGame.IsPaused() && CTestGame.Top<CMenuConcert>().MenuState == EMenuState.Active);
            // Losing the first pad pauses the game and puts the pause menu last.
            CTestGame.Run(() => CTestGame.m_Pads.Detach(0));
            CTestGame.WaitFor(() => CGame.IsPaused() && CTestGame.Last() is CMenuPause);
            CTestGame.Run(() => CTestGame.m_Pads.Attach(0));
            // Waits until the pad is back and the last menu has finished its transition.
            CTestGame.WaitFor(() => CProfileManager.IsPadConnected(0) && CTestGame.Last().MenuState == EMenuState.Active);
            // Signing in again reloaded the profile; without a saved one the how-to would open.
            CSaveManager.m_bFirstTimePlaying = false;
            // A picks the pause menu's first entry, which resumes.
            CTestGame.Press(0, Buttons.A);
            CTestGame.WaitFor(() => !CGame.IsPaused());

            CGameTests.ReachMainMenu();
            CTestGame.Press(0, Buttons.A);
            CTestGame.WaitFor(() => CTestGame.Top<CMenuChooseController>() != null && CTestGame.Top<CMenuChooseController>().MenuState == EMenuState.Active);
            // Losing the first pad during the choice goes back to the main menu.
            CTestGame.Run(() => CTestGame.m_Pads.Detach(0));
            CTestGame.WaitFor(() => CTestGame.Top<CMenuMain>() != null);
            CTestGame.Run(() => CTestGame.m_Pads.Attach(0));
            CTestGame.WaitFor(() => CProfileManager.IsPadConnected(0));
            // Leaves the game at the main menu for the next test.
            CGameTests.ReachMainMenu();
        }

        [Fact]
        public void PlayersJoinChooseInstrumentsAndReachTheConcert()
        {
            JoinAndChoose(EGameMode.Live, EInstrument.Drum, EInstrument.Biniou);
            // As when no profile was found for the main player.
            CSaveManager.m_bFirstTimePlaying = true;
            CControllerManager manager = CGame.m_ControllerManager;
            // Both pads have joined, with their instruments confirmed in pad order.
            Assert.Equal(2, manager.CountNbPlayer());
            Assert.Equal(EInstrument.Drum, manager.GetInstrumentType(0));
            Assert.Equal(EInstrument.Biniou, manager.GetInstrumentType(1));
            Assert.True(manager.IsAllInstrumentChosen());
            CTestGame.Press(0, Buttons.B);
            // B undoes pad 0's confirmation, so the choice is incomplete again.
            Assert.False(manager.IsAllInstrumentChosen());
            CTestGame.Press(0, Buttons.A);
            // The first A confirms again, the second starts the concert.
            CTestGame.Press(0, Buttons.A);
            CTestGame.WaitFor(() => CTestGame.Top<CMenuConcert>() != null);
            // The manager has built the instrument class for each chosen value.
            Assert.IsType<CDrum>(manager.GetInstrument(0));
            Assert.IsType<CBiniou>(manager.GetInstrument(1));

            // The first time, the how-to opens over the paused concert; play resumes when it closes.
            CTestGame.WaitForActive<CMenuHowToStudio>();
            Assert.True(CGame.IsPaused());
            CTestGame.Press(0, Buttons.B);
            CTestGame.WaitFor(() => !CGame.IsPaused() && CTestGame.Top<CMenuConcert>().MenuState == EMenuState.Active);

            // The crowd cheers up to its ceiling while the drum is struck, and drains after.
            CMenuConcert concert = CTestGame.Top<CMenuConcert>();
            // The crowd's happiness is a private field, read each time the lambda is called.
            Func<float> happiness = () => Field<float>(concert, typeof(CMenuConcert), "m_fSpectatorHappinessCalculator");
            for (int i = 0; i < 40; i++)
                CTestGame.Press(0, Buttons.A);
            // Forty drum strikes bring the happiness up to its ceiling, just under or at 15.
            Assert.InRange(happiness(), 14.9f, 15.0f);
            CTestGame.Frames(30);
            // Thirty frames without a strike drain it by roughly one.
            Assert.InRange(happiness(), 13.5f, 14.5f);

            // Start pauses and opens the pause menu; its first entry resumes.
            CTestGame.Press(0, Buttons.Start);
            CTestGame.WaitForActive<CMenuPause>();
            Assert.True(CGame.IsPaused());
            float fPaused = happiness();
            CTestGame.Frames(10);
            // While paused the value does not move at all.
            Assert.Equal(fPaused, happiness());
            CTestGame.Press(0, Buttons.A);
            CTestGame.WaitFor(() => !CGame.IsPaused() && !CGame.m_MenuMgr.GetMenus().OfType<CMenuPause>().Any());

            // How to play turns its pages with Left, Right and A, and B closes it.
            CTestGame.Press(0, Buttons.Start);
            CTestGame.WaitForActive<CMenuPause>();
            // The second pause entry opens the how-to.
            CTestGame.Press(0, Buttons.DPadDown);
            CTestGame.Press(0, Buttons.A);
            CTestGame.WaitFor(() => CTestGame.Last() is CMenuHowToStudio);
            CMenuHowToStudio howTo = (CMenuHowToStudio)CTestGame.Last();
            // The page index is declared on CMenuHowToConcert, so the field is looked up there for
            // this how-to.
            Func<int> page = () => Field<int>(howTo, typeof(CMenuHowToConcert), "m_iCurrentPage");
            CTestGame.Press(0, Buttons.DPadRight);
            Assert.Equal(1, page());
            CTestGame.Press(0, Buttons.DPadLeft);
            CTestGame.Press(0, Buttons.DPadLeft);
            // From page 1, two Lefts step to 0 and then wrap to the last page, 5.
            Assert.Equal(5, page());
            CTestGame.Press(0, Buttons.A);
            // A steps forward from the last page and wraps to the first.
            Assert.Equal(0, page());
            CTestGame.Press(0, Buttons.B);
            CTestGame.WaitForActive<CMenuPause>();

            // Quitting asks first, then unloads the instruments and goes back to the main menu.
            CTestGame.Press(0, Buttons.DPadDown);
            // The third pause entry quits, after a message box asks.
            CTestGame.Press(0, Buttons.A);
            CTestGame.WaitForActive<CMenuMessageBox>();
            // A confirms the message box.
            CTestGame.Press(0, Buttons.A);
            CTestGame.WaitFor(() => CTestGame.Top<CMenuMain>() != null && CTestGame.Top<CMenuMain>().MenuState == EMenuState.Active);
            Assert.False(CGame.IsPaused());
            Assert.Null(manager.GetInstrument(0));
            // Quitting has unloaded both instruments, so the manager holds none.
            Assert.Null(manager.GetInstrument(1));
        }
    }
}
