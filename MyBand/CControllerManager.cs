/*
 * Tracks the four XNA pad slots: whether each has a controller object, whether its player has
 * joined, its controller type and instrument, and whether the instrument choice is confirmed. Each
 * frame, Update lets unjoined pads join with Start, mapping join order to profile slots through
 * CProfileManager. UpdateConnection then creates or drops controllers as pads connect or
 * disconnect. Menus call UpdateChooseInstrument, then LoadAllInstrument builds instrument objects
 * on a worker thread for StartAllInstrument and UpdateInstrument to drive. The arrays are indexed
 * by pad, while methods taking a_iPlayer take a profile slot and translate it with
 * CProfileManager.GetPlayerIndex.
 */
using System.Threading;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

using SoulEngine.Core;


namespace MyBand
{
    /// <summary>
    /// Tracks four controller slots, indexed by PlayerIndex, with each slot's join state,
    /// controller type and chosen instrument.
    /// </summary>
    public class CControllerManager : DrawableGameComponent
    {
        /// <summary>
        /// Instrument objects built by LoadAllInstrumentThread, indexed by pad; an entry is null
        /// when that pad chose None, was not loaded, or after UnloadAllInstrument.
        /// </summary>
        private CInstrument[]       m_Instruments = new CInstrument[4];
        /// <summary>
        /// Non-null only while UpdateConnection has seen the pad connected; IsActionValid returns
        /// false for a null entry.
        /// </summary>
        private CController[]       m_Controllers = new CController[4];
        /// <summary>
        /// Set from the pad's reported type on connection and reset to None on disconnect.
        /// </summary>
        private EControllerType[]   m_eController = new EControllerType[4];
        /// <summary>
        /// Starts from a default chosen by pad type, then cycled by UpdateChooseInstrument; read
        /// when instruments are built.
        /// </summary>
        private EInstrument[]       m_eInstrument = new EInstrument[4];
        /// <summary>
        /// Set by Validate and cleared by Back in UpdateChooseInstrument; Reset clears every entry.
        /// </summary>
        private bool[]              m_abInstrumentChosen = new bool[4];
        /// <summary>
        /// Join flags per pad; CountNbPlayer counts them and the result is used as the next free
        /// profile slot.
        /// </summary>
        private bool[]              m_abPlayerIn = new bool[4];
        /// <summary>
        /// Written by the loading thread and polled by the caller, so both flags are volatile.
        /// </summary>
        private volatile bool       m_bLoadingInstrumentOver;
        private volatile bool       m_bLoadingInstrument;

        public bool m_bPause;
       
        /// <summary>
        /// The bool arrays default to false, so no pad counts as joined until Reset or a Start
        /// press.
        /// </summary>
        public CControllerManager(CGame a_Game) : base(a_Game)
        {
            for (int i = 0; i < 4; ++i)
            {
                m_Instruments[i] = null;
                m_Controllers[i] = null;
                m_eController[i] = EControllerType.None;
                m_eInstrument[i] = EInstrument.None;
            }
        }

        /// <summary>
        /// The first profile's pad is always marked as joined afterwards, even when the players are
        /// reset.
        /// </summary>
        public void Reset(bool a_bResetPlayer)
        {
            // Confirmations are always cleared; join flags are cleared only when a_bResetPlayer is
            // true.
            for (int i = 0; i < 4; ++i)
            { 
                m_abInstrumentChosen[i] = false;
                if (a_bResetPlayer)
                {
                    m_abPlayerIn[i] = false;
                }
            }

            m_abPlayerIn[(int)CProfileManager.GetPlayerIndex(0)] = true;
        }
        /// <summary>
        /// Returns 0 to 4; callers use it as a loop bound over profile slots, which assumes joined
        /// players fill slots 0..n-1 in order.
        /// </summary>
        public int CountNbPlayer()
        {
            int iNbPlayer = 0;
            for (int i = 0; i < 4; ++i)
            {
                if (m_abPlayerIn[i])
                {
                    iNbPlayer++;
                }
            }

            return iNbPlayer;
        }
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // Counted once before the loop; each pad that joins takes the next profile slot.
            int iNbPlayer = CountNbPlayer();
            for (int i = 0; i < 4; ++i)
            {
                if (!m_abPlayerIn[i])
                {
                    // Reads the raw pad state rather than the CController, so a pad can join on
                    // the same frame UpdateConnection first creates its controller. Example: with
                    // two players already in, pad Three pressing Start gets profile slot 2.
                    if (GamePad.GetState((PlayerIndex)i).IsButtonDown(Buttons.Start))
                    {
                        m_abPlayerIn[i] = true;
                        // A new player gets the next profile slot, numbered by join order rather
                        // than by pad index.
                        CProfileManager.SetPlayerIndex(iNbPlayer++, (PlayerIndex)i);
                    }
                }
            }

