/*
 * Runs the game loop. The constructor first picks French or English from the current culture. It
 * then sets up the shared graphics manager and a 1280x720 back buffer, and adds the controller and
 * menu components before profiles initialise. Initialize and LoadContent build the batch, effects,
 * fonts, camera matrices and the first logo menu. Each frame, Update advances the time manager and
 * then the input, camera, audio and effects services, gated by the pause and instrument-loading
 * flags, before refreshing the scene tree. Draw renders the scene and 2D text between PreRender
 * and PostRender. The managers sit in static fields so other code reaches them through CGame.
 */
using System;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using SoulEngine.Core;
using SoulEngine.Graphic;
using SoulEngine.Services;
using SoulEngine.Game;

namespace MyBand
{
    /// <summary>
    /// Derives from the XNA Game class, so the framework calls Initialize, then LoadContent, then
    /// Update and Draw once per frame.
    /// </summary>
    public class CGame : Game
    {
        /// <summary>
        /// Starts at None, and CGame itself never assigns it.
        /// </summary>
        public static EGameMode m_eGameMode = EGameMode.None;                                   ///< Current menu game mode
        /// <summary>
        /// Defaults to English and is overwritten in the constructor before any localized text is
        /// fetched.
        /// </summary>
        public static ELocLanguage m_eLanguage = ELocLanguage.English;

        
        public static CGraphicManager m_GraphicManager = null;                                  ///< Unique object to manage graphics (GraphicManager)
        /// <summary>
        /// Created with the class but only started in LoadContent. It is advanced first in every
        /// UpdateManagers call, so later services read this frame's delta.
        /// </summary>
        public static CTimeManager m_TimeManager = new CTimeManager();                          ///< Unique object to manage delay and delta time (TimeManager)
        /// <summary>
        /// Its nodes are refreshed at the end of every UpdateManagers call and drawn in Draw.
        /// </summary>
        public static CSceneTree m_SceneTree = new CSceneTree();                                ///< Unique object to manage 3D scenes (SceneTree)
        /// <summary>
        /// The game-wide store of recorders; track rows remove deleted recorders from this one, not
        /// from their own.
        /// </summary>
        public static CRecordManager m_RecordManager = new CRecordManager();                    ///< Unique object to manage records without input devices (RecordManager)
        public static CFXManager m_FXManager = null;                                            ///< Unique object to manage post-processing effects (FXManager)

        /// <summary>
        /// Built once in the constructor with the localized loading text. BeginLoading and
        /// EndLoading add and remove this same object rather than new ones.
        /// </summary>
        CMenuLoading m_MenuLoading;                                ///< Menu showing while we wait really long time

        /// <summary>
        /// Points at the most recently constructed CGame.
        /// </summary>
        public static CGame m_Instance;
        /// <summary>
        /// Created in the constructor. PauseGame, ResumeGame, IsPaused and UpdateManagers all
        /// dereference it, so none of them may run before a CGame exists.
        /// </summary>
        public static CControllerManager m_ControllerManager;

        
        public static GraphicsDeviceManager m_GraphicsDeviceMgr;                                ///< GraphicsDeviceManager of the Game class, associated with XNA.


        public static CMenuManager m_MenuMgr;                                                   ///< Menu manager of the game.
        public static CText2DManager m_Text2DManager;                                           ///< 2D text manager, reference used by the platform.

        /// <summary>
        /// A second content manager that uses the main Content's service provider but is rooted at
        /// ContentGame instead of Content.
        /// </summary>
        public static ContentManager m_ContentGame;

        SpriteBatch spriteBatch;                                                                ///< SpriteBatch of the Game class, associated with XNA.

