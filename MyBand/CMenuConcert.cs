using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SoulEngine.Game;
using SoulEngine.Graphic;
using SoulEngine.Services;
using SoulEngine.Tools;

namespace MyBand
{
    internal class CMenuConcert : CMenuBackground
    {
        private const int m_iSpectatorNb = 20;

        private CUIPanel[] m_aPanelSpot;

        private CUIPanel m_PanelFront;

        private CTimerDuration m_TimerSpot;

        private Vector2 v2Pos;

        private Vector2 v2Size;

        private CRenderable2DQuad[] m_aRenderableQuadSpeaker;

        private bool m_bPause;

        private CTextureAnimation[] m_aAnimationSpeaker;

        private CRenderable2DQuad[] m_aRenderableQuadSpectator;

        private CTextureAnimation[] m_aAnimationSpectator;

        private bool[] m_abSpectatorHappy;

        private Vector2[] m_av2SpectatorPosition;

        private CTimer m_TimerNotPlaying;

        private CTimerLoop m_TimerSpectator;

        private int m_iSpectatorHappyNb;

        private bool[] m_abSpeakerAnimPlaying;

        private Vector2[] m_av2SpeakerPosition;

        private Vector2[] m_av2SpeakerSize;

        private float[] m_afSpeakerDepth;

        private int[] m_auiPlayer;

        protected CSoundInstance[] m_aSounds;

        protected CTimerDuration m_CrowdTimer;

        protected CTimer m_CrowdHappyTimer;

        private float fAngle;

        protected Texture2D[] m_aTexture;

        private float m_fSpectatorHappinessCalculator;

        private float m_fHappySoundTimer;

        private float m_fUnhappySoundTimer;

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
            m_aRenderableQuadSpectator = new CRenderable2DQuad[20];
            m_aAnimationSpectator = new CTextureAnimation[20];
            m_abSpectatorHappy = new bool[20];
            m_av2SpectatorPosition = new Vector2[20];
            m_TimerNotPlaying = new CTimer();
            m_TimerSpectator = new CTimerLoop(0.4f);
            // Starts at 20 to match LoadContent, which sets every spectator happy.
            m_iSpectatorHappyNb = 20;
            m_abSpeakerAnimPlaying = new bool[4];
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
            // Speaker slot to player index: slot 0 is player 2, slot 1 is player 0, slot 2 is
            // player 3 and slot 3 is player 1.
            m_auiPlayer = new int[4] { 2, 0, 3, 1 };
            m_aSounds = new CSoundInstance[5];
            m_CrowdTimer = new CTimerDuration(10f);
            m_CrowdHappyTimer = new CTimer();
            m_aTexture = new Texture2D[10];
            m_bPause = true;
            m_fSpectatorHappinessCalculator = 0f;
            m_fHappySoundTimer = 0f;
            // Delay before the first unhappy sound once the crowd is empty. Later repeats use 5
            // seconds.
            m_fUnhappySoundTimer = 10f;
        }

        private void LoadTextures()
        {
            m_aTexture[0] = CGame.m_ContentGame.Load<Texture2D>("Decor/Spot/spot0001");
            m_aTexture[1] = CGame.m_ContentGame.Load<Texture2D>("Decor/Spot/spot0002");
            m_aTexture[2] = CGame.m_ContentGame.Load<Texture2D>("Decor/Spot/spot0003");
            m_aTexture[3] = CGame.m_ContentGame.Load<Texture2D>("Decor/Spot/spot0004");
            m_aTexture[4] = CGame.m_ContentGame.Load<Texture2D>("Decor/Spot/spot0005");
            m_aTexture[5] = CGame.m_ContentGame.Load<Texture2D>("Decor/Spot/spot0006");
            m_aTexture[6] = CGame.m_ContentGame.Load<Texture2D>("Decor/Spot/spot0007");
            m_aTexture[7] = CGame.m_ContentGame.Load<Texture2D>("Decor/Spot/spot0008");
            m_aTexture[8] = CGame.m_ContentGame.Load<Texture2D>("Decor/Spot/spot0009");
            m_aTexture[9] = CGame.m_ContentGame.Load<Texture2D>("Decor/Spot/spot0010");
        }

