/*
 * Runs the studio screen. Loading sets up the mix table, metronome, play and record widgets,
 * starts the instruments, resumes the game, plays a start sound and stops the menu music. On each
 * unpaused frame, the Play and Record actions drive the record manager through its idle, playing
 * and recording states, restart or advance the shared static metronome, and swap button and
 * metronome textures to match the state. Select and Start pause the game and push the tracks menu
 * or the studio pause menu. While the game is paused Update returns early, and once the first-time
 * how-to menu closes it is unloaded and the game resumes.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using SoulEngine.Core;
using SoulEngine.Game;
using SoulEngine.Graphic;
using SoulEngine.Services;
using Microsoft.Xna.Framework.Audio;

namespace MyBand
{
    class CMenuStudio : CMenuBackground
    {
        /// <summary>
        /// This is static, so every studio screen shares it; the label re-reads it each unpaused
        /// frame, so a tempo change shows up on the next update.
        /// </summary>
        public static float m_fBpm = 120f;
        /// <summary>
        /// Built from the starting value of m_fBpm; the metronome menu and loading a song pass it
        /// each new tempo.
        /// </summary>
        public static CMetronome m_Metronome = new CMetronome(m_fBpm);
        /// <summary>
        /// Set only when the first-time how-to menu is shown; Update clears it once that menu is no
        /// longer current, and so does UnloadContent.
        /// </summary>
        public static CMenuHowToStudio m_MenuHowTo = null;

        /// <summary>
        /// True after construction and whenever Update finds the game paused. The first unpaused
        /// frame after that skips UpdateInstrument and then clears the flag, so instrument input is
        /// not processed in the frame the game comes back from a pause.
        /// </summary>
        bool m_bPause = true;

        /// <summary>
        /// Indexed by EStudioTexture and filled by LoadTextures, which must run before any panel is
        /// built from it.
        /// </summary>
        protected Texture2D[] m_aTexture = new Texture2D[(int)EStudioTexture.Number];
        CUIPanel m_PanelMix;
        CUIPanel m_PanelRecord;
        CUIPanel m_PanelPlay;
        CUIPanel m_PanelMetronome;
        CUILabel m_LabelMetronome;
        /// <summary>
        /// Keeps the metronome spot lit for 0.1 of the time manager's delta units after a bip, so
        /// one-frame bips stay visible.
        /// </summary>
        CTimerDuration m_BipTimer = new CTimerDuration(0.1f);

        /// <summary>
        /// One sound per EStudioSound value.
        /// </summary>
        protected CSoundInstance[] m_aSounds = new CSoundInstance[(int)EStudioSound.Number];

        //---------------------------------------------------------------------
        // Constructor
        //---------------------------------------------------------------------
        public CMenuStudio(String a_strTextureName) : base(a_strTextureName)
        {
            m_bPause = true;
        }

        //---------------------------------------------------------------------
        // LoadContent
        //---------------------------------------------------------------------
        public override void LoadContent()
        {
            m_Metronome.LoadContent();

            base.LoadContent();

            // Instruments start and the game resumes before the UI is built; UnloadContent is the
            // matching point where the instruments are unloaded.
            CGame.m_ControllerManager.StartAllInstrument();
            CGame.ResumeGame();

            // The panels below take their textures from m_aTexture, so this has to come before
            // they are built.
            LoadTextures();

            // Panel
            //
            m_PanelMix = new CUIPanel("Texture/Menu/studio_mix_table");
            m_PanelMix.SetLayerDepth(0.8f);
            m_PanelMix.SetSize(new Vector2(0.82f, 0.72f));
            m_PanelMix.SetPosition(new Vector2(0.0f, -1.05f));
            m_PanelMix.SetVisible(true);
            // Only the mix table goes directly on m_Panel; the label, metronome and buttons are
            // added to m_PanelMix.
            m_Panel.AddObject(m_PanelMix);

            // Metronome text
            //
            m_LabelMetronome = new CUILabel();
            // Gives the label the tempo it has at load time; UpdateRecordManagerState refreshes it
            // every unpaused frame.
            m_LabelMetronome.SetText(m_fBpm.ToString());
            m_LabelMetronome.SetSize(new Vector2(1.0f, 0.6f));
            m_LabelMetronome.SetPosition(new Vector2(-0.62f, 0.65f));
            m_LabelMetronome.SetVisible(true);
            m_LabelMetronome.SetColor(Color.Black);
            m_PanelMix.AddObject(m_LabelMetronome);

            // Metronome
            //
            m_PanelMetronome = new CUIPanel(m_aTexture[(int)EStudioTexture.Metronome]);
            m_PanelMetronome.SetLayerDepth(0.6f);
            m_PanelMetronome.SetSize(new Vector2(0.2f, 0.4f));
            m_PanelMetronome.SetPosition(new Vector2(-0.63f, 0.26f));
            m_PanelMetronome.SetVisible(true);
            m_PanelMix.AddObject(m_PanelMetronome);

            // Play Button
            //
            m_PanelPlay = new CUIPanel(m_aTexture[(int)EStudioTexture.PlayOff]);
            m_PanelPlay.SetLayerDepth(0.6f);
            m_PanelPlay.SetSize(new Vector2(0.5f, 0.9f));
            m_PanelPlay.SetPosition(new Vector2(0.55f, 0.52f));
            m_PanelPlay.SetVisible(true);
            m_PanelMix.AddObject(m_PanelPlay);

            // Record Button
            //
            m_PanelRecord = new CUIPanel(m_aTexture[(int)EStudioTexture.RecordOff]);
            m_PanelRecord.SetLayerDepth(0.6f);
            m_PanelRecord.SetSize(new Vector2(0.5f, 0.9f));
            m_PanelRecord.SetPosition(new Vector2(0.15f, 0.52f));
            m_PanelRecord.SetVisible(true);
            m_PanelMix.AddObject(m_PanelRecord);


            // Load sound
            //
            LoadAllSounds();

            // Menu music is stopped after the start sound has been triggered in LoadAllSounds.
            MenuManager.StopMusic();
        }

        //---------------------------------------------------------------------
        // LoadTextures
        //---------------------------------------------------------------------
        private void LoadTextures()
        {
            m_aTexture[(int)EStudioTexture.Metronome] =
                CGraphicManager.GetInstance().GetContentManager().Load<Texture2D>("Texture/Menu/mix_metronom_spot0001");
            m_aTexture[(int)EStudioTexture.MetronomeBip] =
                CGraphicManager.GetInstance().GetContentManager().Load<Texture2D>("Texture/Menu/mix_metronom_spot0002");
            m_aTexture[(int)EStudioTexture.PlayOff] =
                CGraphicManager.GetInstance().GetContentManager().Load<Texture2D>("Texture/Menu/mix_bt0003");
            m_aTexture[(int)EStudioTexture.PlayOn] =
                CGraphicManager.GetInstance().GetContentManager().Load<Texture2D>("Texture/Menu/mix_bt0004");
            m_aTexture[(int)EStudioTexture.RecordOff] =
                CGraphicManager.GetInstance().GetContentManager().Load<Texture2D>("Texture/Menu/mix_bt0001");
            m_aTexture[(int)EStudioTexture.RecordOn] =
                CGraphicManager.GetInstance().GetContentManager().Load<Texture2D>("Texture/Menu/mix_bt0002");
            m_aTexture[(int)EStudioTexture.Stop] =
                CGraphicManager.GetInstance().GetContentManager().Load<Texture2D>("Texture/Menu/mix_bt0005");
            m_aTexture[(int)EStudioTexture.StopDown] =
                CGraphicManager.GetInstance().GetContentManager().Load<Texture2D>("Texture/Menu/mix_bt0006");
        }

        //---------------------------------------------------------------------
        // LoadAllSounds
        //---------------------------------------------------------------------
        private void LoadAllSounds()
        {
            // Only the Start slot is filled, so the other slots stay null, and PlaySound and
            // StopSound ignore null slots.
            m_aSounds[(int)EStudioSound.Start] =
                new CSoundInstance(new CSound("Audio/Studio/studio_start"),
                    null);

            // Played once without looping.
            PlaySound(EStudioSound.Start, false);
        }

        //---------------------------------------------------------------------
        // UnloadContent
        //---------------------------------------------------------------------
        public override void UnloadContent()
        {
            base.UnloadContent();

            CGame.m_ControllerManager.UnloadAllInstrument();

            // The how-to menu exists only if it was shown on first play and has not already been
            // released in Update.
            if (m_MenuHowTo != null)
            {
                m_MenuHowTo.UnloadContent();
                m_MenuHowTo = null;
            }
        }

        //---------------------------------------------------------------------
        // UpdateRecordManagerState
        //---------------------------------------------------------------------
        private void UpdateRecordManagerState()
        {
            // The same frame delta drives the metronome, the bip timer and the record manager.
            float deltaTime = CGame.m_TimeManager.m_fDeltaTime;

            // IDLE
            if (CGame.m_RecordManager.GetState() == ERecordManagerState.Idle)
            {
                if (CGame.m_ControllerManager.IsActionValid(EMenuAction.Play))
                {
                    m_Metronome.Restart();

                    CGame.m_RecordManager.Play();
                }
                if (CGame.m_ControllerManager.IsActionValid(EMenuAction.Record))
                {
                    m_Metronome.Restart();

                    CGame.m_RecordManager.Record();
                }
            }
            // PLAYING
            else if (CGame.m_RecordManager.GetState() == ERecordManagerState.Playing)
            {
                // The metronome advances only while playing or recording; in idle it holds its
                // last state until the next Restart.
                m_Metronome.Update(deltaTime);

                if (CGame.m_ControllerManager.IsActionValid(EMenuAction.Play))
                {
                    m_Metronome.Restart();

                    CGame.m_RecordManager.Stop();
                }
                // Switches straight from playback to recording; here the metronome is restarted
                // after Record rather than before.
                if (CGame.m_ControllerManager.IsActionValid(EMenuAction.Record))
                {
                    CGame.m_RecordManager.Record();

                    m_Metronome.Restart();
                }
            }
            // RECORDING
            else if (CGame.m_RecordManager.GetState() == ERecordManagerState.Recording)
            {
                m_Metronome.Update(deltaTime);

                // Play while recording stops the recording and starts playback immediately, so a
                // take can be heard straight after it is captured.
                if (CGame.m_ControllerManager.IsActionValid(EMenuAction.Play))
                {
                    m_Metronome.Restart();

                    CGame.m_RecordManager.Stop();
                    CGame.m_RecordManager.Play();
                }
                if (CGame.m_ControllerManager.IsActionValid(EMenuAction.Record))
                {
                    m_Metronome.Restart();

                    CGame.m_RecordManager.Stop();
                }
            }

            // Update ui elements
            //

            // Metronome visual
            //
            if (m_Metronome.GetBipped() || m_BipTimer.IsRunning())
            {
                m_BipTimer.Start();
                m_PanelMetronome.SetTexture(m_aTexture[(int)EStudioTexture.MetronomeBip]);
            }
            else
            {
                m_PanelMetronome.SetTexture(m_aTexture[(int)EStudioTexture.Metronome]);
            }

            // Play visual
            //
            if (CGame.m_RecordManager.GetState() == ERecordManagerState.Playing)
            {
                m_PanelPlay.SetTexture(m_aTexture[(int)EStudioTexture.PlayOn]);
            }
            else
            {
                m_PanelPlay.SetTexture(m_aTexture[(int)EStudioTexture.PlayOff]);
            }

            // Record visual
            //
            if (CGame.m_RecordManager.GetState() == ERecordManagerState.Recording)
            {
                m_PanelRecord.SetTexture(m_aTexture[(int)EStudioTexture.RecordOn]);
            }
            else
            {
                m_PanelRecord.SetTexture(m_aTexture[(int)EStudioTexture.RecordOff]);
            }

            // The bip timer advances after the texture choice, so the frame in which it starts
            // always shows the lit spot.
            m_BipTimer.Update(deltaTime);

            // RecordManager update
            //
            CGame.m_RecordManager.Update(deltaTime);

            // The label is shown again here because the paused branch of Update hides it.
            m_LabelMetronome.SetVisible(true);
            m_LabelMetronome.SetText(m_fBpm.ToString());
        }

        //---------------------------------------------------------------------
        // Update
        //---------------------------------------------------------------------
        public override void Update(bool a_bOtherScreenHasFocus, bool a_bCoveredByOtherScreen)
        {
            // Pause if the menu is open
            //
            if (CGame.IsPaused())
            {
                // While paused, only the label is hidden and m_bPause is set; recording, input and
                // instruments are all skipped by the return below.
                m_LabelMetronome.SetVisible(false);
                m_bPause = true;
                // A how-to menu that is no longer current has been closed. It is released and the
                // game resumed here, because this screen paused the game when it pushed that menu.
                // Pause menus pushed with Start leave m_MenuHowTo null and are not resumed here.
                if (m_MenuHowTo != null && !MenuManager.IsMenuCurrent(m_MenuHowTo))
                {
                    m_MenuHowTo.UnloadContent();
                    m_MenuHowTo = null;
                    CGame.ResumeGame();
                }
                return;
            }

            // Update RecordManager state
            //
            UpdateRecordManagerState();

            // Go to editing menu
            if (CGame.m_ControllerManager.IsActionValid(EMenuAction.Select))
            {
                // The game pauses before the tracks menu is pushed, so from the next frame this
                // screen takes the paused branch until something resumes it.
                CGame.PauseGame();
                MenuManager.AddMenu(new CMenuTracks(), ControllingPlayer);
            }

            // Go to pause menu
            if (CGame.m_ControllerManager.IsActionValid(EMenuAction.Start))
            {
                // Select and Start are checked on their own, so both menus can be pushed in the
                // same frame.
                CGame.PauseGame();
                MenuManager.AddMenu(new CMenuPauseStudio(CLocalization.GetLocText(ELocText.MenuPauseTitle, CGame.m_eLanguage),
                    "Texture/Menu/Fond_Pause", 0.2f), ControllingPlayer);
            }

            base.Update(a_bOtherScreenHasFocus, a_bCoveredByOtherScreen);

            // UpdateInstrument runs only when the previous frame was not paused.
            if (!m_bPause)
                CGame.m_ControllerManager.UpdateInstrument(CGame.m_TimeManager);

            m_bPause = false;

            // Show how to play for the first time
            //
            if (CSaveManager.m_bFirstTimePlaying == true)
            {
                CSaveManager.m_bFirstTimePlaying = false;

                CGame.PauseGame();
                m_MenuHowTo = new CMenuHowToStudio();
                MenuManager.AddMenu(m_MenuHowTo, ControllingPlayer);
            }
        }

        /// <summary>
        /// Does nothing if the slot is empty or the sound is already playing; looping is set before
        /// Play so that it applies to this playback.
        /// </summary>
        public void PlaySound(EStudioSound a_eSound, bool a_bLoop)
        {
            CSoundInstance soundInst = m_aSounds[(int)a_eSound];
            if (soundInst != null && !soundInst.IsPlaying())
            {
                soundInst.SetLoop(a_bLoop);
                soundInst.Play();
            }
        }

        public void StopSound(EStudioSound a_eSound)
        {
            CSoundInstance soundInst = m_aSounds[(int)a_eSound];
            // Skipped when the sound is already fading out, so repeated calls do not start a new
            // fade; the fade call receives 1.0f.
            if (soundInst != null && soundInst.IsPlaying() && !soundInst.IsFadingOut())
            {
                soundInst.Stop(1.0f);
            }
        }
    }
}
