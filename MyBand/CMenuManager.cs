using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using System.Collections.Generic;

namespace MyBand
{
    /// <summary>
    /// Keeps menus as a stack where the last in the list is the top. Update walks it from top to
    /// bottom and Draw from bottom to top.
    /// </summary>
    public class CMenuManager : DrawableGameComponent
    {
        // MEMBERS /////////////////////////////////////////////////////////////
        /// <summary>
        /// Sprite Batch
        /// </summary>
        private SpriteBatch m_SpriteBatch;

        /// <summary>
        /// Font
        /// </summary>
        private SpriteFont m_Font;

        /// <summary>
        /// Blank texture
        /// </summary>
        private Texture2D m_BlankTexture;

        /// <summary>
        /// Is initialized
        /// </summary>
        private bool m_bIsInitialized;

        /// <summary>
        /// Menu list
        /// </summary>
        private List<CMenu> m_lMenus = new List<CMenu>();

        /// <summary>
        /// Helper for updating only the top menus
        /// </summary>
        private List<CMenu> m_lMenusToUpdate = new List<CMenu>();

        /// <summary>
        /// Menu sounds
        /// </summary>
        protected SoulEngine.Services.CSoundInstance[] m_aSounds = new SoulEngine.Services.CSoundInstance[(int)EMenuSound.MENU_SOUND_NUMBER];

        /// <summary>
        /// Music
        /// </summary>
        protected Song m_Song;

        /// <summary>
        /// True if music is playing
        /// </summary>
        protected bool m_bMusicPlaying;

        /// <summary>
        /// If the trace must be displayed at each frame
        /// </summary>
        private bool m_bTraceEnabled;
        ///////////////////////////////////////////////////////////// MEMBERS //


        // PROPERTIES //////////////////////////////////////////////////////////
        public SpriteBatch SpriteBatch
        {
            get { return m_SpriteBatch; }
        }

        public SpriteFont Font
        {
            get { return m_Font; }
        }

        public bool TraceEnabled
        {
            get { return m_bTraceEnabled; }
            set { m_bTraceEnabled = value; }
        }

        public int MenuCount
        {
            get { return m_lMenus.Count; }
        }
        ////////////////////////////////////////////////////////// PROPERTIES //


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="a_Game"></param>
        public CMenuManager(Game a_Game)
            : base(a_Game)
        { }

        /// <summary>
        /// Initialize this menu manager
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            // XNA's base Initialize runs LoadContent while this flag is still false. Menus already
            // in the list are loaded there, and any added afterwards are loaded by AddMenu.
            m_bIsInitialized = true;
        }

        /// <summary>
        /// Load graphics content
        /// </summary>
        protected override void LoadContent()
        {
            ContentManager content = CGame.m_GraphicManager.GetContentManager();

            m_SpriteBatch = new SpriteBatch(CGame.m_GraphicsDeviceMgr.GraphicsDevice);
            m_Font = content.Load<SpriteFont>("Font/arial");
            m_BlankTexture = content.Load<Texture2D>("Texture/Menu/blank");

            // Loads the menus that were added before the manager was initialized.
            foreach (CMenu menu in m_lMenus)
                menu.LoadContent();

            // Creates instance of sounds.
            m_aSounds[(int)EMenuSound.MENU_SOUND_CHANGE] = new SoulEngine.Services.CSoundInstance(new SoulEngine.Services.CSound("Audio/Menu/change"), null);
            // Sounds are looked up by their EMenuSound index. Any slot not filled here stays null,
            // and PlaySound skips it.
            m_aSounds[(int)EMenuSound.MENU_SOUND_ACCEPT] = new SoulEngine.Services.CSoundInstance(new SoulEngine.Services.CSound("Audio/Menu/accept"), null);
            m_aSounds[(int)EMenuSound.MENU_SOUND_BACK] = new SoulEngine.Services.CSoundInstance(new SoulEngine.Services.CSound("Audio/Menu/back"), null);
            m_aSounds[(int)EMenuSound.MENU_SOUND_WRONG] = new SoulEngine.Services.CSoundInstance(new SoulEngine.Services.CSound("Audio/Menu/wrong"), null);

            // Music
            m_Song = content.Load<Song>("Audio/Music/music");
            // Cleared on every load so that the next PlayMusic call starts the song again.
            m_bMusicPlaying = false;
        }

        /// <summary>
        /// Unload graphics content for this screen
        /// </summary>
        protected override void UnloadContent()
        {
            foreach (CMenu menu in m_lMenus)
                menu.UnloadContent();
        }

        /// <summary>
        /// Update all menus
        /// </summary>
        /// <param name="a_GameTime">Game time</param>
        public override void Update(GameTime a_GameTime)
        {
            // Works on a copy so menus can add or remove menus during their own Update. RemoveMenu
            // also takes the menu out of this copy, so it is not updated later in the same frame.
            m_lMenusToUpdate.Clear();

            foreach (CMenu menu in m_lMenus)
                m_lMenusToUpdate.Add(menu);

            // While the game window is inactive, every menu still updates but none receives input.
            bool bOtherMenuHasFocus = !Game.IsActive;
            bool bCoveredByOtherMenu = false;

            CMenu currentMenu;
            while (m_lMenusToUpdate.Count > 0)
            {
                // Pop a menu off the list.
                currentMenu = m_lMenusToUpdate[m_lMenusToUpdate.Count - 1];
                // Taking from the end visits the top menu first.
                m_lMenusToUpdate.RemoveAt(m_lMenusToUpdate.Count - 1);

                currentMenu.Update(bOtherMenuHasFocus, bCoveredByOtherMenu);

                // Only menus that are coming on or fully active affect the menus below them. Menus
                // that are transitioning off or hidden neither take input nor cover anything.
                if (currentMenu.MenuState == EMenuState.TransitionOn || currentMenu.MenuState == EMenuState.Active)
                {
                    // If this is the first active menu, it gets input.
                    if (!bOtherMenuHasFocus && currentMenu.MenuState == EMenuState.Active)
                    {
                        currentMenu.HandleInput();
                        bOtherMenuHasFocus = true;
                    }

                    // A non-popup menu covers all lower menus.
                    if (!currentMenu.IsPopup)
                        bCoveredByOtherMenu = true;
                }
            }

            if (m_bTraceEnabled)
                TraceScreens();
        }