            // Runs after the join check, so a pad that disconnects is removed in the same frame.
            UpdateConnection();
        }


        public bool IsLoadingInstrumentOver()
        {
            return m_bLoadingInstrumentOver;
        }
        /// <summary>
        /// Lets the caller clear the finished flag once it has acted on a completed load.
        /// </summary>
        public void SetLoadingInstrumentOver(bool a_bState)
        {
            m_bLoadingInstrumentOver = a_bState;
        }
        public bool IsLoadingInstrument()
        {
            return m_bLoadingInstrument;
        }

        /// <summary>
        /// The index is a pad index, not a profile slot, and the result may be null.
        /// </summary>
        public CInstrument GetInstrument(int a_iInstrumentIndex)
        {
            return m_Instruments[a_iInstrumentIndex];
        }
        /// <summary>
        /// Only loaded slots are updated; pads with None or no load are skipped.
        /// </summary>
        public void UpdateInstrument(CTimeManager a_Time)
        {
            foreach (CInstrument instrument in m_Instruments)
            {
                if (instrument != null)
                {
                    instrument.Update(a_Time);
                }
            }
        }
        /// <summary>
        /// Validate is checked before Back, so pressing both in one frame leaves the choice
        /// unconfirmed; each sound plays only when the flag actually changes.
        /// </summary>
        public void UpdateChooseInstrument()
        {
            for (int i = 0; i < 4; ++i)
            {
                if (m_abPlayerIn[i])
                {
                    if (IsActionValid(EMenuAction.Validate, i))
                    {
                        if (!m_abInstrumentChosen[i])
                        {
                            CGame.m_MenuMgr.PlaySound(EMenuSound.MENU_SOUND_ACCEPT);
                        }
                        m_abInstrumentChosen[i] = true;
                    }

                    if (IsActionValid(EMenuAction.Back, i))
                    {
                        if (m_abInstrumentChosen[i])
                        {
                            CGame.m_MenuMgr.PlaySound(EMenuSound.MENU_SOUND_BACK);
                        }
                        m_abInstrumentChosen[i] = false;
                    }

                    // The instrument can only be cycled while unconfirmed, and Left/Up wins over
                    // Right/Down when both are pressed.
                    if (!m_abInstrumentChosen[i])
                    {
                        if (IsActionValid(EMenuAction.Left, i) ||
                            IsActionValid(EMenuAction.Up, i))
                        {
                            CGame.m_MenuMgr.PlaySound(EMenuSound.MENU_SOUND_CHANGE);
                            int iInstrument = (int)m_eInstrument[i];
                            iInstrument--;
                            // Stepping back from the first instrument, or from None, wraps around
                            // to Biniou, which must remain the last value before Number.
                            if (iInstrument <= 0)
                            {
                                iInstrument = (int)EInstrument.Biniou;
                            }
                            m_eInstrument[i] = (EInstrument)iInstrument;
                        }
                        else if (IsActionValid(EMenuAction.Right, i) ||
                            IsActionValid(EMenuAction.Down, i))
                        {
                            CGame.m_MenuMgr.PlaySound(EMenuSound.MENU_SOUND_CHANGE);
                            int iInstrument = (int)m_eInstrument[i];
                            iInstrument++;
                            // Example: stepping forward from Biniou reaches Number and wraps to
                            // Guitar.
                            if (iInstrument == (int)EInstrument.Number)
                            {
                                iInstrument = (int)EInstrument.Guitar;
                            }
                            m_eInstrument[i] = (EInstrument)iInstrument;
                        }
                    }                                  
                }
            }
        }
        /// <summary>
        /// Starts every loaded instrument; call it after loading has finished, or slots still being
        /// filled are skipped.
        /// </summary>
        public void StartAllInstrument()
        {
            foreach (CInstrument instrument in m_Instruments)
            {
                if (instrument != null)
                {
                    instrument.Start();
                }
            }
        }

