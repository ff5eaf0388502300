/*
 * Exercises studio mode end to end. It checks that a take recorded from held pad buttons plays its
 * notes back at the same spacing, and that the metronome ticks at its tempo. It also covers the
 * tracks menu playing, muting and deleting a take, and the pause menu's tempo bounds, instrument
 * change and quit. The last test checks that takes survive a save and load through their text
 * format. ReachStudio must run before RecordTwoNotes, which assumes pad 0 holds the guitar, pad 1
 * the drum and the record manager is idle. Private fields are read through CLiveTests.Field.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using SoulEngine.Services;
using Xunit;

namespace MyBand.Tests
{
    [Collection("3 Game")]
    public class CStudioTests
    {
        /// <summary>
        /// Pad one plays the guitar and pad two the drum in the studio, the how-to closed.
        /// </summary>
        internal static CMenuStudio ReachStudio()
        {
            CLiveTests.JoinAndChoose(EGameMode.Studio, EInstrument.Guitar, EInstrument.Drum);
            CTestGame.Press(0, Buttons.A);
            // The studio may be topped by its how-to menu, so this waits only for a studio menu to
            // exist and for the top menu to be active.
            CTestGame.WaitFor(() => CGame.m_MenuMgr.GetMenus().OfType<CMenuStudio>().Any() && CTestGame.Last().MenuState == EMenuState.Active);
            // The how-to is closed only when it is shown, and the wait then lasts until the game
            // is unpaused with the studio on top.
            if (CTestGame.Last() is CMenuHowToStudio)
            {
                CTestGame.Press(0, Buttons.B);
                CTestGame.WaitFor(() => !CGame.IsPaused() && CTestGame.Last() is CMenuStudio);
            }
            // The takes of a profile loaded on the way are set aside.
            CTestGame.Run(() => CGame.m_RecordManager = new CRecordManager());
            CTestGame.Frames(2);
            return (CMenuStudio)CTestGame.Last();
        }

        /// <summary>
        /// Reads the manager's private list of playback instruments; the tests expect one entry per
        /// stored take, in the same order.
        /// </summary>
        static List<CInstrument> PlayBackInstruments(CRecordManager a_Manager)
        {
            return CLiveTests.Field<List<CInstrument>>(a_Manager, typeof(CRecordManager), "m_lInstrumentRecorded");
        }

        /// <summary>
        /// Sets A, X and DPadDown each down or up in one pass, leaving other buttons untouched,
        /// then waits a_iFrames - 1 more frames so the state lasts a_iFrames frames in all. For
        /// example, Hold(0, {A}, 10) keeps A held for 10 frames, and an a_iFrames of 1 adds no
        /// extra frames.
        /// </summary>
        static void Hold(int a_iPad, Buttons[] a_aDown, int a_iFrames)
        {
            CTestGame.Run(() =>
            {
                foreach (Buttons button in new[] { Buttons.A, Buttons.X, Buttons.DPadDown })
                    CTestGame.m_Pads.SetButton(a_iPad, button, a_aDown.Contains(button));
            });
            CTestGame.Frames(a_iFrames - 1);
        }

        /// <summary>
        /// Records a take of pad one's guitar note and pad two's drum strike, 16 frames apart.
        /// </summary>
        internal static void RecordTwoNotes()
        {
            // DPadLeft toggles recording: this press starts a take and the one at the end stops
            // it.
            CTestGame.Press(0, Buttons.DPadLeft);
            Assert.Equal(ERecordManagerState.Recording, CGame.m_RecordManager.GetState());
            // Timing of the take: 10 idle frames, so the guitar note falls on frame 10. A is held
            // 11 frames in all and 5 idle frames follow, putting the drum strike at frame 10 + 1 +
            // 10 + 5 = 26, which is 16 frames after the guitar.
            Hold(0, new Buttons[0], 10);
            Hold(0, new[] { Buttons.A, Buttons.DPadDown }, 1);
            Hold(0, new[] { Buttons.A }, 10);
            Hold(0, new Buttons[0], 5);
            Hold(1, new[] { Buttons.X }, 1);
            Hold(1, new Buttons[0], 10);
            CTestGame.Press(0, Buttons.DPadLeft);
            Assert.Equal(ERecordManagerState.Idle, CGame.m_RecordManager.GetState());
        }

        [Fact]
        public void TakesRecordedFromThePadsPlayBackTheSameNotesAtTheSameTimes()
        {
            ReachStudio();
            RecordTwoNotes();
            List<CRecorder> vTakes = CGame.m_RecordManager.GetListRecorderStored();
            // The takes are stored guitar first, then drum, matching the pads' order.
            Assert.Equal(new[] { EInstrument.Guitar, EInstrument.Drum }, vTakes.Select(t => t.GetInstrumentType()));

            // Play plays both takes from the start through their playback instruments.
            CInstrument guitar = PlayBackInstruments(CGame.m_RecordManager)[0];
            CInstrument drum = PlayBackInstruments(CGame.m_RecordManager)[1];
            CTestGame.Press(0, Buttons.DPadRight);
            Assert.Equal(ERecordManagerState.Playing, CGame.m_RecordManager.GetState());
            // -1 means not yet heard; the loop notes the first of 40 frames on which each sound is
            // playing.
            int iGuitarFrame = -1, iDrumFrame = -1;
            for (int i = 0; i < 40; i++)
            {
                CTestGame.Run(() =>
                {
                    if (iGuitarFrame < 0 && CLiveTests.Sound(guitar, EGuitarSound.Sound1).IsPlaying())
                        iGuitarFrame = i;
                    if (iDrumFrame < 0 && CLiveTests.Field<CSoundInstance[]>(drum, typeof(CInstrument), "m_aSounds")[(int)EDrumSound.Tom].IsPlaying())
                        iDrumFrame = i;
                });
            }
            // The guitar was recorded on frame 10 and the drum 16 frames later, so each check
            // allows a frame or so either way.
            Assert.InRange(iGuitarFrame, 9, 13);
            Assert.InRange(iDrumFrame - iGuitarFrame, 15, 17);
            CTestGame.Press(0, Buttons.DPadRight);
            Assert.Equal(ERecordManagerState.Idle, CGame.m_RecordManager.GetState());

            // A take in which nothing was played is dropped.
            CTestGame.Press(0, Buttons.DPadLeft);
            // Recording starts and stops with 10 frames of no input, and the count staying at 2
            // shows the empty take was not kept.
            CTestGame.Frames(10);
            CTestGame.Press(0, Buttons.DPadLeft);
            Assert.Equal(2, CGame.m_RecordManager.GetListRecorderStored().Count);
        }
    
        [Fact]
        public void MetronomeTicksAtTheSetTempo()
        {
            // Each tempo gets a fresh metronome, updated 120 times by 1/60 s inside the game,
            // which is two seconds of sixty updates per second.
            CGameTests.ReachMainMenu();
            foreach (float fBpm in new[] { 120.0f, 60.0f })
            {
                CMetronome metronome = new CMetronome(fBpm);
                List<int> vTicks = new List<int>();
                CTestGame.Run(() =>
                {
                    metronome.LoadContent();
                    for (int i = 0; i < 120; i++)
                    {
                        metronome.Update(1.0f / 60);
                        if (metronome.GetBipped())
                            vTicks.Add(i);
                    }
                });
                // A tick on the first update, then one a period apart, give or take a frame.
                int iPeriod = (int)(3600 / fBpm);
                Assert.Equal(120 / iPeriod, vTicks.Count);
                for (int i = 0; i < vTicks.Count; i++)
                    Assert.InRange(vTicks[i], i * iPeriod, i * iPeriod + 1);
            }
        }

        [Fact]
        public void TracksPlayAloneMuteAndDeleteATake()
        {
            ReachStudio();
            RecordTwoNotes();
            List<CRecorder> vTakes = CGame.m_RecordManager.GetListRecorderStored();
            CRecorder guitarTake = vTakes[0];

            // Select, the Back button, opens the tracks; A on a row's play button plays its take.
            CTestGame.Press(0, Buttons.Back);
            CTestGame.WaitForActive<CMenuTracks>();
            // The tracks menu pauses the game, and the first A plays only the guitar take, leaving
            // the drum take not playing.
            Assert.True(CGame.IsPaused());
            CTestGame.Press(0, Buttons.A);
            Assert.Equal(ERecorderState.Playing, guitarTake.GetState());
            Assert.NotEqual(ERecorderState.Playing, vTakes[1].GetState());
            CTestGame.Press(0, Buttons.A);
            CTestGame.Frames(2);

            // Right moves to mute: A mutes the take, so the next playback skips it.
            CTestGame.Press(0, Buttons.DPadRight);
            CTestGame.Press(0, Buttons.A);
            Assert.True(guitarTake.Mute);
            // The guitar take is stopped by hand so that its Idle state afterwards shows the
            // studio's playback skipped it.
            guitarTake.Stop();
            CTestGame.Press(0, Buttons.B);
            CTestGame.WaitFor(() => CTestGame.Last() is CMenuStudio && !CGame.IsPaused());
            // DPadRight in the studio starts playback of all takes; only the unmuted drum take
            // plays, and the second DPadRight stops it.
            CTestGame.Press(0, Buttons.DPadRight);
            Assert.Equal(ERecorderState.Idle, guitarTake.GetState());
            Assert.Equal(ERecorderState.Playing, vTakes[1].GetState());
            CTestGame.Press(0, Buttons.DPadRight);

            // Delete removes the take from the stored ones.
            CTestGame.Press(0, Buttons.Back);
            CTestGame.WaitForActive<CMenuTracks>();
            // Two moves right from the row's play button pass mute and reach delete.
            CTestGame.Press(0, Buttons.DPadRight);
            CTestGame.Press(0, Buttons.DPadRight);
            CTestGame.Press(0, Buttons.A);
            Assert.Equal(new[] { EInstrument.Drum }, CGame.m_RecordManager.GetListRecorderStored().Select(t => t.GetInstrumentType()));
            CTestGame.Press(0, Buttons.B);
            CTestGame.WaitFor(() => CTestGame.Last() is CMenuStudio && !CGame.IsPaused());
        }

        [Fact]
        public void StudioPauseMenuSetsTheTempoChangesInstrumentKeepingTheTakesAndQuits()
        {
            ReachStudio();
            RecordTwoNotes();
            float fBpm = CMenuStudio.m_fBpm;

            // Metronome, the fifth entry: Up held raises the tempo by tens up to its bound.
            CTestGame.Press(0, Buttons.Start);
            CTestGame.WaitForActive<CMenuPauseStudio>();
            // Its entries are as tall as the size it gives them.
            Assert.Equal(0.15f, CLiveTests.Field<List<CMenuEntry>>(CTestGame.Last(), typeof(CMenuScreen), "m_lMenuEntries")[0].GetHeight());
            // Four moves down from the first entry reach the fifth, the Metronome.
            for (int i = 0; i < 4; i++)
                CTestGame.Press(0, Buttons.DPadDown);
            CTestGame.Press(0, Buttons.A);
            CTestGame.WaitFor(() => CTestGame.Last() is CMenuMetronome);
            // Holding Up for 10 frames raises the tempo by exactly one step of 10.
            CTestGame.Run(() => CTestGame.m_Pads.SetButton(0, Buttons.DPadUp, true));
            CTestGame.Frames(10);
            CTestGame.Run(() => CTestGame.m_Pads.SetButton(0, Buttons.DPadUp, false));
            Assert.Equal(fBpm + 10, CMenuStudio.m_fBpm);
            // From 390, a minute's worth of frames held up stops at 400, the upper bound; from 10,
            // held down it stops at 0.
            CMenuStudio.m_fBpm = 390;
            CTestGame.Run(() => CTestGame.m_Pads.SetButton(0, Buttons.DPadUp, true));
            CTestGame.Frames(60);
            CTestGame.Run(() => CTestGame.m_Pads.SetButton(0, Buttons.DPadUp, false));
            Assert.Equal(400, CMenuStudio.m_fBpm);
            CMenuStudio.m_fBpm = 10;
            CTestGame.Run(() => CTestGame.m_Pads.SetButton(0, Buttons.DPadDown, true));
            CTestGame.Frames(60);
            CTestGame.Run(() => CTestGame.m_Pads.SetButton(0, Buttons.DPadDown, false));
            Assert.Equal(0, CMenuStudio.m_fBpm);
            // m_fBpm is static, so the tempo is put back for the rest of the test and for other
            // tests.
            CMenuStudio.m_fBpm = fBpm;
            CTestGame.Press(0, Buttons.B);
            CTestGame.WaitForActive<CMenuPauseStudio>();

            // Change instrument goes back to the choice in studio mode and keeps the takes.
            CTestGame.Press(0, Buttons.DPadDown);
            CTestGame.Press(0, Buttons.A);
            CTestGame.WaitForActive<CMenuChooseController>();
            Assert.Equal(EGameMode.StudioChooseController, CGame.m_eGameMode);
            CTestGame.Press(0, Buttons.A);
            CTestGame.Press(1, Buttons.A);
            CTestGame.Press(0, Buttons.A);
            CTestGame.WaitForActive<CMenuStudio>();
            // The two takes recorded before the change are still stored afterwards.
            Assert.Equal(2, CGame.m_RecordManager.GetListRecorderStored().Count);

            // Quit, the last entry, asks first, then saves the profile and goes to the main menu.
            CTestGame.Press(0, Buttons.Start);
            CTestGame.WaitForActive<CMenuPauseStudio>();
            // A single Up from the top wraps to the last entry, Quit.
            CTestGame.Press(0, Buttons.DPadUp);
            CTestGame.Press(0, Buttons.A);
            CTestGame.WaitForActive<CMenuMessageBox>();
            CTestGame.Press(0, Buttons.A);
            CTestGame.WaitFor(() => CTestGame.Last() is CMenuMain);
            // Leaving for the main menu clears pad 0's instrument and unpauses the game.
            Assert.Null(CGame.m_ControllerManager.GetInstrument(0));
            Assert.False(CGame.IsPaused());
        }

        [Fact]
        public void ATakeRoundTripsThroughItsTextFormat()
        {
            ReachStudio();
            RecordTwoNotes();
            CRecordManager saved = CGame.m_RecordManager;
            // The drum take is muted so the saved text has to carry the mute flag through the
            // round trip.
            saved.GetListRecorderStored()[1].Mute = true;
            MemoryStream stream = new MemoryStream();
            StreamWriter writer = new StreamWriter(stream);
            // Save runs inside the game, and the writer is flushed afterwards so the stream holds
            // all the text.
            CTestGame.Run(() => saved.Save(writer));
            writer.Flush();
            string strSaved = System.Text.Encoding.UTF8.GetString(stream.ToArray());

            CRecordManager loaded = new CRecordManager();
            // Loading the saved bytes and saving again must reproduce the exact same text, with
            // mute flags and playback instruments intact.
            CTestGame.Run(() => loaded.Load(new StreamReader(new MemoryStream(stream.ToArray()))));
            MemoryStream again = new MemoryStream();
            StreamWriter writerAgain = new StreamWriter(again);
            CTestGame.Run(() => loaded.Save(writerAgain));
            writerAgain.Flush();
            Assert.Equal(strSaved, System.Text.Encoding.UTF8.GetString(again.ToArray()));
            Assert.Equal(new[] { false, true }, loaded.GetListRecorderStored().Select(t => t.Mute));
            Assert.Equal(2, PlayBackInstruments(loaded).Count);

            // A take of no known instrument keeps its place with no playback instrument, so the
            // other take is still removed with its own and the manager plays the rest.
            string[] aLines = strSaved.Split('\n');
            // Overwriting the second line with 0 leaves the first take with no known instrument,
            // while the drum take loads normally.
            aLines[1] = "0";
            CRecordManager unknown = new CRecordManager();
            CTestGame.Run(() => unknown.Load(new StreamReader(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(string.Join("\n", aLines))))));
            CRecorder drumTake = unknown.GetListRecorderStored()[1];
            CTestGame.Run(() =>
            {
                // Removing the drum take also removes its playback instrument, leaving only the
                // first take's null entry. Play and Update then run over that null entry with it
                // still in place.
                unknown.RemoveRecorderStored(drumTake);
                unknown.Play();
                unknown.Update(0.1f);
            });
            Assert.Equal(new CInstrument[] { null }, PlayBackInstruments(unknown));
        }
    }
}
