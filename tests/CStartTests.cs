/*
 * Drives the running game with simulated pad presses to check the start flow. The logo gives way
 * to the main menu, whose highlighted entry is read back from the colours of its texts. Both the
 * Exit entry and B on the main menu open an exit confirmation box, and B closes that box again. A
 * separate collection checks that accepting the box stops the game.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using SoulEngine.Game;
using SoulEngine.Services;
using Xunit;

namespace MyBand.Tests
{
    [Collection("2 Start")]
    public class CStartTests
    {
        /// <summary>
        /// The colour, without its fading alpha, of the visible text that starts so, or null when
        /// none is shown.
        /// </summary>
        static Color? TextColor(string a_strText)
        {
            // LastOrDefault takes the most recently added matching text, so when several visible
            // texts start the same way, the last one wins.
            CText2D text = CText2DManager.GetInstance().m_vText2D.LastOrDefault(t => t.IsVisible() && t.GetText() != null && t.GetText().StartsWith(a_strText));
            // Rebuilding the colour from R, G and B alone gives full alpha, so a text that is
            // mid-fade still compares equal to Yellow or White.
            return text == null ? (Color?)null : new Color(text.GetColor().R, text.GetColor().G, text.GetColor().B);
        }

        [Fact]
        public void LogoGivesWayToTheMainMenuWhoseExitAndBackOpenTheExitBox()
        {
            CTestGame.RunInGame(() => Assert.IsType<CMenuLogo>(CTestGame.Last()));
            CTestGame.Press(0, Buttons.A);
            CTestGame.WaitForActive<CMenuMain>();
            Assert.Contains(CGame.m_MenuMgr.GetMenus(), m => m is CMenuMainBack);
            // Yellow marks the selected entry and White the others, and the tests rely on that
            // colouring to tell the selection.
            Assert.Equal(Color.Yellow, TextColor("Live"));
            Assert.Equal(Color.White, TextColor("Studio"));
            Assert.Equal(Color.White, TextColor("Exit"));

            CTestGame.Press(0, Buttons.DPadDown);
            CTestGame.Run(() => { });
            Assert.Equal(Color.Yellow, TextColor("Studio"));
            // Reflection reads the manager's private sound array, indexed by EMenuSound, to see
            // that the change sound was started by the move.
            CSoundInstance[] aSounds = (CSoundInstance[])typeof(CMenuManager).GetField("m_aSounds", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(CGame.m_MenuMgr);
            Assert.True(aSounds[(int)EMenuSound.MENU_SOUND_CHANGE].IsPlaying());
            CTestGame.Press(0, Buttons.DPadDown);
            CTestGame.Run(() => { });
            Assert.Equal(Color.Yellow, TextColor("Exit"));

            CTestGame.Press(0, Buttons.A);
            CTestGame.WaitForActive<CMenuMessageBox>();
            Assert.NotNull(TextColor("Are you sure you want to exit ?"));
            CMenu main = CGame.m_MenuMgr.GetMenus().OfType<CMenuMain>().Single();
            Assert.Equal(EMenuState.Active, main.MenuState);
            // Under the box the main menu keeps its Active state while IsActive is false, so the
            // two flags are checked separately.
            Assert.False(main.IsActive);

            CTestGame.Press(0, Buttons.B);
            CTestGame.WaitFor(() => CTestGame.Last() is CMenuMain && main.IsActive);
            // B on the main menu itself, not only the Exit entry, opens the exit box.
            CTestGame.Press(0, Buttons.B);
            CTestGame.WaitForActive<CMenuMessageBox>();
            CTestGame.Press(0, Buttons.B);
            CTestGame.WaitFor(() => CTestGame.Last() is CMenuMain && main.IsActive);
        }
    }

    [Collection("9 Quit")]
    public class CQuitTests
    {
        [Fact]
        public void AcceptingTheExitBoxQuitsTheGame()
        {
            CGameTests.ReachMainMenu();
            CTestGame.Press(0, Buttons.B);
            CTestGame.WaitForActive<CMenuMessageBox>();
            // A is set down inside the game and another pass is run, and WaitForStop must then
            // report that the game ended within its limit.
            CTestGame.Run(() => CTestGame.m_Pads.SetButton(0, Buttons.A, true));
            CTestGame.Run(() => { });
            Assert.True(CTestGame.WaitForStop(5000));
        }
    }
}
