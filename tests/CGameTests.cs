/*
 * Drives the running game through the CTestGame helpers: menus are pushed onto CGame.m_MenuMgr
 * inside the game, frames are stepped, and the tests wait for the states they expect.
 * ReachMainMenu resets the menu stack to the background and main menu. The tests here call it
 * first, and CLiveTests use it the same way, so every test starts from the same screen. The tests
 * cover menu transitions and how a popup takes the input, how pad buttons and the stick map to
 * menu actions, the single primitive batch, and text lookup by language.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace MyBand.Tests
{
    /// <summary>
    /// A menu that counts the frames it is given the input.
    /// </summary>
    class CTestMenu : CMenu
    {
        /// <summary>
        /// Counts calls to HandleInput, so a test can compare the count before and after some
        /// frames to see which menu the manager is feeding input to.
        /// </summary>
        public int m_iInputs;
        /// <summary>
        /// Transition times are in seconds; a popup leaves the menu under it Active rather than
        /// Hidden, as the first test checks.
        /// </summary>
        public CTestMenu(float a_fOnTime, float a_fOffTime, bool a_bPopup)
        {
            TransitionOnTime = a_fOnTime;
            TransitionOffTime = a_fOffTime;
            IsPopup = a_bPopup;
        }
        /// <summary>
        /// Does not call the base, so pad presses never move or close this menu; it only records
        /// that it had the input.
        /// </summary>
        public override void HandleInput() { m_iInputs++; }
    }

    /// <summary>
    /// xUnit runs tests of one named collection one after another, which these need because they
    /// all drive one shared game.
    /// </summary>
    [Collection("3 Game")]
    public class CGameTests
    {
        /// <summary>
        /// Brings the game back to its main menu, as the logo screen opens it.
        /// </summary>
        internal static void ReachMainMenu()
        {
            // Removing everything first drops what an earlier test left behind; the background is
            // added before the main menu so the main menu ends on top.
            CTestGame.RunInGame(() =>
            {
                CGame.m_MenuMgr.RemoveAllMenus();
                CGame.m_MenuMgr.AddMenu(new CMenuMainBack(), PlayerIndex.One);
                CGame.m_MenuMgr.AddMenu(new CMenuMain(), PlayerIndex.One);
            });
            // Waits out the main menu's transition so the next press reaches an active menu.
            CTestGame.WaitFor(() => CTestGame.Top<CMenuMain>().MenuState == EMenuState.Active);
        }

        [Fact]
        public void MenusTransitionOnCoverTheOnesBelowAndLeaveAfterExitScreen()
        {
            ReachMainMenu();
            CMenuMain main = CTestGame.Top<CMenuMain>();
            CTestMenu menu = new CTestMenu(0.5f, 0.25f, false);
            CTestGame.Run(() => CGame.m_MenuMgr.AddMenu(menu, PlayerIndex.One));
            // Fifteen frames into a half-second transition the menu should be partway on, so
            // position and alpha are checked against wide ranges rather than exact values.
            CTestGame.Frames(15);
            CTestGame.Run(() =>
            {
                Assert.Equal(EMenuState.TransitionOn, menu.MenuState);
                Assert.InRange(menu.TransitionPosition, 0.3f, 0.7f);
                Assert.InRange(menu.TransitionAlpha, 80, 180);
            });
            // A non-popup menu that covers the main menu makes it Hidden once its own transition
            // ends.
            CTestGame.WaitFor(() => menu.MenuState == EMenuState.Active && main.MenuState == EMenuState.Hidden);
            Assert.Equal(255, menu.TransitionAlpha);
            Assert.True(menu.IsActive);
            Assert.False(main.IsActive);

            CTestMenu popup = new CTestMenu(0.1f, 0.1f, true);
            CTestGame.Run(() => CGame.m_MenuMgr.AddMenu(popup, PlayerIndex.One));
            CTestGame.WaitFor(() => popup.MenuState == EMenuState.Active);
            // Taken after the popup is active, so any later growth would mean the covered menu
            // still gets input.
            int iInputs = menu.m_iInputs;
            CTestGame.Frames(3);
            // Under a popup the menu stays Active but loses IsActive, and its input count must not
            // change over the three frames.
            Assert.Equal(EMenuState.Active, menu.MenuState);
            Assert.False(menu.IsActive);
            Assert.Equal(iInputs, menu.m_iInputs);
            Assert.True(popup.m_iInputs > 0);

            CTestGame.Run(() => popup.ExitScreen());
            // ExitScreen marks the popup as exiting at once; it leaves the stack only after its
            // transition off.
            Assert.True(popup.IsExiting);
            CTestGame.WaitFor(() => !CGame.m_MenuMgr.IsMenuCurrent(popup));
            CTestGame.WaitFor(() => menu.IsActive);
            CTestGame.Run(() => menu.ExitScreen());
            // Exiting the last test menu uncovers the main menu, which must come back to Active.
            CTestGame.WaitFor(() => !CGame.m_MenuMgr.IsMenuCurrent(menu) && main.MenuState == EMenuState.Active);
        }

        [Fact]
        public void EveryControllerSlotIsFilledAndReadAsTheManagerReadsIt()
        {
            ReachMainMenu();
            // A zero-time test menu on top takes the input, so the presses below never reach the
            // main menu.
            CTestGame.Run(() => CGame.m_MenuMgr.AddMenu(new CTestMenu(0, 0, false), PlayerIndex.One));
            CControllerManager manager = CGame.m_ControllerManager;
            // With a_bHold false the action must hold only on the press frame; with true only on
            // the held frame after it. Example: DPadUp gives Up on its first frame and
            // MetronomeInc while held. Either way, release clears it.
            Action<Action<bool>, EMenuAction, bool> check = (Action<bool> a_Press, EMenuAction a_eAction, bool a_bHold) =>
            {
                CTestGame.Run(() => a_Press(true));
                // The press, the first-frame read, the held read and the release sit in separate
                // Run calls so the manager sees each state separately.
                CTestGame.Run(() => Assert.True(manager.IsActionValid(a_eAction, 1) != a_bHold, a_eAction + " on its first frame"));
                CTestGame.Run(() => Assert.True(manager.IsActionValid(a_eAction, 1) == a_bHold, a_eAction + " while held"));
                CTestGame.Run(() => a_Press(false));
                CTestGame.Run(() => Assert.False(manager.IsActionValid(a_eAction, 1)));
            };
            // Presses and releases one button on pad 1.
            Func<Buttons, Action<bool>> button = (Buttons a_eButton) => (bool a_bDown) => CTestGame.m_Pads.SetButton(1, a_eButton, a_bDown);
            // Pushes pad 1's stick fully in a direction and returns it to zero on release.
            Func<Vector2, Action<bool>> stick = (Vector2 a_v2Dir) => (bool a_bDown) => CTestGame.m_Pads.SetStick(1, false, a_bDown ? a_v2Dir : Vector2.Zero);

            check(button(Buttons.A), EMenuAction.Validate, false);
            check(button(Buttons.B), EMenuAction.Back, false);
            check(button(Buttons.Start), EMenuAction.Start, false);
            check(button(Buttons.Back), EMenuAction.Select, false);
            check(stick(Vector2.UnitY), EMenuAction.Up, false);
            check(stick(-Vector2.UnitY), EMenuAction.Down, false);
            check(stick(-Vector2.UnitX), EMenuAction.Left, false);
            check(stick(Vector2.UnitX), EMenuAction.Right, false);
            check(button(Buttons.DPadUp), EMenuAction.Up, false);
            check(button(Buttons.DPadDown), EMenuAction.Down, false);
            // The D-pad's left and right map to Record and Play, while the stick gives Left and
            // Right.
            check(button(Buttons.DPadLeft), EMenuAction.Record, false);
            check(button(Buttons.DPadRight), EMenuAction.Play, false);
            check(button(Buttons.DPadUp), EMenuAction.MetronomeInc, true);
            check(button(Buttons.DPadDown), EMenuAction.MetronomeDec, true);
            // Clears the test menu added above.
            ReachMainMenu();
        }

        [Fact]
        public void TheGameCreatesTheOnePrimitiveBatchAndASecondOneIsRefused()
        {
            ReachMainMenu();
            CTestGame.Run(() =>
            {
                Assert.NotNull(SoulEngine.Game.CYellowPages.GetPrimitiveBatch());
                // The game already made the batch, so asking for another must throw.
                Assert.Throws<InvalidOperationException>(() => SoulEngine.Game.CYellowPages.CreatePrimitveBatch(CGame.m_GraphicsDeviceMgr.GraphicsDevice));
            });
        }

        [Fact]
        public void TextsAreLookedUpInTheGameLanguage()
        {
            // An explicit language overrides the game's setting.
            Assert.Equal("Exit", CLocalization.GetLocText(ELocText.MenuExit, ELocLanguage.English));
            Assert.Equal("Quitter", CLocalization.GetLocText(ELocText.MenuExit, ELocLanguage.French));
            CGame.m_eLanguage = ELocLanguage.French;
            // Without a language argument the lookup follows CGame.m_eLanguage.
            Assert.Equal("Quitter", CLocalization.GetLocText(ELocText.MenuExit));
            // Restored so later tests see English texts.
            CGame.m_eLanguage = ELocLanguage.English;
        }
    }
}