        /// <summary>
        /// Checks all four pads, whether joined or not; only pads with a controller can return
        /// true.
        /// </summary>
        public bool IsActionValidOnOnePad(EMenuAction a_eMenuAction)
        {
            for (int i = 0; i < 4; ++i)
            {
                if (IsActionValid(a_eMenuAction, i))
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Reads only the pad mapped to the first profile slot.
        /// </summary>
        public bool IsActionValid(EMenuAction a_eMenuAction)
        {
            return IsActionValid(a_eMenuAction, (int)CProfileManager.GetPlayerIndex(0));       
        }
        /// <summary>
        /// Joined players without a controller are ignored, so the result is true when nobody has a
        /// controller.
        /// </summary>
        public bool IsAllInstrumentChosen()
        {
            for (int i = 0; i < 4; ++i)
            {
                if (m_Controllers[i] != null && this.m_abPlayerIn[i])
                {
                    if (!m_abInstrumentChosen[i])
                    {
                        return false;
                    }
                }
            }

            return true;
        }
        /// <summary>
        /// a_iPlayer is a profile slot, translated to a pad index before the lookup.
        /// </summary>
        public bool IsInstrumentChosen(int a_iPlayer)
        {
            int iIndex = (int)CProfileManager.GetPlayerIndex(a_iPlayer);
            return m_abInstrumentChosen[iIndex];
        }
        /// <summary>
        /// Counts connected pads, not joined players; LoadAllInstrumentThread spaces the
        /// instruments by this count.
        /// </summary>
        public int CalcControllerCount()
        {
            int iCnt = 0;

            for (int i = 0; i < 4; ++i)
            {
                if (m_Controllers[i] != null)
                {
                    iCnt++;
                }
            }

            return iCnt;
        }

        /// <summary>
        /// Loads the instruments on a worker thread. Callers poll IsLoadingInstrument and
        /// IsLoadingInstrumentOver; the flags are volatile, so the instruments are seen loaded
        /// once the flags say so.
        /// </summary>
        public void LoadAllInstrument()
        {
            // Both flags are set before the thread starts, so a poll made right after this call
            // already sees a load in progress.
            m_bLoadingInstrumentOver = false;
            m_bLoadingInstrument = true;
            ThreadStart job = new ThreadStart(() =>
            {
                LoadAllInstrumentThread();
                // The flags change only after every instrument is built, so a caller that sees the
                // load as over can use m_Instruments.
                m_bLoadingInstrumentOver = true;
                m_bLoadingInstrument = false;
                return;
            });
            Thread thread = new Thread(job);
            thread.Start();
        }
        public void LoadAllInstrumentThread()
        {
            // Only Live mode asks the instruments to load their samples.
            bool bLoadSample = false;
            if (CGame.m_eGameMode == EGameMode.Live)
            {
                bLoadSample = true;
            }

            // Positions are spread by controller count. With 2 controllers the step is 0.55 and
            // the first X is -0.275; with 3 the step is about 0.367 and the first X is about
            // -0.367.
            float fCnt = CalcControllerCount();
            Vector2 v2Offset = new Vector2(0.55f, 0);
            // With one controller the step becomes 1.1 and the single instrument sits at X 0.
            v2Offset.X *= (2 / fCnt);
            Vector2 v2InstPos = new Vector2(0.0f, -0.15f);
            v2InstPos.X -= (v2Offset.X * (fCnt - 1) / 2);
            int iNbPlayer = CountNbPlayer();
            // Walks profile slots in join order, so instruments are placed left to right in the
            // order players joined.
            for (int i = 0; i < iNbPlayer; ++i)
            {
                int iIndex = (int)CProfileManager.GetPlayerIndex(i);

                if (m_abPlayerIn[iIndex])
                {
                    // Any value not listed falls to the default case and builds a guitar.
                    switch (m_eInstrument[iIndex])
                    {
                    case EInstrument.None: break;
                    case EInstrument.Guitar: m_Instruments[iIndex] = new CGuitar((PlayerIndex)iIndex, v2InstPos, bLoadSample); break;
                    case EInstrument.Drum: m_Instruments[iIndex] = new CDrum((PlayerIndex)iIndex, v2InstPos, bLoadSample); break;
                    case EInstrument.Bass: m_Instruments[iIndex] = new CBass((PlayerIndex)iIndex, v2InstPos, bLoadSample); break;
                    case EInstrument.Tabla: m_Instruments[iIndex] = new CTabla((PlayerIndex)iIndex, v2InstPos, bLoadSample); break;
                    case EInstrument.Zither: m_Instruments[iIndex] = new CZither((PlayerIndex)iIndex, v2InstPos, bLoadSample); break;
                    case EInstrument.Shehnai: m_Instruments[iIndex] = new CShehnai((PlayerIndex)iIndex, v2InstPos, bLoadSample); break;
                    case EInstrument.Violin: m_Instruments[iIndex] = new CViolin((PlayerIndex)iIndex, v2InstPos, bLoadSample); break;
                    case EInstrument.Harp: m_Instruments[iIndex] = new CHarp((PlayerIndex)iIndex, v2InstPos, bLoadSample); break;
                    case EInstrument.Biniou: m_Instruments[iIndex] = new CBiniou((PlayerIndex)iIndex, v2InstPos, bLoadSample); break;
                    default: m_Instruments[iIndex] = new CGuitar((PlayerIndex)iIndex, v2InstPos, bLoadSample); break;
                    }
                }

                // The position only advances when a slot holds an instrument, so players with None
                // do not leave gaps in the row.
                if (m_Instruments[iIndex] != null)
                {
                    v2InstPos += v2Offset;
                }
            }    
        }    
        /// <summary>
        /// Calls UnloadContent and then clears the slot, so the instruments can be loaded again.
        /// </summary>
        public void UnloadAllInstrument()
        {
            // Every loaded slot is unloaded and set to null; empty slots are skipped.
            for (int i = 0; i < 4; ++i)
            {
                if (m_Instruments[i] != null)
                {
                    m_Instruments[i].UnloadContent();
                    m_Instruments[i] = null;
                }
            }
        }

        /// <summary>
        /// New pads get a controller and a default instrument matching their type; AlternateGuitar
        /// and unknown types keep None. A pad that disconnects loses its slot and its player is
        /// removed.
        /// </summary>
        protected void UpdateConnection()
        {
            for (int i = 0; i < 4; ++i)
            {
                // A pad with no controller is checked for a new connection; a pad with one is
                // checked for a disconnect.
                if (m_Controllers[i] == null)
                {
                    GamePadState gps = GamePad.GetState((PlayerIndex)i);
                    if (gps.IsConnected)
                    {
                        // The controller is created before the capabilities are read; the pad type
                        // only sets the enum fields, not whether a controller exists.
                        m_Controllers[i] = new CController((PlayerIndex)i);
                        GamePadCapabilities gpc = GamePad.GetCapabilities((PlayerIndex)i);
                        switch (gpc.GamePadType)
                        {
                        case GamePadType.AlternateGuitar: break;
                        case GamePadType.Guitar:
                            m_eController[i] = EControllerType.Guitar;
                            m_eInstrument[i] = EInstrument.Guitar;
                            break;
                        case GamePadType.GamePad:
                            m_eController[i] = EControllerType.GamePad;
                            m_eInstrument[i] = EInstrument.Guitar;
                            break;
                        case GamePadType.DrumKit:
                            m_eController[i] = EControllerType.Drum;
                            m_eInstrument[i] = EInstrument.Drum;
                            break;
                        default: break;
                        }
                    }                    
                }
                else
                {
                    GamePadState gps = GamePad.GetState((PlayerIndex)i);
                    if (!gps.IsConnected)
                    {
                        // The join flag is cleared, so CountNbPlayer drops, but the profile-slot
                        // mapping in CProfileManager is not touched here.
                        m_Controllers[i].Dispose();
                        m_Controllers[i] = null;
                        m_eController[i] = EControllerType.None;
                        m_eInstrument[i] = EInstrument.None;
                        m_abPlayerIn[i] = false;
                    }
                }
            }
        }

        /// <summary>
        /// Returns false for a slot with no controller. Direction actions accept both the stick
        /// input and the D-pad.
        /// </summary>
        public bool IsActionValid(EMenuAction a_eMenuAction, int a_iPlayerIndex)
        {
            // a_iPlayerIndex is a pad index 0..3, not a profile slot.
            if (m_Controllers[a_iPlayerIndex] == null)
            {
                return false;
            }

            // Menu actions use IsPressed, a single press, while the metronome cases below use
            // IsHold, so they repeat for as long as the input is held.
            switch (a_eMenuAction)
            {
            case EMenuAction.Start:
                if (m_Controllers[a_iPlayerIndex].GetInput(EControllerInput.Start).IsPressed())
                {
                    return true;
                }
                break;
            case EMenuAction.Select:
                if (m_Controllers[a_iPlayerIndex].GetInput(EControllerInput.Select).IsPressed())
                {
                    return true;
                }
                break;
            case EMenuAction.Back:
                if (m_Controllers[a_iPlayerIndex].GetInput(EControllerInput.Back).IsPressed())
                {
                    return true;
                }
                break;
            case EMenuAction.Validate:
                if (m_Controllers[a_iPlayerIndex].GetInput(EControllerInput.Validate).IsPressed())
                {
                    return true;
                }
                break;
            // The stick or D-pad input is accepted in either order; the first one that is pressed
            // returns true.
            case EMenuAction.Up:
                if (m_Controllers[a_iPlayerIndex].GetInput(EControllerInput.Up).IsPressed())
                {
                    return true;
                }
                if (m_Controllers[a_iPlayerIndex].GetInput(EControllerInput.DPadUp).IsPressed())
                {
                    return true;
                }
                break;
            case EMenuAction.Down:
                if (m_Controllers[a_iPlayerIndex].GetInput(EControllerInput.Down).IsPressed())
                {
                    return true;
                }
                if (m_Controllers[a_iPlayerIndex].GetInput(EControllerInput.DPadDown).IsPressed())
                {
                    return true;
                }
                break;
            case EMenuAction.Left:
                if (m_Controllers[a_iPlayerIndex].GetInput(EControllerInput.Left).IsPressed())
                {
                    return true;
                }
                if (m_Controllers[a_iPlayerIndex].GetInput(EControllerInput.DPadLeft).IsPressed())
                {
                    return true;
                }
                break;
            case EMenuAction.Right:
                if (m_Controllers[a_iPlayerIndex].GetInput(EControllerInput.Right).IsPressed())
                {
                    return true;
                }
                if (m_Controllers[a_iPlayerIndex].GetInput(EControllerInput.DPadRight).IsPressed())
                {
                    return true;
                }
                break;
            // Play and Record each check a single input with no D-pad fallback.
            case EMenuAction.Play:
                return m_Controllers[a_iPlayerIndex].GetInput(EControllerInput.Play).IsPressed();
            case EMenuAction.Record:
                return m_Controllers[a_iPlayerIndex].GetInput(EControllerInput.Record).IsPressed();
            case EMenuAction.MetronomeDec:
                // On a guitar, only the Down input lowers the metronome, and it reacts to holding
                // rather than to a single press.
                if (m_Controllers[a_iPlayerIndex].GetPadType() == GamePadType.Guitar)
                {
                    return m_Controllers[a_iPlayerIndex].GetInput(EControllerInput.Down).IsHold();
                }
                // Non-guitar pads accept either the dedicated metronome input or the Down
                // direction held.
                return m_Controllers[a_iPlayerIndex].GetInput(EControllerInput.MetronomeDec).IsHold() ||
                    m_Controllers[a_iPlayerIndex].GetInput(EControllerInput.Down).IsHold();
            case EMenuAction.MetronomeInc:
                if (m_Controllers[a_iPlayerIndex].GetPadType() == GamePadType.Guitar)
                {
                    return m_Controllers[a_iPlayerIndex].GetInput(EControllerInput.Up).IsHold();
                }
                return m_Controllers[a_iPlayerIndex].GetInput(EControllerInput.MetronomeInc).IsHold() ||
                    m_Controllers[a_iPlayerIndex].GetInput(EControllerInput.Up).IsHold();
            default: break;
            }

            return false;
        }

        /// <summary>
        /// a_iPlayer is a profile slot mapped to a pad index through CProfileManager.
        /// </summary>
        public EControllerType GetControllerType(int a_iPlayer)
        {
            int iIndex = (int)CProfileManager.GetPlayerIndex(a_iPlayer);
            return m_eController[iIndex];
        }
        /// <summary>
        /// Returns the current selection, which may still be unconfirmed or None.
        /// </summary>
        public EInstrument GetInstrumentType(int a_iPlayer)
        {
            int iIndex = (int)CProfileManager.GetPlayerIndex(a_iPlayer);
            return m_eInstrument[iIndex];
        }
        /// <summary>
        /// Profile indices at or above the joined-player count always return false.
        /// </summary>
        public bool GetPlayerIn(int a_iPlayer)
        {
            int iNbPlayer = CountNbPlayer();
            // The check against the joined count comes first, so no profile mapping is looked up
            // for slots beyond the joined players.
            if (a_iPlayer < iNbPlayer)
            {
                int iIndex = (int)CProfileManager.GetPlayerIndex(a_iPlayer);               
                return m_abPlayerIn[iIndex];
            }

            return false;
        }
    }
}