        private void LoadAllSounds()
        {
            m_aSounds[1] = new CSoundInstance(new CSound("Audio/Concert/crowd_happy1"));
            m_aSounds[2] = new CSoundInstance(new CSound("Audio/Concert/crowd_happy2"));
            m_aSounds[3] = new CSoundInstance(new CSound("Audio/Concert/crowd_unhappy"));
            m_aSounds[0] = new CSoundInstance(new CSound("Audio/Concert/live_start"));
            m_aSounds[4] = new CSoundInstance(new CSound("Audio/Concert/crowd_happy_loop_01", a_bLoop: true));
            // Slot 4 is the crowd loop that UpdateCrowd restarts and scales each frame.
            m_aSounds[4].SetLoop(a_bLoop: true);
            // Plays live_start at load. Until it ends, UpdateSpectator keeps the crowd fully
            // happy.
            PlaySound(EConcertSound.Start);
        }

        public override void LoadContent()
        {
            LoadTextures();
            base.LoadContent();
            CGame.m_ControllerManager.StartAllInstrument();
            m_Panel.Get2DObject().GetRenderable().SetPriority(EGraphicPriority.Normal);
            Texture2D a_TextureFront = CGame.m_ContentGame.Load<Texture2D>("Decor/decor_live");
            m_PanelFront = new CUIPanel(a_TextureFront);
            m_PanelFront.SetSize(new Vector2(2f, 2f));
            m_PanelFront.SetPosition(new Vector2(0f, 0f));
            m_PanelFront.SetVisible(a_bVisible: true);
            m_PanelFront.SetLayerDepth(0.5f);
            m_Panel.AddObject(m_PanelFront);
            m_aPanelSpot[0] = new CUIPanel(m_aTexture[1]);
            m_aPanelSpot[0].SetSize(new Vector2(0.38f, 1.35f));
            m_aPanelSpot[0].SetPosition(new Vector2(0.46f, 0.45f));
            m_aPanelSpot[0].SetVisible(a_bVisible: true);
            m_aPanelSpot[0].SetLayerDepth(0.51f);
            m_aPanelSpot[0].SetAngle(-0.17f);
            m_Panel.AddObject(m_aPanelSpot[0]);
            m_aPanelSpot[1] = new CUIPanel(m_aTexture[1]);
            m_aPanelSpot[1].SetSize(new Vector2(0.38f, 1.35f));
            m_aPanelSpot[1].SetPosition(new Vector2(-1.03f, 0.28f));
            m_aPanelSpot[1].SetVisible(a_bVisible: true);
            m_aPanelSpot[1].SetLayerDepth(0.51f);
            m_aPanelSpot[1].SetAngle(-0.49f);
            m_Panel.AddObject(m_aPanelSpot[1]);
            m_aPanelSpot[2] = new CUIPanel(m_aTexture[1]);
            m_aPanelSpot[2].SetSize(new Vector2(0.38f, 1.35f));
            m_aPanelSpot[2].SetPosition(new Vector2(-0.61f, 0.38f));
            m_aPanelSpot[2].SetVisible(a_bVisible: true);
            m_aPanelSpot[2].SetLayerDepth(0.51f);
            m_aPanelSpot[2].SetAngle(-0.32f);
            m_Panel.AddObject(m_aPanelSpot[2]);
            m_aPanelSpot[3] = new CUIPanel(m_aTexture[1]);
            m_aPanelSpot[3].SetSize(new Vector2(0.38f, 1.35f));
            m_aPanelSpot[3].SetPosition(new Vector2(-0.18f, 0.56f));
            m_aPanelSpot[3].SetVisible(a_bVisible: true);
            m_aPanelSpot[3].SetLayerDepth(0.51f);
            m_aPanelSpot[3].SetAngle(0.17f);
            m_Panel.AddObject(m_aPanelSpot[3]);
            m_aPanelSpot[4] = new CUIPanel(m_aTexture[1]);
            m_aPanelSpot[4].SetSize(new Vector2(0.38f, 1.35f));
            m_aPanelSpot[4].SetPosition(new Vector2(0.17f, 0.33f));
            m_aPanelSpot[4].SetVisible(a_bVisible: true);
            m_aPanelSpot[4].SetLayerDepth(0.51f);
            m_aPanelSpot[4].SetAngle(-0.53f);
            m_Panel.AddObject(m_aPanelSpot[4]);
            m_aPanelSpot[5] = new CUIPanel(m_aTexture[1]);
            m_aPanelSpot[5].SetSize(new Vector2(0.38f, 1.35f));
            m_aPanelSpot[5].SetPosition(new Vector2(1.05f, 0.6f));
            m_aPanelSpot[5].SetVisible(a_bVisible: true);
            m_aPanelSpot[5].SetAngle(0.41f);
            m_aPanelSpot[5].SetLayerDepth(0.51f);
            m_Panel.AddObject(m_aPanelSpot[5]);
            for (int i = 0; i < 6; i++)
            {
                m_aPanelSpot[i].Get2DObject().GetRenderable().SetPriority(EGraphicPriority.AboveNormal);
            }
            CGraphicManager graphicManager = CGame.m_GraphicManager;
            for (int j = 0; j < 4; j++)
            {
                m_aRenderableQuadSpeaker[j] = graphicManager.Create2DQuad(m_av2SpeakerPosition[j], m_av2SpeakerSize[j]);
                m_aRenderableQuadSpeaker[j].SetLayerDepth(m_afSpeakerDepth[j]);
            }
            // Speakers 1 and 3 sit on the left (negative x), so their texture is mirrored.
            m_aRenderableQuadSpeaker[1].SetTextureRightToLeft();
            m_aRenderableQuadSpeaker[3].SetTextureRightToLeft();
            for (int k = 0; k < 4; k++)
            {
                m_aAnimationSpeaker[k] = new CTextureAnimation();
                m_aAnimationSpeaker[k].CreateAnimation(CGame.m_ContentGame, "Animation/LoudSpeaker/baffle_", 10, 0.4f, 4);
                m_aAnimationSpeaker[k].StartAnimation(m_aRenderableQuadSpeaker[k]);
            }
            for (int l = 0; l < 20; l++)
            {
                m_aRenderableQuadSpectator[l] = graphicManager.Create2DQuad(Vector2.Zero, new Vector2(0.35f, 0.6f));
                m_aRenderableQuadSpectator[l].SetLayerDepth(0.49f);
            }
            for (int m = 0; m < 20; m++)
            {
                m_aAnimationSpectator[m] = new CTextureAnimation();
                m_aAnimationSpectator[m].CreateAnimation(CGame.m_ContentGame, "Animation/Spectator/spectateur_", 8, 0.55f, 3);
                m_aAnimationSpectator[m].StartAnimation(m_aRenderableQuadSpectator[m]);
                m_abSpectatorHappy[m] = true;
            }
            // Positions are computed after the animations exist, because the method also offsets
            // each animation.
            ComputeSpectatorRandomPosition();
            for (int n = 0; n < 20; n++)
            {
                m_aRenderableQuadSpectator[n].SetPosition(m_av2SpectatorPosition[n]);
            }
            LoadAllSounds();
            MenuManager.StopMusic();
        }