        //Constructeur
        public CGame()
        {
            // The root folder under which the main Content manager resolves asset paths.
            Content.RootDirectory = "Content";
            // Must be set before CProfileManager.Initialize, which adds its component through
            // m_Instance.
            CGame.m_Instance = this;

            // French is chosen only for the "fra" culture; every other culture gets English.
            if (System.Globalization.CultureInfo.CurrentCulture.ThreeLetterISOLanguageName == "fra")
            {
                m_eLanguage = ELocLanguage.French;
            }
            else
            {
                m_eLanguage = ELocLanguage.English;
            }

            // Uses m_eLanguage, so it has to come after the language is detected.
            m_MenuLoading = new CMenuLoading(CLocalization.GetLocText(ELocText.Loading), new Vector2(0.2f, 0.2f), new Vector2(0.0f, 0.0f), Color.Yellow);


            // Service graphique
            m_GraphicManager = CGraphicManager.GetInstance();
            m_GraphicManager.InitializeGraphicManager(this);                        ///< Initializes the instance of the GraphicManager.
            m_FXManager = CFXManager.GetInstance();

            m_GraphicsDeviceMgr = m_GraphicManager.GetGraphicsDeviceManager();      ///< Gets the instance of the GraphicsDeviceManager.
            // The 1280x720 here must match the mode searched for in
            // GraphicPreparingDeviceSettings.
            m_GraphicsDeviceMgr.PreferredBackBufferWidth = 1280;                    // window width
            m_GraphicsDeviceMgr.PreferredBackBufferHeight = 720;                  // window height
            // Subscribed before ApplyChanges so the handler can adjust the presentation settings
            // when the device is created.
            m_GraphicsDeviceMgr.PreparingDeviceSettings += new EventHandler<PreparingDeviceSettingsEventArgs>(GraphicPreparingDeviceSettings);
            // Ties presents to the display's refresh rate.
            m_GraphicsDeviceMgr.SynchronizeWithVerticalRetrace = true;
            // Asks for multisampling, but GraphicPreparingDeviceSettings sets MultiSampleCount to
            // 0 whenever it finds a 1280x720 mode.
            m_GraphicsDeviceMgr.PreferMultiSampling = true;
            // Pushes the preferred size and flags to the device now, which raises the
            // PreparingDeviceSettings handler.
            m_GraphicsDeviceMgr.ApplyChanges();


            // Manage Controllers
            m_ControllerManager = new CControllerManager(this);
            // Components update in the order they were added: controllers first, then menus.
            Components.Add(m_ControllerManager);
            m_MenuMgr = new CMenuManager(this);
            Components.Add(m_MenuMgr);

            // Needs m_Instance and the Components collection, so it runs last among the services.
            CProfileManager.Initialize();

            // Shares the main manager's service provider, so it finds the same graphics device
            // service.
            m_ContentGame = new ContentManager(Content.ServiceProvider, "ContentGame");
        }

        /**
            @brief Pause the game.

            This function pause the game by pausing audios.
            @return None
        */
        public static void PauseGame()
        {
            // The pause flag lives on the controller manager; IsPaused and UpdateManagers read it
            // from there.
            m_ControllerManager.m_bPause = true;
            // Halts sounds already playing. While paused, UpdateManagers also skips the audio
            // update.
            CYellowPages.GetServiceAudio().PauseAllSound();
        }

        /**
            @brief Resume the game.

            This function resume the game by resuming audios.
            @return None
        */
        public static void ResumeGame()
        {
            // Clearing the flag lets UpdateManagers update audio again from the next frame.
            m_ControllerManager.m_bPause = false;
            CYellowPages.GetServiceAudio().ResumeAllSound();
        }
        
        /**
            @brief Game is on pause or not.

            This function check if the game is on pause.
            @return bool: TRUE if the game is paused. FALSE Otherwise.
        */
        public static bool IsPaused()
        {
            return m_ControllerManager.m_bPause;
        }

        protected override void Initialize()
        {
            // The batch and audio are set up before base.Initialize, which goes on to call
            // LoadContent, where the batch is used.
            m_GraphicManager.CreateBatch();
            CYellowPages.GetServiceAudio().Initialize();
            base.Initialize();
        }

        protected override void LoadContent()
        {
            m_GraphicManager.CreateEffects();

            spriteBatch = new SpriteBatch(GraphicsDevice);

            m_TimeManager.Start();


            // The logo menu is the first screen shown, and it is owned by player one.
            CMenuLogo menu = new CMenuLogo();
            CGame.m_MenuMgr.AddMenu(menu, PlayerIndex.One);

            // The count passed to LoadFonts must equal the length of fontFilesNames. The fonts are
            // tied to the graphic manager's sprite batch, not to spriteBatch.
            int iNumberOfFontFiles = 1;
            string[] fontFilesNames = { "Font/font" };
            m_Text2DManager = CText2DManager.GetInstance();
            m_Text2DManager.LoadFonts(m_GraphicManager.GetSpriteBatch(), Content, iNumberOfFontFiles, fontFilesNames);
            
            // The camera sits 50 units along +Z, looks at the origin, and has Y as up.
            CYellowPages.GetServiceCamera().SetCameraViewMatrix(Matrix.CreateLookAt(new Vector3(0.0f, 0.0f, 50.0f), new Vector3(0.0f, 0.0f, 0.0f), Vector3.Up));
            // Uses a 45 degree field of view, the real viewport's aspect ratio, and near and far
            // planes of 1 and 1300. Anything closer than 1 or farther than 1300 units is clipped.
            CYellowPages.GetServiceCamera().SetCameraProjectionMatrix(Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45f), CGame.m_GraphicsDeviceMgr.GraphicsDevice.Viewport.AspectRatio, 1f, 1300.0f));
            // The primitive batch is created on the same device used for all other rendering.
            CYellowPages.CreatePrimitveBatch(CGame.m_GraphicsDeviceMgr.GraphicsDevice);

