/*
 * Drives the running game through the studio pause menu with simulated pad presses, answers each
 * Guide prompt by feeding lines to Console input, and checks the song and profile files written
 * under the test save root. SelectPauseEntry opens the pause menu and picks an entry. SaveSong
 * queues the answers, picks the save entry and waits for the prompts to close. The tests then
 * compare the stored takes, the tempo and the files on disk, or call CSaveManager directly.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Xunit;

namespace MyBand.Tests
{
    [Collection("3 Game")]
    public class CSaveTests
    {
        static string SongFolder()
        {
            return Path.Combine(CTestGame.m_strSaveRoot, "MyBandSongs");
        }

        /// <summary>
        /// Opens the studio pause menu and selects its entry of that index.
        /// </summary>
        static void SelectPauseEntry(int a_iEntry)
        {
            CTestGame.Press(0, Buttons.Start);
            CTestGame.WaitForActive<CMenuPauseStudio>();
            // Entries are counted from the top one; as used here, 2 saves, 3 opens the file
            // manager and 6 quits.
            for (int i = 0; i < a_iEntry; i++)
                CTestGame.Press(0, Buttons.DPadDown);
            CTestGame.Press(0, Buttons.A);
        }

        /// <summary>
        /// Saves the song through the pause menu, answering the Guide's questions on the console.
        /// </summary>
        static void SaveSong(params string[] a_aAnswers)
        {
            // Each answer ends with a newline, so every prompt reads exactly one line; with no
            // answers the reader is empty, which the end of the first test treats as cancelling
            // the keyboard.
            Console.SetIn(new StringReader(a_aAnswers.Length == 0 ? "" : string.Join(Environment.NewLine, a_aAnswers) + Environment.NewLine));
            SelectPauseEntry(2);
            // Without answers the studio never comes back, so the wait then ends as soon as the
            // Guide is hidden.
            CTestGame.WaitFor(() => !Guide.IsVisible && ((CTestGame.Last() is CMenuStudio && !CGame.IsPaused()) || a_aAnswers.Length == 0));
        }

        [Fact]
        public void SongsAreSavedByNameOverwrittenOnlyWhenAskedLoadedAndDeleted()
        {
            if (Directory.Exists(SongFolder()))
                Directory.Delete(SongFolder(), true);
            CStudioTests.ReachStudio();
            CStudioTests.RecordTwoNotes();
            // Tempo 90 here and 100 later let the loaded tempo show which file was read.
            CMenuStudio.m_fBpm = 90;

            SaveSong("My Song!");
            // The expected listing shows the first name stored as My_Song_; saving under that name
            // again meets a taken name, and the answers 2 and then Other store this save as Other.
            SaveSong("My_Song_", "2", "Other");
            Assert.Equal(new[] { "My_Song_", "Other" }, Directory.GetFiles(SongFolder()).Select(Path.GetFileName).OrderBy(n => n));
            CMenuStudio.m_fBpm = 100;
            // An empty second answer lets the save replace Other, which the tempo 100 at the start
            // of a line in the file confirms.
            SaveSong("Other", "");
            Assert.Contains("\n100", File.ReadAllText(Path.Combine(SongFolder(), "Other")).Replace("\r", ""));

            // Loading replaces the takes and the tempo with the song's.
            CGame.m_RecordManager.GetListRecorderStored().Clear();
            SelectPauseEntry(3);
            CTestGame.WaitForActive<CMenuFileManager>();
            CTestGame.Frames(2);
            // A loads the first listed file and the listing order is not assumed, so its name is
            // kept and decides which tempo is expected below.
            string strFirst = CLiveTests.Field<FileInfo[]>(CTestGame.Last(), typeof(CMenuFileManager), "m_aFiles")[0].Name;
            CTestGame.Press(0, Buttons.A);
            CTestGame.WaitFor(() => CTestGame.Last() is CMenuStudio && !CGame.IsPaused());
            Assert.Equal(new[] { EInstrument.Guitar, EInstrument.Drum }, CGame.m_RecordManager.GetListRecorderStored().Select(t => t.GetInstrumentType()));
            Assert.Equal(strFirst == "Other" ? 100 : 90, CMenuStudio.m_fBpm);
            // The metronome period is seconds per beat, 60 / bpm: 0.6667 for 90 and 0.6 for 100,
            // compared to four decimals.
            Assert.Equal(60.0f / CMenuStudio.m_fBpm, CLiveTests.Field<float>(CMenuStudio.m_Metronome, typeof(CMetronome), "m_fPeriod"), 4);

            // Deleting asks first, then removes the song from the list and from storage.
            Console.SetIn(new StringReader("1"));
            SelectPauseEntry(3);
            CTestGame.WaitForActive<CMenuFileManager>();
            CTestGame.Press(0, Buttons.DPadRight);
            CTestGame.Press(0, Buttons.A);
            // The wait ends once the folder holds one file, which means the confirmation was read
            // and the delete was done.
            CTestGame.WaitFor(() => !Guide.IsVisible && Directory.GetFiles(SongFolder()).Length == 1);
            Assert.Equal("Other", Path.GetFileName(Directory.GetFiles(SongFolder()).Single()));
            CTestGame.Frames(2);
            Assert.Single(CLiveTests.Field<FileInfo[]>(CTestGame.Last(), typeof(CMenuFileManager), "m_aFiles"));
            CTestGame.Press(0, Buttons.B);
            CTestGame.WaitForActive<CMenuPauseStudio>();
            // A on the top pause entry resumes the studio, so the game is unpaused before the next
            // save.
            CTestGame.Press(0, Buttons.A);
            CTestGame.WaitFor(() => CTestGame.Last() is CMenuStudio && !CGame.IsPaused());

            // Cancelling the keyboard saves nothing and leaves the pause menu open.
            SaveSong();
            // Two frames give the cancelled keyboard time to return before the checks that the
            // pause menu is still last and that no song was added.
            CTestGame.Frames(2);
            Assert.IsType<CMenuPauseStudio>(CTestGame.Last());
            Assert.Single(Directory.GetFiles(SongFolder()));
            CTestGame.Press(0, Buttons.B);
        }

        [Fact]
        public void TheProfileIsSavedOnQuittingAndFoundOnTheNextLoad()
        {
            CStudioTests.ReachStudio();
            CStudioTests.RecordTwoNotes();
            // Entry 6 asks for confirmation in a message box; accepting it returns to the main
            // menu and leaves the player-one profile on disk.
            SelectPauseEntry(6);
            CTestGame.WaitForActive<CMenuMessageBox>();
            CTestGame.Press(0, Buttons.A);
            CTestGame.WaitFor(() => CTestGame.Last() is CMenuMain);
            string strProfile = Path.Combine(CTestGame.m_strSaveRoot, "MyBand", "MyBandProfilePlayer1");
            Assert.True(File.Exists(strProfile));

            // Signing out and in again on the main pad reloads it.
            CGame.m_RecordManager.GetListRecorderStored().Clear();
            // The stored takes were cleared just above, so seeing two again means the profile was
            // read back after this Follow call on pad one.
            CTestGame.Run(() => SignedInGamer.Follow(PlayerIndex.One, false));
            CTestGame.WaitFor(() => CGame.m_RecordManager.GetListRecorderStored().Count == 2);
            Assert.False(CSaveManager.m_bFirstTimePlaying);
        }

        [Fact]
        public void SaveAndLoadAreOfferedOnlyToASignedInMainPlayer()
        {
            CGameTests.ReachMainMenu();
            int iSignedIn = 0, iSignedOut = 0;
            CTestGame.Run(() =>
            {
                // A fresh pause menu is built each time, so its entries follow the sign-in state
                // at construction; signed out, two entries fewer are offered.
                iSignedIn = CLiveTests.Field<System.Collections.Generic.List<CMenuEntry>>(new CMenuPauseStudio("", null, 0.2f), typeof(CMenuScreen), "m_lMenuEntries").Count;
                SignedInGamer.Follow(PlayerIndex.One, false);
                iSignedOut = CLiveTests.Field<System.Collections.Generic.List<CMenuEntry>>(new CMenuPauseStudio("", null, 0.2f), typeof(CMenuScreen), "m_lMenuEntries").Count;
            });
            Assert.Equal(7, iSignedIn);
            Assert.Equal(5, iSignedOut);
        }

        [Fact]
        public void SavingAnswersWhetherTheNameIsTakenAndLoadingSkipsMissingOrUnreadableFiles()
        {
            CGameTests.ReachMainMenu();
            CSaveManager save = CSaveManager.GetInstance();
            StorageDevice device = save.m_Device;
            save.m_Device = null;
            // SaveSong returns -1 without a storage device; the old device, or a new one, is put
            // back before the next calls.
            Assert.Equal(-1, save.SaveSong("Rules", false));
            save.m_Device = device ?? new StorageDevice();
            Directory.CreateDirectory(SongFolder());
            File.Delete(Path.Combine(SongFolder(), "Rules"));
            // Return codes traced here: 1 for a new name, 0 when the name is taken and overwriting
            // is off, and 1 again when overwriting is allowed.
            Assert.Equal(1, save.SaveSong("Rules", false));
            Assert.Equal(0, save.SaveSong("Rules", false));
            Assert.Equal(1, save.SaveSong("Rules", true));

            // A fresh record manager and tempo 120 act as markers: a missing file and one whose
            // second line is not a number must both leave them unchanged.
            CGame.m_RecordManager = new CRecordManager();
            CMenuStudio.m_fBpm = 120;
            save.LoadSong("Missing");
            File.WriteAllText(Path.Combine(SongFolder(), "Broken"), "1\nnot a number\n");
            save.LoadSong("Broken");
            Assert.Empty(CGame.m_RecordManager.GetListRecorderStored());
            Assert.Equal(120, CMenuStudio.m_fBpm);
        }
    }
}