        public override void UnloadContent()
        {
            base.UnloadContent();
            for (int i = 0; i < 4; i++)
            {
                m_aRenderableQuadSpeaker[i].Unload();
            }
            for (int j = 0; j < 20; j++)
            {
                m_aRenderableQuadSpectator[j].Unload();
            }
            for (int k = 0; k < 6; k++)
            {
                m_aPanelSpot[k].Unload();
            }
            m_PanelFront.Unload();
            for (int l = 0; l < 5; l++)
            {
                m_aSounds[l].Unload();
            }
            // m_MenuHowTo is static, so it is unloaded here if it is still open when this screen
            // unloads.
            if (m_MenuHowTo != null)
            {
                m_MenuHowTo.UnloadContent();
            }
        }

        private void UpdateCrowd(float a_fDeltaT)
        {
            // Crowd loop volume grows with the number of happy spectators and peaks at 0.25. For
            // example, 10 of 20 happy gives 0.25 * 10 / 20 = 0.125.
            float num = 0.25f * (float)m_iSpectatorHappyNb / 20f;
            CSoundInstance cSoundInstance = m_aSounds[4];
            if (!cSoundInstance.IsPlaying())
            {
                cSoundInstance.Play();
            }
            cSoundInstance.SetVolume(num);
        }

        private void UpdateSpotColor(float a_fDeltaT)
        {
            if (!m_TimerSpot.IsRunning())
            {
                m_TimerSpot.Start();
                for (int i = 0; i < 6; i++)
                {
                    // Each time the 1-second spot timer ends, every spot independently takes one
                    // of the 10 spot textures at random.
                    EConcertTexture index = (EConcertTexture)CRandom.GetRandomInt(10);
                    m_aPanelSpot[i].SetTexture(m_aTexture[(int)index]);
                }
            }
            m_TimerSpot.Update(a_fDeltaT);
        }

