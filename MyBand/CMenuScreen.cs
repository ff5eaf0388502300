/*
 * Base class for the game's menus. It owns a list of CMenuEntry items, a selected index, a
 * full-size background panel and a title label attached to that panel. HandleInput reads the
 * controller bound to player slot 0, moves the selection with optional wrap-around, and turns
 * Validate and Back into OnSelectEntry and OnCancel; the empty virtual hooks OnChangeSelection,
 * OnReachUp and OnReachDown let subclasses react. Update refreshes every entry and the panel, and
 * Draw stacks the entries downward from the first entry's position, sliding them and the title
 * sideways during transitions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SoulEngine.Graphic;
using SoulEngine.Game;

namespace MyBand
{
    abstract class CMenuScreen : CMenu
    {

        protected List<CMenuEntry> m_lMenuEntries;
        protected int m_iSelectedEntry;

        protected CUIPanel m_Panel;
        protected String m_strTextureName;
        protected CUILabel m_Title;
        /// <summary>
        /// When true, moving past either end wraps around. When false, the ends call OnReachUp or
        /// OnReachDown instead.
        /// </summary>
        protected bool m_bLoopEntry = true;

        public bool LoopEntry
        {
            get { return m_bLoopEntry; }
            internal set { m_bLoopEntry = value; }
        }

        protected IList<CMenuEntry> MenuEntries
        {
            get { return m_lMenuEntries; }
        }


        protected Vector2 TitlePosition
        {
            get { return m_Title.GetPosition(); }
            set { m_Title.SetPosition(value); }
        }

        protected Vector2 EntryPosition
        {
            // The first entry's position is the anchor that Draw stacks the others below. With no
            // entries, reads give zero and writes are ignored.
            get {
                if (m_lMenuEntries.Count > 0)
                {
                    return m_lMenuEntries[0].Position;
                }
                else
                {
                    return Vector2.Zero;
                }
            }
            set {
                if (m_lMenuEntries.Count > 0)
                {
                    m_lMenuEntries[0].Position = value;
                }
            }
        }

        public CMenuScreen(String a_strTitle)
            :this(a_strTitle, (Texture2D)null)
        {
        }

        public CMenuScreen(String a_strTitle, String a_strTextureName)
            : this(a_strTitle, (Texture2D)null)
        {
            m_strTextureName = a_strTextureName;
        }

        public CMenuScreen(String a_strTitle, Texture2D a_Texture)
        {
            TransitionOnTime = 0.5f;
            TransitionOffTime = 0.5f;
            m_lMenuEntries = new List<CMenuEntry>();
            m_iSelectedEntry = 0;
            
            m_Panel = new CUIPanel(a_Texture);
            m_Panel.SetSize(new Vector2(2f,2f));
            m_Panel.SetPosition(new Vector2(0, 0));
            m_Panel.SetVisible(true);
            m_Title = new CUILabel();
            m_Title.SetText(a_strTitle);
            m_Title.SetSize(new Vector2(0.10f, 0.20f));
            m_Title.SetPosition(new Vector2(0, 0f));
            m_Title.SetVisible(true);
            m_Panel.AddObject(m_Title);
        }

        public override void LoadContent()
        {
            base.LoadContent();
            if (m_strTextureName != null)
            {
                Texture2D lBackground = CGraphicManager.GetInstance().GetContentManager().Load<Texture2D>(m_strTextureName);
                m_Panel.SetTexture(lBackground);
            }
        }

        public override void HandleInput()
        {
            CControllerManager cControllerManager = CGame.m_ControllerManager;
            // Only the controller bound to player slot 0 drives the menu; other controllers are
            // ignored here.
            PlayerIndex lPlayerPressed = CProfileManager.GetPlayerIndex(0);

            if (cControllerManager.IsActionValid(EMenuAction.Up, (int)lPlayerPressed))
            {
                // Example with three entries and looping on: Up at index 0 goes to -1 and wraps to
                // 2. With looping off, Up at index 0 calls OnReachUp and the selection stays.
                if (m_bLoopEntry || m_iSelectedEntry > 0)
                {
                    int lOldSelected = m_iSelectedEntry;
                    m_iSelectedEntry--;

                    if (m_iSelectedEntry < 0)
                        m_iSelectedEntry = m_lMenuEntries.Count - 1;

                    int lNewSelected = m_iSelectedEntry;
                    // The hook runs after the index has changed, with both entries passed in. It
                    // expects at least one entry in the list.
                    OnChangeSelection(m_lMenuEntries[lOldSelected], m_lMenuEntries[lNewSelected]);
                    MenuManager.PlaySound(EMenuSound.MENU_SOUND_CHANGE);
                }
                else
                {
                    OnReachUp();
                }
            }
            else if (cControllerManager.IsActionValid(EMenuAction.Down, (int)lPlayerPressed))
            {
                if (m_bLoopEntry || m_iSelectedEntry < m_lMenuEntries.Count - 1)
                {
                    int lOldSelected = m_iSelectedEntry;
                    m_iSelectedEntry++;
                    if (m_iSelectedEntry >= m_lMenuEntries.Count)
                        m_iSelectedEntry = 0;
                    int lNewSelected = m_iSelectedEntry;
                    OnChangeSelection(m_lMenuEntries[lOldSelected], m_lMenuEntries[lNewSelected]);
                    MenuManager.PlaySound(EMenuSound.MENU_SOUND_CHANGE);
                }
                else
                {
                    OnReachDown();
                }
            }
            // This is checked separately from Up and Down, so a frame with both a move and
            // Validate selects the entry just moved to.
            if (cControllerManager.IsActionValid(EMenuAction.Validate, (int)lPlayerPressed))
            {
                MenuManager.PlaySound(EMenuSound.MENU_SOUND_ACCEPT);
                OnSelectEntry(m_iSelectedEntry, lPlayerPressed);
            }
            else if (cControllerManager.IsActionValid(EMenuAction.Back, (int)lPlayerPressed))
            {
                MenuManager.PlaySound(EMenuSound.MENU_SOUND_BACK);
                OnCancel(lPlayerPressed);
            }

        }

        protected virtual void OnSelectEntry(int a_iEntryIndex, PlayerIndex a_ePlayerIndex)
        {
            m_lMenuEntries[a_iEntryIndex].OnSelectEntry(a_ePlayerIndex);
        }

        protected virtual void OnChangeSelection(CMenuEntry a_oldMenuEntry, CMenuEntry a_newMenuEntry)
        {
        }

        protected virtual void OnReachDown()
        {
        }

        protected virtual void OnReachUp()
        {
        }

        protected virtual void OnCancel(PlayerIndex a_ePlayerIndex)
        {
            ExitScreen();
        }

        /// <summary>
        /// Event-handler form, so an entry's Selected event can be wired straight to cancelling, as
        /// the main menu's Exit entry is.
        /// </summary>
        protected void OnCancel(object a_Sender, CPlayerIndexEventArgs a_Evt)
        {
            OnCancel(a_Evt.PlayerIndex);
        }

        public override void Update(bool a_bOtherScreenHasFocus, bool a_bCoveredByOtherScreen)
        {
            base.Update(a_bOtherScreenHasFocus, a_bCoveredByOtherScreen);
            for (int i = 0; i < m_lMenuEntries.Count; i++)
            {
                // When IsActive is false, no entry is shown as selected.
                bool lIsSelected = IsActive && (i == m_iSelectedEntry);
                m_lMenuEntries[i].Update(this, lIsSelected);
            }
            m_Panel.Update(CGame.m_TimeManager.m_fDeltaTime);
        }

        public override void Draw(GameTime gameTime)
        {
            // Debut du shift horizontal
            Vector2 lEntryPosition = new Vector2(0f, EntryPosition.Y);
            // Squaring eases the slide: TransitionPosition 0.5 gives 0.25, so entries sit at x
            // -0.25 while leaving and at x +0.5 otherwise. At 0 both cases sit at x 0.
            float lInterpolation = (float)Math.Pow(TransitionPosition, 2);

            // On fait soi disant back avec l'anim ok 
            if (MenuState == EMenuState.TransitionOff)
            {
                lEntryPosition.X -= lInterpolation;
            }
            else // Ou Leave Normal
            {
                lEntryPosition.X += lInterpolation * 2;
            }

            // Rendu du choix
            CMenuEntry lMenuEntry;
            for (int i = 0; i < m_lMenuEntries.Count; i++)
            {
                lMenuEntry = m_lMenuEntries[i];
                bool lIsSelected = IsActive && (i == m_iSelectedEntry);
                lMenuEntry.Draw(this, lEntryPosition, lIsSelected);
                // Each entry is placed below the previous one by its own height, starting from the
                // first entry's Y.
                lEntryPosition.Y -= lMenuEntry.GetHeight();
            }

            // Rendu du titre
            Color lTitleColor = new Color(192, 192, 192, (int)TransitionAlpha);
            // The title moves one more interpolation step left of the entries' x and keeps its own
            // Y. With interpolation 0.25 it sits at x -0.5 while leaving and at +0.25 otherwise.
            lEntryPosition.X -= lInterpolation;
            lEntryPosition.Y = m_Title.GetPosition().Y;
            // Grey title whose alpha follows TransitionAlpha, so it fades with the screen.
            m_Title.SetColor(lTitleColor);
            m_Title.SetPosition(lEntryPosition);
        }

        public override void UnloadContent()
        {
            // The panel is unloaded before the base class unloads its own content.
            m_Panel.Unload();
            base.UnloadContent();
        }

        

    }
}