        /// <summary>
        /// Helper draws a line listing the current menu, for debugging.
        /// </summary>
        private void TraceScreens()
        {
            List<string> lMenuNames = new List<string>();

            foreach (CMenu screen in m_lMenus)
                lMenuNames.Add(screen.GetType().Name);

            // Prints one line per frame, listing menu type names from bottom to top.
            System.Diagnostics.Trace.WriteLine(string.Join(", ", lMenuNames.ToArray()));
        }

        /// <summary>
        /// Tells each menu to draw itself.
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Draw(GameTime gameTime)
        {
            // Drawing from bottom to top leaves the top menu painted last, over the others.
            foreach (CMenu Menu in m_lMenus)
            {
                if (Menu.MenuState != EMenuState.Hidden)
                    Menu.Draw(gameTime);
            }
        }

        /// <summary>
        /// Adds a Menu to the list of menu screens and loads its content
        /// if the manager is already initialized.
        /// </summary>
        /// <param name="a_Menu">The new Menu.</param>
        public void AddMenu(CMenu a_Menu, PlayerIndex? a_eControllingPlayer)
        {
            // IsExiting is reset so that a menu added again is not treated as already leaving.
            a_Menu.ControllingPlayer = a_eControllingPlayer;
            a_Menu.MenuManager = this;
            a_Menu.IsExiting = false;

            // If we have a graphics device, tell the Menu to load content.
            if (m_bIsInitialized)
            {
                a_Menu.LoadContent();
            }

            // Appending makes the new menu the top of the stack.
            m_lMenus.Add(a_Menu);
        }

        /// <summary>
        /// Removes a Menu from the list of menu screens and unloads its content
        /// if the manager is initialized.
        /// </summary>
        /// <param name="a_Menu"></param>
        public void RemoveMenu(CMenu a_Menu)
        {
            if (m_bIsInitialized)
            {
                a_Menu.UnloadContent();
            }

            // List.Remove drops only the first occurrence, so a menu added twice stays in the list
            // once.
            m_lMenus.Remove(a_Menu);
            m_lMenusToUpdate.Remove(a_Menu);
        }

        /// <summary>
        /// Removes all Menus from the list of menu screens and unloads their content
        /// if the manager is initialized.
        /// </summary>
        public void RemoveAllMenus()
        {
            CMenu menu;

            // Always takes the first menu and loops until the list is empty.
            while(m_lMenus.Count > 0)
            {
                menu = m_lMenus[0];

                if (m_bIsInitialized)
                    menu.UnloadContent();

                m_lMenus.Remove(menu);
                m_lMenusToUpdate.Remove(menu);
            }
        }

        /// <summary>
        /// Returns an array of all the screens in the manager.
        /// </summary>
        /// <returns></returns>
        public CMenu[] GetMenus()
        {
            // Returns a copy, so callers can add or remove menus while iterating over it.
            return m_lMenus.ToArray();
        }

        /// <summary>
        /// Checks if specified Menu is current
        /// </summary>
        /// <param name="a_Menu">Menu</param>
        /// <returns></returns>
        public bool IsMenuCurrent(CMenu a_Menu)
        {
            // True for any menu in the stack, not just the top one.
            return m_lMenus.Contains(a_Menu);
        }

        /// <summary>
        /// Fades the back buffer to black
        /// </summary>
        /// <param name="a_iAlpha">Alpha</param>
        public void FadeBackBufferToBlack(int a_iAlpha)
        {
            Viewport viewport = CGame.m_GraphicsDeviceMgr.GraphicsDevice.Viewport;

            m_SpriteBatch.Begin();
            // Alpha 0 leaves the frame unchanged and 255 makes it fully black. The cast wraps
            // values outside 0–255, so 256 becomes 0 and 300 becomes 44.
            m_SpriteBatch.Draw(m_BlankTexture, new Rectangle(0, 0, viewport.Width, viewport.Height), new Color(0, 0, 0, (int)(byte)a_iAlpha));
            m_SpriteBatch.End();
        }

        /// <summary>
        /// Plays specified sound
        /// </summary>
        /// <param name="a_eSound">Sound</param>
        public void PlaySound(EMenuSound a_eSound)
        {
            SoulEngine.Services.CSoundInstance sound = m_aSounds[(int)a_eSound];
            if (null != sound)
                sound.Play();
        }

        /// <summary>
        /// Play the music of the menu.
        /// </summary>
        public void PlayMusic()
        {
            // Music
            if (!m_bMusicPlaying && null != m_Song)
            {
                // The flag stops repeated calls from restarting the song.
                m_bMusicPlaying = true;

                MediaPlayer.Play(m_Song);
                // Loops the song until StopMusic is called.
                MediaPlayer.IsRepeating = true;
            }
        }

        /// <summary>
        /// Stops the music of the menu.
        /// </summary>
        public void StopMusic()
        {
            // Music
            if (m_bMusicPlaying)
            {
                m_bMusicPlaying = false;

                MediaPlayer.Stop();
            }
        }
    }
}