        private void UpdateLoudSpeaker(float a_fDeltaT)
        {
            for (int i = 0; i < 4; i++)
            {
                // m_auiPlayer maps each speaker slot to a player index, so the speakers are not in
                // player order.
                CInstrument instrument = CGame.m_ControllerManager.GetInstrument(m_auiPlayer[i]);
                if (instrument != null && instrument.Played)
                {
                    // Any instrument being played restarts the shared not-playing timer.
                    m_TimerNotPlaying.Restart();
                    m_abSpeakerAnimPlaying[i] = true;
                }
                if (m_abSpeakerAnimPlaying[i])
                {
                    // The last frame is checked before advancing, so the last frame is still shown
                    // before the speaker stops. The speaker starts again only when its player
                    // plays again.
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
            if (m_fHappySoundTimer > 0f)
            {
                m_fHappySoundTimer -= a_fDeltaT;
            }
            int num = 0;
            int num2 = 0;
            for (int i = 0; i < 4; i++)
            {
                CInstrument instrument = CGame.m_ControllerManager.GetInstrument(m_auiPlayer[i]);
                if (instrument != null)
                {
                    num++;
                    if (instrument.Played)
                    {
                        num2++;
                    }
                }
            }
            if (num2 > 0)
            {
                m_fSpectatorHappinessCalculator += (float)num2 / num;
            }
            // Happiness drains at 2 units per second, so it only stays up while instruments keep
            // being played. It is kept between -3 and 15.
            m_fSpectatorHappinessCalculator -= 2f * a_fDeltaT;
            if (m_fSpectatorHappinessCalculator < -3f)
            {
                m_fSpectatorHappinessCalculator = -3f;
            }
            else if (m_fSpectatorHappinessCalculator > 15f)
            {
                // The happy cheer plays only once happiness reaches the 15 ceiling. After that it
                // waits at least 15 seconds before playing again.
                if (m_fHappySoundTimer <= 0f)
                {
                    // GetRandomInt(2) picks one of the two happy cheers (slots 1 and 2).
                    int randomInt = CRandom.GetRandomInt(2);
                    if (randomInt == 0)
                    {
                        m_aSounds[1].Play();
                    }
                    else
                    {
                        m_aSounds[2].Play();
                    }
                    m_fHappySoundTimer = 15f;
                }
                m_fSpectatorHappinessCalculator = 15f;
            }
            // Maps happiness to a happy-spectator target in the range 0..20. For example, 5 gives
            // 20 * 5 / 10 = 10. Any value of 10 or more fills the crowd, and any negative value
            // empties it.
            int num3 = (int)(20f * m_fSpectatorHappinessCalculator / 10f);
            if (num3 > 20)
            {
                num3 = 20;
            }
            else if (num3 < 0)
            {
                num3 = 0;
            }
            // While the opening live_start sound plays, the whole crowd is kept happy, whatever
            // the input.
            if (m_aSounds[0].IsPlaying())
            {
                num3 = 20;
            }
            // The target is clamped to 0..20 and m_iSpectatorHappyNb matches the count of true
            // flags. So while the target is below the count, at least one happy spectator exists
            // and the probe below ends.
            while (num3 < m_iSpectatorHappyNb)
            {
                int num4 = CRandom.GetRandomInt(20);
                // Linear probe from a random start, wrapping at 20, to find the next happy
                // spectator.
                while (!m_abSpectatorHappy[num4])
                {
                    num4++;
                    if (num4 >= 20)
                    {
                        num4 = 0;
                    }
                }
                m_abSpectatorHappy[num4] = false;
                m_iSpectatorHappyNb--;
            }
            // Mirror of the loop above. It turns random unhappy spectators happy until the count
            // reaches the target.
            while (num3 > m_iSpectatorHappyNb)
            {
                int num5 = CRandom.GetRandomInt(20);
                while (m_abSpectatorHappy[num5])
                {
                    num5++;
                    if (num5 >= 20)
                    {
                        num5 = 0;
                    }
                }
                m_abSpectatorHappy[num5] = true;
                m_iSpectatorHappyNb++;
            }
            // The unhappy sound plays only while nobody is happy. The first time it waits out the
            // 10 seconds set in the constructor, then it repeats every 5 seconds. Any happy
            // spectator resets the wait to 5.
            if (m_iSpectatorHappyNb == 0)
            {
                m_fUnhappySoundTimer -= a_fDeltaT;
                if (m_fUnhappySoundTimer <= 0f)
                {
                    m_aSounds[3].Play();
                    m_fUnhappySoundTimer = 5f;
                }
            }
            else
            {
                m_fUnhappySoundTimer = 5f;
            }
            for (int j = 0; j < 20; j++)
            {
                m_aRenderableQuadSpectator[j].SetPosition(m_av2SpectatorPosition[j]);
            }
            for (int k = 0; k < 20; k++)
            {
                if (m_abSpectatorHappy[k])
                {
                    m_aAnimationSpectator[k].UpdateAnimation(a_fDeltaT);
                }
                else if (!m_aAnimationSpectator[k].IsAnimFirstFrame(a_fDeltaT))
                {
                    m_aAnimationSpectator[k].UpdateAnimation(a_fDeltaT);
                }
            }
        }

        private void ComputeSpectatorRandomPosition()
        {
            // Spectators fill three rows. Indices 0-5 form the front row, 6-12 the middle row and
            // 13-19 the back row. Rows further back are darker, larger and placed lower at a
            // smaller depth.
            int num = 6;
            // Horizontal step is 2 / 6 ≈ 0.33 screen units, starting at x = -1. Each row resets x
            // to -1, so the 7-spectator rows reach about x = 1.
            float num2 = 2f / (float)num;
            float num3 = -1f;
            bool flag = false;
            bool flag2 = false;
            for (int i = 0; i < 20; i++)
            {
                if (i < num)
                {
                    m_aRenderableQuadSpectator[i].SetLayerDepth(0.49f);
                    m_aRenderableQuadSpectator[i].SetColor(Color.DarkGray);
                    m_aRenderableQuadSpectator[i].SetSize(new Vector2(0.35f, 0.7f));
                    m_av2SpectatorPosition[i].Y = -0.8f;
                }
                else if (i > num * 2)
                {
                    m_aRenderableQuadSpectator[i].SetColor(Color.DimGray);
                    m_aRenderableQuadSpectator[i].SetLayerDepth(0.47f);
                    if (!flag2)
                    {
                        num3 = -1f;
                    }
                    flag2 = true;
                    m_aRenderableQuadSpectator[i].SetSize(new Vector2(0.55f, 0.9f));
                    m_av2SpectatorPosition[i].Y = -1f;
                }
                else
                {
                    m_aRenderableQuadSpectator[i].SetColor(Color.Gray);
                    m_aRenderableQuadSpectator[i].SetLayerDepth(0.48f);
                    if (!flag)
                    {
                        num3 = -1f;
                    }
                    flag = true;
                    m_aRenderableQuadSpectator[i].SetSize(new Vector2(0.45f, 0.8f));
                    m_av2SpectatorPosition[i].Y = -0.9f;
                }
                // Up to ±0.1 of horizontal jitter and ±0.01 of vertical jitter, so the rows do not
                // look aligned.
                m_av2SpectatorPosition[i].X = num3 + CRandom.GetRandomAround0() * 0.1f;
                Vector2[] av2SpectatorPosition = m_av2SpectatorPosition;
                int num4 = i;
                av2SpectatorPosition[num4].Y += 0.01f * CRandom.GetRandomAround0();
                if (CRandom.GetRandomBool())
                {
                    m_aRenderableQuadSpectator[i].SetTextureRightToLeft();
                }
                // Each spectator starts at a random point in its animation, so the crowd does not
                // move in sync.
                m_aAnimationSpectator[i].UpdateAnimation(CRandom.GetRandom() * m_aAnimationSpectator[i].GetAnimDuration());
                num3 += num2;
            }
        }

        public override void Update(bool a_bOtherScreenHasFocus, bool a_bCoveredByOtherScreen)
        {
            // While paused, nothing animates. If the how-to menu exists and is no longer the
            // current menu, it has been closed: it is unloaded, cleared and the game resumes.
            if (CGame.IsPaused())
            {
                m_bPause = true;
                if (!(m_MenuHowTo != null) || MenuManager.IsMenuCurrent(m_MenuHowTo))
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
                // Pressing Start or losing the first pad pauses the game and opens the pause menu.
                if (CGame.m_ControllerManager.IsActionValid(EMenuAction.Start) || !CProfileManager.IsPadConnected(0))
                {
                    CGame.PauseGame();
                    MenuManager.AddMenu(new CMenuPause(CLocalization.GetLocText(ELocText.MenuPauseTitle, CGame.m_eLanguage), "Texture/Menu/Fond_Pause", 0.3f), ControllingPlayer);
                }
                base.Update(a_bOtherScreenHasFocus, a_bCoveredByOtherScreen);
                // Instrument input is not processed on the first unpaused frame after loading or
                // after a pause. m_bPause is cleared only after this check.
                if (!m_bPause)
                {
                    CGame.m_ControllerManager.UpdateInstrument(CGame.m_TimeManager);
                }
                m_bPause = false;
                // The flag is cleared before the how-to opens, so the how-to is shown only once.
                // The game is paused behind it and resumed by the pause branch above when it
                // closes.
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
            CSoundInstance cSoundInstance = m_aSounds[(int)a_eSound];
            // PlaySound does nothing for an empty slot and never restarts a sound that is already
            // playing.
            if (cSoundInstance != null && !cSoundInstance.IsPlaying())
            {
                cSoundInstance.Play();
            }
        }

        public void StopSound(EConcertSound a_eSound)
        {
            CSoundInstance cSoundInstance = m_aSounds[(int)a_eSound];
            // The stop fades out over 1 second and is not started again while a fade is in
            // progress.
            if (cSoundInstance != null && cSoundInstance.IsPlaying() && !cSoundInstance.IsFadingOut())
            {
                cSoundInstance.Stop(1f);
            }
        }
    }
}
