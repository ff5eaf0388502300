/*
 * Runs the concert screen: it lays out a stage backdrop with six spotlight panels, four animated
 * loudspeakers and a crowd of animated spectators, then plays the start sound and stops the menu
 * music. Each unpaused frame, Update gives the spots random new textures whenever the spot timer
 * has stopped, sets the crowd loop volume from the number of happy spectators, and animates the
 * speakers whose mapped instrument was played. It also moves the number of happy spectators toward
 * a target taken from a happiness score that instrument play raises and time lowers. Pressing
 * Start or losing pad 0 pauses the game and opens a pause menu, and the first play opens a how-to
 * menu held in a static field. LoadContent must run before Update, because it creates the panels,
 * quads, animations and sounds that Update uses.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SoulEngine.Game;
using SoulEngine.Graphic;
using SoulEngine.Services;
using SoulEngine.Tools;

namespace MyBand
{
    /// <summary>
    /// A concert scene drawn over the CMenuBackground backdrop, whose m_Panel holds the front decor
    /// and spotlight panels.
    /// </summary>
    internal class CMenuConcert : CMenuBackground
    {
        /// <summary>
        /// Every spectator array is sized from this count, and the happy target and crowd volume
        /// are scaled by it.
        /// </summary>
        private const int m_iSpectatorNb = 20;

        /// <summary>
        /// The six spotlight panels that UpdateSpotColor gives random new textures.
        /// </summary>
        private CUIPanel[] m_aPanelSpot;

        private CUIPanel m_PanelFront;

        private CTimerDuration m_TimerSpot;

        private Vector2 v2Pos;

        private Vector2 v2Size;

        private CRenderable2DQuad[] m_aRenderableQuadSpeaker;

        /// <summary>
        /// True until one unpaused Update has finished, so UpdateInstrument is skipped on the first
        /// frame after loading or after a pause.
        /// </summary>
        private bool m_bPause;

        private CTextureAnimation[] m_aAnimationSpeaker;

        private CRenderable2DQuad[] m_aRenderableQuadSpectator;

        private CTextureAnimation[] m_aAnimationSpectator;

        /// <summary>
        /// Flags for each spectator: happy ones keep animating and unhappy ones come to rest on
        /// their first frame. The number of true entries must always equal m_iSpectatorHappyNb.
        /// </summary>
        private bool[] m_abSpectatorHappy;

        private Vector2[] m_av2SpectatorPosition;

        private CTimer m_TimerNotPlaying;

        private CTimerLoop m_TimerSpectator;

        private int m_iSpectatorHappyNb;

        /// <summary>
        /// Set when the speaker's mapped instrument is played and cleared when its animation
        /// reaches the last frame.
        /// </summary>
        private bool[] m_abSpeakerAnimPlaying;

        private Vector2[] m_av2SpeakerPosition;

        private Vector2[] m_av2SpeakerSize;

        private float[] m_afSpeakerDepth;

        /// <summary>
        /// Maps each speaker slot (the index into the speaker arrays) to the player index whose
        /// instrument drives it.
        /// </summary>
        private int[] m_aiPlayer;

        protected CSoundInstance[] m_aSounds;

        protected CTimerDuration m_CrowdTimer;

        protected CTimer m_CrowdHappyTimer;

        private float fAngle;

        protected Texture2D[] m_aTexture;

        /// <summary>
        /// Happiness score. Each frame with play it rises by the played/connected instrument ratio,
        /// and it falls by 2 per unit of delta time. It is clamped to the range -3 to 15, and a
        /// score of 10 or more makes the whole crowd happy.
        /// </summary>
        private float m_fSpectatorHappinessCalculator;

        /// <summary>
        /// Cooldown before another happy cheer can play. It counts down by delta time and is set to
        /// 15 after each cheer.
        /// </summary>
        private float m_fHappySoundTimer;

        /// <summary>
        /// Countdown to the next unhappy sound. It runs down only while no spectator is happy.
        /// </summary>
        private float m_fUnhappySoundTimer;

        /// <summary>
        /// Static, so the how-to menu opened on the first play can be found again in the paused
        /// branch of Update and in UnloadContent.
        /// </summary>
        public static CMenuHowToStudio m_MenuHowTo;

        public CMenuConcert(string a_strTextureName)
            : base(a_strTextureName)
        {
            m_aPanelSpot = new CUIPanel[6];
            m_TimerSpot = new CTimerDuration(1f);
            v2Pos = new Vector2(0f, 0f);
            v2Size = new Vector2(0.5f, 0.5f);
            m_aRenderableQuadSpeaker = new CRenderable2DQuad[4];
            m_bPause = true;
            m_aAnimationSpeaker = new CTextureAnimation[4];
            m_aRenderableQuadSpectator = new CRenderable2DQuad[m_iSpectatorNb];
            m_aAnimationSpectator = new CTextureAnimation[m_iSpectatorNb];
            m_abSpectatorHappy = new bool[m_iSpectatorNb];
            m_av2SpectatorPosition = new Vector2[m_iSpectatorNb];
            m_TimerNotPlaying = new CTimer();
            m_TimerSpectator = new CTimerLoop(0.4f);
            // Starts at full, which matches LoadContent marking every spectator happy.
            m_iSpectatorHappyNb = m_iSpectatorNb;
            m_abSpeakerAnimPlaying = new bool[4];
            // Speaker slots 1 and 3 sit on the left (negative x) and slots 0 and 2 on the right;
            // each slot's size and depth come from the same index in the next two arrays.
            m_av2SpeakerPosition = new Vector2[4]
            {
                new Vector2(0.76f, -0.51f),
                new Vector2(-0.96f, -0.41f),
                new Vector2(0.96f, -0.41f),
                new Vector2(-0.76f, -0.51f)
            };
            m_av2SpeakerSize = new Vector2[4]
            {
                new Vector2(0.25f, 0.5f),
                new Vector2(0.36f, 0.72f),
                new Vector2(0.36f, 0.72f),
                new Vector2(0.25f, 0.5f)
            };
            m_afSpeakerDepth = new float[4] { 0.85f, 0.7f, 0.8f, 0.8f };
            // Speaker slot 0 follows player 2, slot 1 follows player 0, slot 2 follows player 3
            // and slot 3 follows player 1.
            m_aiPlayer = new int[4] { 2, 0, 3, 1 };
            m_aSounds = new CSoundInstance[(int)EConcertSound.Number];
            m_CrowdTimer = new CTimerDuration(10f);
            m_CrowdHappyTimer = new CTimer();
            m_aTexture = new Texture2D[(int)EConcertTexture.Number];
            m_bPause = true;
            m_fSpectatorHappinessCalculator = 0f;
            m_fHappySoundTimer = 0f;
            // The first UpdateSpectator call resets this to 5, because the crowd starts happy.
            m_fUnhappySoundTimer = 10f;
        }

        /// <summary>
        /// UpdateSpotColor picks any index below EConcertTexture.Number, so every one of those
        /// slots has to be loaded here before the spots start changing.
        /// </summary>
        private void LoadTextures()
        {
            m_aTexture[(int)EConcertTexture.Spot1] = CGame.m_ContentGame.Load<Texture2D>("Decor/Spot/spot0001");
            m_aTexture[(int)EConcertTexture.Spot2] = CGame.m_ContentGame.Load<Texture2D>("Decor/Spot/spot0002");
            m_aTexture[(int)EConcertTexture.Spot3] = CGame.m_ContentGame.Load<Texture2D>("Decor/Spot/spot0003");
            m_aTexture[(int)EConcertTexture.Spot4] = CGame.m_ContentGame.Load<Texture2D>("Decor/Spot/spot0004");
            m_aTexture[(int)EConcertTexture.Spot5] = CGame.m_ContentGame.Load<Texture2D>("Decor/Spot/spot0005");
            m_aTexture[(int)EConcertTexture.Spot6] = CGame.m_ContentGame.Load<Texture2D>("Decor/Spot/spot0006");
            m_aTexture[(int)EConcertTexture.Spot7] = CGame.m_ContentGame.Load<Texture2D>("Decor/Spot/spot0007");
            m_aTexture[(int)EConcertTexture.Spot8] = CGame.m_ContentGame.Load<Texture2D>("Decor/Spot/spot0008");
            m_aTexture[(int)EConcertTexture.Spot9] = CGame.m_ContentGame.Load<Texture2D>("Decor/Spot/spot0009");
            m_aTexture[(int)EConcertTexture.Spot10] = CGame.m_ContentGame.Load<Texture2D>("Decor/Spot/spot0010");
        }

        /// <summary>
        /// UnloadContent calls Unload on every slot below EConcertSound.Number, so each slot must
        /// get an instance here.
        /// </summary>
        private void LoadAllSounds()
        {
            m_aSounds[(int)EConcertSound.CrowdHappy1] = new CSoundInstance(new CSound("Audio/Concert/crowd_happy1"));
            m_aSounds[(int)EConcertSound.CrowdHappy2] = new CSoundInstance(new CSound("Audio/Concert/crowd_happy2"));
            m_aSounds[(int)EConcertSound.CrowdUnhappy] = new CSoundInstance(new CSound("Audio/Concert/crowd_unhappy"));
            m_aSounds[(int)EConcertSound.Start] = new CSoundInstance(new CSound("Audio/Concert/live_start"));
            m_aSounds[(int)EConcertSound.CrowdHappyLoop] = new CSoundInstance(new CSound("Audio/Concert/crowd_happy_loop_01", true));
            // The crowd loop is restarted and scaled by UpdateCrowd each frame.
            m_aSounds[(int)EConcertSound.CrowdHappyLoop].SetLoop(true);
            // While the start sound is playing, UpdateSpectator forces the whole crowd to be
            // happy.
            PlaySound(EConcertSound.Start);
        }

        public override void LoadContent()
        {
            // Runs first, because the spotlight panels below are built from m_aTexture.
            LoadTextures();
            base.LoadContent();
            CGame.m_ControllerManager.StartAllInstrument();
            // The backdrop stays at Normal priority, and the spotlight panels are raised to
            // AboveNormal further down.
            m_Panel.Get2DObject().GetRenderable().SetPriority(EGraphicPriority.Normal);
            Texture2D textureFront = CGame.m_ContentGame.Load<Texture2D>("Decor/decor_live");
            m_PanelFront = new CUIPanel(textureFront);
            m_PanelFront.SetSize(new Vector2(2f, 2f));
            m_PanelFront.SetPosition(new Vector2(0f, 0f));
            m_PanelFront.SetVisible(true);
            // Layer depths in this scene: spectators 0.47 to 0.49, front decor 0.5, spots 0.51,
            // speakers 0.7 to 0.85.
            m_PanelFront.SetLayerDepth(0.5f);
            m_Panel.AddObject(m_PanelFront);
            // Every spot starts with the Spot2 texture. Only the size is shared; the position and
            // tilt angle differ for each spot.
            m_aPanelSpot[0] = new CUIPanel(m_aTexture[(int)EConcertTexture.Spot2]);
            m_aPanelSpot[0].SetSize(new Vector2(0.38f, 1.35f));
            m_aPanelSpot[0].SetPosition(new Vector2(0.46f, 0.45f));
            m_aPanelSpot[0].SetVisible(true);
            m_aPanelSpot[0].SetLayerDepth(0.51f);
            m_aPanelSpot[0].SetAngle(-0.17f);
            m_Panel.AddObject(m_aPanelSpot[0]);
            m_aPanelSpot[1] = new CUIPanel(m_aTexture[(int)EConcertTexture.Spot2]);
            m_aPanelSpot[1].SetSize(new Vector2(0.38f, 1.35f));
            m_aPanelSpot[1].SetPosition(new Vector2(-1.03f, 0.28f));
            m_aPanelSpot[1].SetVisible(true);
            m_aPanelSpot[1].SetLayerDepth(0.51f);
            m_aPanelSpot[1].SetAngle(-0.49f);
            m_Panel.AddObject(m_aPanelSpot[1]);
            m_aPanelSpot[2] = new CUIPanel(m_aTexture[(int)EConcertTexture.Spot2]);
            m_aPanelSpot[2].SetSize(new Vector2(0.38f, 1.35f));
            m_aPanelSpot[2].SetPosition(new Vector2(-0.61f, 0.38f));
            m_aPanelSpot[2].SetVisible(true);
            m_aPanelSpot[2].SetLayerDepth(0.51f);
            m_aPanelSpot[2].SetAngle(-0.32f);
            m_Panel.AddObject(m_aPanelSpot[2]);
            m_aPanelSpot[3] = new CUIPanel(m_aTexture[(int)EConcertTexture.Spot2]);
            m_aPanelSpot[3].SetSize(new Vector2(0.38f, 1.35f));
            m_aPanelSpot[3].SetPosition(new Vector2(-0.18f, 0.56f));
            m_aPanelSpot[3].SetVisible(true);
            m_aPanelSpot[3].SetLayerDepth(0.51f);
            m_aPanelSpot[3].SetAngle(0.17f);
            m_Panel.AddObject(m_aPanelSpot[3]);
            m_aPanelSpot[4] = new CUIPanel(m_aTexture[(int)EConcertTexture.Spot2]);
            m_aPanelSpot[4].SetSize(new Vector2(0.38f, 1.35f));
            m_aPanelSpot[4].SetPosition(new Vector2(0.17f, 0.33f));
            m_aPanelSpot[4].SetVisible(true);
            m_aPanelSpot[4].SetLayerDepth(0.51f);
            m_aPanelSpot[4].SetAngle(-0.53f);
            m_Panel.AddObject(m_aPanelSpot[4]);
            m_aPanelSpot[5] = new CUIPanel(m_aTexture[(int)EConcertTexture.Spot2]);
            m_aPanelSpot[5].SetSize(new Vector2(0.38f, 1.35f));
            m_aPanelSpot[5].SetPosition(new Vector2(1.05f, 0.6f));
            m_aPanelSpot[5].SetVisible(true);
            m_aPanelSpot[5].SetAngle(0.41f);
            m_aPanelSpot[5].SetLayerDepth(0.51f);
            m_Panel.AddObject(m_aPanelSpot[5]);
            for (int i = 0; i < 6; i++)
            {
                m_aPanelSpot[i].Get2DObject().GetRenderable().SetPriority(EGraphicPriority.AboveNormal);
            }
            CGraphicManager graphicManager = CGame.m_GraphicManager;
            for (int i = 0; i < 4; i++)
            {
                m_aRenderableQuadSpeaker[i] = graphicManager.Create2DQuad(m_av2SpeakerPosition[i], m_av2SpeakerSize[i]);
                m_aRenderableQuadSpeaker[i].SetLayerDepth(m_afSpeakerDepth[i]);
            }
            // Mirrors the two left-side speakers so that they face the right-side pair.
            m_aRenderableQuadSpeaker[1].SetTextureRightToLeft();
            m_aRenderableQuadSpeaker[3].SetTextureRightToLeft();
            for (int i = 0; i < 4; i++)
            {
                m_aAnimationSpeaker[i] = new CTextureAnimation();
                m_aAnimationSpeaker[i].CreateAnimation(CGame.m_ContentGame, "Animation/LoudSpeaker/baffle_", 10, 0.4f, 4);
                m_aAnimationSpeaker[i].StartAnimation(m_aRenderableQuadSpeaker[i]);
            }
            for (int i = 0; i < m_iSpectatorNb; i++)
            {
                // This size is only a placeholder; ComputeSpectatorRandomPosition replaces it with
                // a size for each row.
                m_aRenderableQuadSpectator[i] = graphicManager.Create2DQuad(Vector2.Zero, new Vector2(0.35f, 0.6f));
                m_aRenderableQuadSpectator[i].SetLayerDepth(0.49f);
            }
            for (int i = 0; i < m_iSpectatorNb; i++)
            {
                m_aAnimationSpectator[i] = new CTextureAnimation();
                m_aAnimationSpectator[i].CreateAnimation(CGame.m_ContentGame, "Animation/Spectator/spectateur_", 8, 0.55f, 3);
                m_aAnimationSpectator[i].StartAnimation(m_aRenderableQuadSpectator[i]);
                // Every spectator starts happy, which matches m_iSpectatorHappyNb being set to the
                // full count in the constructor.
                m_abSpectatorHappy[i] = true;
            }
            // Must come after the quads and animations exist, because it changes their size,
            // colour and mirroring and advances each animation.
            ComputeSpectatorRandomPosition();
            for (int i = 0; i < m_iSpectatorNb; i++)
            {
                m_aRenderableQuadSpectator[i].SetPosition(m_av2SpectatorPosition[i]);
            }
            // Loading the sounds also starts the start sound.
            LoadAllSounds();
            MenuManager.StopMusic();
        }

        public override void UnloadContent()
        {
            // Releases the speaker and spectator quads, the spots, the front panel, every sound,
            // and the how-to menu if one is still held.
            base.UnloadContent();
            for (int i = 0; i < 4; i++)
            {
                m_aRenderableQuadSpeaker[i].Unload();
            }
            for (int i = 0; i < m_iSpectatorNb; i++)
            {
                m_aRenderableQuadSpectator[i].Unload();
            }
            for (int i = 0; i < 6; i++)
            {
                m_aPanelSpot[i].Unload();
            }
            m_PanelFront.Unload();
            for (int i = 0; i < (int)EConcertSound.Number; i++)
            {
                m_aSounds[i].Unload();
            }
            if (m_MenuHowTo != null)
            {
                m_MenuHowTo.UnloadContent();
            }
        }

        private void UpdateCrowd(float a_fDeltaT)
        {
            // The volume scales linearly with happy spectators, up to 0.25. For example, 10 of 20
            // happy gives 0.25 * 10 / 20 = 0.125, and an empty crowd gives 0.
            float fVolume = 0.25f * m_iSpectatorHappyNb / m_iSpectatorNb;
            CSoundInstance crowdLoop = m_aSounds[(int)EConcertSound.CrowdHappyLoop];
            // Starts the loop again whenever it is not playing, so the loop begins on the first
            // frame.
            if (!crowdLoop.IsPlaying())
            {
                crowdLoop.Play();
            }
            crowdLoop.SetVolume(fVolume);
        }

        private void UpdateSpotColor(float a_fDeltaT)
        {
            // When the timer has stopped, it is started again and all six spots get random
            // textures. A spot can draw the same texture it already shows.
            if (!m_TimerSpot.IsRunning())
            {
                m_TimerSpot.Start();
                for (int i = 0; i < 6; i++)
                {
                    EConcertTexture index = (EConcertTexture)CRandom.GetRandomInt((int)EConcertTexture.Number);
                    m_aPanelSpot[i].SetTexture(m_aTexture[(int)index]);
                }
            }
            // Advancing the timer after the check means the new textures hold for the timer's full
            // duration.
            m_TimerSpot.Update(a_fDeltaT);
        }

        private void UpdateLoudSpeaker(float a_fDeltaT)
        {
            for (int i = 0; i < 4; i++)
            {
                // m_aiPlayer maps each speaker slot to a player index, so the speakers are not in
                // player order.
                CInstrument instrument = CGame.m_ControllerManager.GetInstrument(m_aiPlayer[i]);
                // A played instrument starts its speaker's animation. Playing on every frame keeps
                // the animation cycling.
                if (instrument != null && instrument.Played)
                {
                    m_TimerNotPlaying.Restart();
                    m_abSpeakerAnimPlaying[i] = true;
                }
                if (m_abSpeakerAnimPlaying[i])
                {
                    // The check comes before UpdateAnimation, so the step that reaches the last
                    // frame is still applied before the speaker stops.
                    if (m_aAnimationSpeaker[i].IsAnimLastFrame(a_fDeltaT))
                    {
                        m_abSpeakerAnimPlaying[i] = false;
                    }
                    m_aAnimationSpeaker[i].UpdateAnimation(a_fDeltaT);
                }
            }
        }

        private void UpdateSpectator(float a_fDeltaT)
        {
            // The cheer cooldown only counts down; it goes no lower than the step that takes it to
            // zero or below.
            if (m_fHappySoundTimer > 0f)
            {
                m_fHappySoundTimer -= a_fDeltaT;
            }
            // Only connected instruments are counted, so a missing player does not lower the
            // ratio.
            int iNbInstrument = 0;
            int iNbInstrumentPlayed = 0;
            for (int i = 0; i < 4; i++)
            {
                CInstrument instrument = CGame.m_ControllerManager.GetInstrument(m_aiPlayer[i]);
                if (instrument != null)
                {
                    iNbInstrument++;
                    if (instrument.Played)
                    {
                        iNbInstrumentPlayed++;
                    }
                }
            }
            // When iNbInstrumentPlayed is above zero, iNbInstrument is too, so the division cannot
            // be by zero. For example, 2 of 4 played adds 0.5 in that frame.
            if (iNbInstrumentPlayed > 0)
            {
                m_fSpectatorHappinessCalculator += (float)iNbInstrumentPlayed / iNbInstrument;
            }
            // The gain is per frame but the decay is per unit of delta time. At a step of about
            // 0.0167, one frame of full play (+1) outweighs the 0.033 decay by about 30 times.
            m_fSpectatorHappinessCalculator -= 2f * a_fDeltaT;
            if (m_fSpectatorHappinessCalculator < -3f)
            {
                m_fSpectatorHappinessCalculator = -3f;
            }
            else if (m_fSpectatorHappinessCalculator > 15f)
            {
                // At the ceiling, one of two cheers plays, then the cooldown blocks another for 15
                // units of delta time. The score is pinned at 15 either way.
                if (m_fHappySoundTimer <= 0f)
                {
                    // GetRandomInt(2) picks one of the two happy cheers.
                    int randomInt = CRandom.GetRandomInt(2);
                    if (randomInt == 0)
                    {
                        m_aSounds[(int)EConcertSound.CrowdHappy1].Play();
                    }
                    else
                    {
                        m_aSounds[(int)EConcertSound.CrowdHappy2].Play();
                    }
                    m_fHappySoundTimer = 15f;
                }
                m_fSpectatorHappinessCalculator = 15f;
            }
            // Target = 20 * score / 10. A score of 5 gives 10 happy spectators, and any score of
            // 10 or more gives 20 after the clamp. The range from 10 to 15 is a buffer in which
            // the whole crowd stays happy while the score decays.
            int iHappyTarget = (int)(m_iSpectatorNb * m_fSpectatorHappinessCalculator / 10f);
            if (iHappyTarget > m_iSpectatorNb)
            {
                iHappyTarget = m_iSpectatorNb;
            }
            else if (iHappyTarget < 0)
            {
                iHappyTarget = 0;
            }
            // During the start sound the crowd is kept fully happy, whatever the score.
            if (m_aSounds[(int)EConcertSound.Start].IsPlaying())
            {
                iHappyTarget = m_iSpectatorNb;
            }
            // Each pass starts at a random index and walks forward, wrapping around, to the next
            // happy spectator. The walk ends because the happy count is above the target, which is
            // at least 0, so a happy spectator exists.
            while (iHappyTarget < m_iSpectatorHappyNb)
            {
                int iSpectator = CRandom.GetRandomInt(m_iSpectatorNb);
                while (!m_abSpectatorHappy[iSpectator])
                {
                    iSpectator++;
                    if (iSpectator >= m_iSpectatorNb)
                    {
                        iSpectator = 0;
                    }
                }
                m_abSpectatorHappy[iSpectator] = false;
                m_iSpectatorHappyNb--;
            }
            // This mirrors the loop above for unhappy spectators. One exists because the happy
            // count is below the target, which is at most m_iSpectatorNb.
            while (iHappyTarget > m_iSpectatorHappyNb)
            {
                int iSpectator = CRandom.GetRandomInt(m_iSpectatorNb);
                while (m_abSpectatorHappy[iSpectator])
                {
                    iSpectator++;
                    if (iSpectator >= m_iSpectatorNb)
                    {
                        iSpectator = 0;
                    }
                }
                m_abSpectatorHappy[iSpectator] = true;
                m_iSpectatorHappyNb++;
            }
            // With nobody happy, an unhappy sound plays after 5 units of delta time and then every
            // 5 after that. Any happy spectator resets the wait.
            if (m_iSpectatorHappyNb == 0)
            {
                m_fUnhappySoundTimer -= a_fDeltaT;
                if (m_fUnhappySoundTimer <= 0f)
                {
                    m_aSounds[(int)EConcertSound.CrowdUnhappy].Play();
                    m_fUnhappySoundTimer = 5f;
                }
            }
            else
            {
                m_fUnhappySoundTimer = 5f;
            }
            // Positions are applied again from m_av2SpectatorPosition every frame.
            for (int i = 0; i < m_iSpectatorNb; i++)
            {
                m_aRenderableQuadSpectator[i].SetPosition(m_av2SpectatorPosition[i]);
            }
            // Happy spectators keep looping their animation. Unhappy ones advance only until
            // IsAnimFirstFrame reports true, so they settle on the first frame.
            for (int i = 0; i < m_iSpectatorNb; i++)
            {
                if (m_abSpectatorHappy[i])
                {
                    m_aAnimationSpectator[i].UpdateAnimation(a_fDeltaT);
                }
                else if (!m_aAnimationSpectator[i].IsAnimFirstFrame(a_fDeltaT))
                {
                    m_aAnimationSpectator[i].UpdateAnimation(a_fDeltaT);
                }
            }
        }

        /// <summary>
        /// Sorts the spectators into three rows by index: 0–5 go to the front (y -0.8, depth 0.49),
        /// 6–12 to the middle (y -0.9, depth 0.48), and 13–19 to the back (y -1, depth 0.47). Rows
        /// further back are larger and darker.
        /// </summary>
        private void ComputeSpectatorRandomPosition()
        {
            int iRowSize = 6;
            // The step is 2 / 6 = 0.333. The front row covers x = -1 to 0.667, and the middle and
            // back rows, with seven spectators each, run from -1 to 1.
            float fStepX = 2f / iRowSize;
            float fPosX = -1f;
            bool bMiddleRowStarted = false;
            bool bBackRowStarted = false;
            for (int i = 0; i < m_iSpectatorNb; i++)
            {
                if (i < iRowSize)
                {
                    m_aRenderableQuadSpectator[i].SetLayerDepth(0.49f);
                    m_aRenderableQuadSpectator[i].SetColor(Color.DarkGray);
                    m_aRenderableQuadSpectator[i].SetSize(new Vector2(0.35f, 0.7f));
                    m_av2SpectatorPosition[i].Y = -0.8f;
                }
                else if (i > iRowSize * 2)
                {
                    m_aRenderableQuadSpectator[i].SetColor(Color.DimGray);
                    m_aRenderableQuadSpectator[i].SetLayerDepth(0.47f);
                    // fPosX returns to -1 only at the first spectator of the row, index 13; after
                    // that it keeps stepping.
                    if (!bBackRowStarted)
                    {
                        fPosX = -1f;
                    }
                    bBackRowStarted = true;
                    m_aRenderableQuadSpectator[i].SetSize(new Vector2(0.55f, 0.9f));
                    m_av2SpectatorPosition[i].Y = -1f;
                }
                else
                {
                    m_aRenderableQuadSpectator[i].SetColor(Color.Gray);
                    m_aRenderableQuadSpectator[i].SetLayerDepth(0.48f);
                    if (!bMiddleRowStarted)
                    {
                        fPosX = -1f;
                    }
                    bMiddleRowStarted = true;
                    m_aRenderableQuadSpectator[i].SetSize(new Vector2(0.45f, 0.8f));
                    m_av2SpectatorPosition[i].Y = -0.9f;
                }
                // Random offsets scaled by 0.1 on x and 0.01 on y, together with random mirroring,
                // break up the even grid.
                m_av2SpectatorPosition[i].X = fPosX + CRandom.GetRandomAround0() * 0.1f;
                m_av2SpectatorPosition[i].Y += 0.01f * CRandom.GetRandomAround0();
                if (CRandom.GetRandomBool())
                {
                    m_aRenderableQuadSpectator[i].SetTextureRightToLeft();
                }
                // Advances each animation by a random share of its duration, so the spectators do
                // not move in step.
                m_aAnimationSpectator[i].UpdateAnimation(CRandom.GetRandom() * m_aAnimationSpectator[i].GetAnimDuration());
                fPosX += fStepX;
            }
        }

        public override void Update(bool a_bOtherScreenHasFocus, bool a_bCoveredByOtherScreen)
        {
            // While paused, the scene does not update. The paused branch returns unless a how-to
            // menu is held and is no longer the current menu. When it is no longer current, it is
            // unloaded, cleared and the game resumed. A pause from CMenuPause returns here because
            // m_MenuHowTo is null.
            if (CGame.IsPaused())
            {
                m_bPause = true;
                if (m_MenuHowTo == null || MenuManager.IsMenuCurrent(m_MenuHowTo))
                {
                    return;
                }
                m_MenuHowTo.UnloadContent();
                m_MenuHowTo = null;
                CGame.ResumeGame();
            }
            else
            {
                float deltaTime = CGame.m_TimeManager.m_fDeltaTime;
                UpdateSpotColor(deltaTime);
                UpdateCrowd(deltaTime);
                m_PanelFront.Update(deltaTime);
                for (int i = 0; i < 6; i++)
                {
                    m_aPanelSpot[i].Update(deltaTime);
                }
                UpdateLoudSpeaker(deltaTime);
                UpdateSpectator(deltaTime);
                // The Start action or a disconnected pad 0 pauses the game and pushes the pause
                // menu. The rest of this frame still runs.
                if (CGame.m_ControllerManager.IsActionValid(EMenuAction.Start) || !CProfileManager.IsPadConnected(0))
                {
                    CGame.PauseGame();
                    MenuManager.AddMenu(new CMenuPause(CLocalization.GetLocText(ELocText.MenuPauseTitle, CGame.m_eLanguage), "Texture/Menu/Fond_Pause", 0.3f), ControllingPlayer);
                }
                base.Update(a_bOtherScreenHasFocus, a_bCoveredByOtherScreen);
                // The speaker and spectator updates above read Played before UpdateInstrument
                // runs, so they see the state left by the previous frame's update.
                if (!m_bPause)
                {
                    CGame.m_ControllerManager.UpdateInstrument(CGame.m_TimeManager);
                }
                m_bPause = false;
                // On the first play, the flag is cleared and the game paused, then the how-to menu
                // is pushed. The paused branch resumes the game once that menu is no longer
                // current.
                if (CSaveManager.m_bFirstTimePlaying)
                {
                    CSaveManager.m_bFirstTimePlaying = false;
                    CGame.PauseGame();
                    m_MenuHowTo = new CMenuHowToStudio();
                    MenuManager.AddMenu(m_MenuHowTo, ControllingPlayer);
                }
            }
        }

        public void PlaySound(EConcertSound a_eSound)
        {
            CSoundInstance sound = m_aSounds[(int)a_eSound];
            // The null check covers sounds not yet loaded. A sound that is already playing is not
            // restarted.
            if (sound != null && !sound.IsPlaying())
            {
                sound.Play();
            }
        }

        public void StopSound(EConcertSound a_eSound)
        {
            CSoundInstance sound = m_aSounds[(int)a_eSound];
            // Stops with an argument of 1. A sound that is stopped or already fading out is left
            // alone, so the fade is not issued again.
            if (sound != null && sound.IsPlaying() && !sound.IsFadingOut())
            {
                sound.Stop(1f);
            }
        }
    }
}