            // The camera starts only after both of its matrices have been set.
            CYellowPages.GetServiceCamera().Start();
        }

        protected override void UnloadContent()
        {

        }

        protected override void Update(GameTime gameTime)
        {
            // Engine services update before base.Update. That way the components added in the
            // constructor, controllers and then menus, see this frame's input and time.
            UpdateManagers(gameTime);

            base.Update(gameTime);
        }

        protected void UpdateManagers(GameTime gameTime)
        {
            // Time advances first so every service below uses this frame's delta.
            m_TimeManager.Update(gameTime);

            // Input and effects are frozen while an instrument is loading. Audio updates only when
            // the game is not paused.
            if (!m_ControllerManager.IsLoadingInstrument())
            {
                CYellowPages.GetServiceInput().Update(gameTime);
            }

            // The camera keeps updating while paused and while an instrument loads.
            CYellowPages.GetServiceCamera().Update(m_TimeManager);

            if (!IsPaused())
            {
                CYellowPages.GetServiceAudio().Update(m_TimeManager);
            }

            if (!m_ControllerManager.IsLoadingInstrument())
            {
                m_FXManager.Update(m_TimeManager);
            }
            
            // Scene nodes are refreshed last, after every service has run for this frame.
            m_SceneTree.UpdateAllSceneNodes();
        }

        protected override void Draw(GameTime gameTime)
        {
            // Every draw in this method, including the components drawn by base.Draw, is issued
            // between PreRender and PostRender.
            m_GraphicManager.PreRender(true);
            // View and projection are copied from the camera every frame, so camera changes show
            // without further calls.
            m_GraphicManager.SetMatrixView(CYellowPages.GetServiceCamera().GetViewMatrix());
            m_GraphicManager.SetMatrixProjection(CYellowPages.GetServiceCamera().GetCameraProjectionMatrix());

            // The scene tree is drawn first, then the graphic manager renders, then 2D text, and
            // components come last through base.Draw.
            m_SceneTree.Draw();

            m_GraphicManager.Render();
            m_Text2DManager.Render();

            base.Draw(gameTime);
            m_GraphicManager.PostRender();
        }



        //retourne le ratio entre la largeur et la taille de la fenetre d'affichage courant
        public static float GetScreenRatio()
        {
            // Uses the preferred size rather than the actual viewport: 1280/720 gives about 1.78.
            float fWidth = (float)(CGame.m_GraphicsDeviceMgr.PreferredBackBufferWidth);
            float fHeight = (float)(CGame.m_GraphicsDeviceMgr.PreferredBackBufferHeight);
            return fWidth / fHeight;
        }

        public void BeginLoading(PlayerIndex? a_eControllingPlayer)
        {
            // Pushes the single shared loading menu for the given player, which may be null.
            // EndLoading must follow to remove the same object.
            m_MenuMgr.AddMenu(m_MenuLoading, a_eControllingPlayer);
        }

        public void EndLoading()
        {
            m_MenuMgr.RemoveMenu(m_MenuLoading);
        }

        void GraphicPreparingDeviceSettings(object sender, PreparingDeviceSettingsEventArgs e)
        {
            // Checks every mode the default adapter reports. The last 1280x720 mode in the list is
            // the one whose format is kept.
            foreach (DisplayMode mode in GraphicsAdapter.DefaultAdapter.SupportedDisplayModes)
            {
                // Keeps the last 1280x720 mode listed and forces full screen without
                // multisampling. If no such mode exists, the default settings are left unchanged.
                if ((mode.Width == 1280) && (mode.Height==720))
                {
                    // The back buffer takes the surface format of the matching display mode.
                    e.GraphicsDeviceInformation.PresentationParameters.BackBufferFormat = mode.Format;
                    e.GraphicsDeviceInformation.PresentationParameters.BackBufferHeight = mode.Height;
                    e.GraphicsDeviceInformation.PresentationParameters.BackBufferWidth = mode.Width;
                    // Full screen is requested only when a 1280x720 mode is found.
                    e.GraphicsDeviceInformation.PresentationParameters.IsFullScreen = true;
                    e.GraphicsDeviceInformation.PresentationParameters.MultiSampleCount = 0;
                }
            }
        }
    };
}
