/*
 * Records the presses and releases of one instrument's inputs and replays them as per-input
 * states. Record clears the stored frames and restarts the timer. While the state is Recording,
 * each RecordInstrument call may append a frame. Play starts an enumerator over the frames, and
 * each Update then advances playback against the timer. Callers read the result through
 * GetInputRecordedState. Save and Load keep the instrument type, spectrum, mute flag, input count
 * and all frames as text lines in a fixed order.
 */
using System;
using System.Collections.Generic;
using System.IO;

using SoulEngine.Core;
using SoulEngine.Tools;
using SoulEngine.Services;

namespace MyBand
{
    public class CRecorder : ISerializable
    {
        #region variables
        /// <summary> type de l'instrument enregistré </summary>
        EInstrument m_eInstrument;
        /// <summary> instrument dont les entrées sont enregistrées </summary>
        CInstrument m_Instrument;
        /// <summary> contient les informations sur le son capté par l'instrument </summary>
        List<CInstrumentRecorded> m_lInstrumentRecorded = new List<CInstrumentRecorded>();
        /// <summary>
        /// Record sets this to Recording, Play sets it to Playing and Stop sets it to Idle.
        /// RecordInstrument acts only while Recording, and Update only while Playing.
        /// </summary>
        ERecorderState m_eState = ERecorderState.Idle;
        /// <summary> sera utilisé pour déclencher au bon moment les notes enregistrées </summary>
        CTimer m_Timer = new CTimer();
        /// <summary> nombre d'entrées dans l'instrument </summary>
        int m_iNbInputs;
        /// <summary>
        /// Chosen at random by the instrument constructor, or restored by Load.
        /// </summary>
        ESpectrum m_eSpectrum;

        /// <summary>
        /// Positioned by Play and advanced by Update. Once it moves past the last frame, Current
        /// returns null, and Update uses that to stop applying frames.
        /// </summary>
        List<CInstrumentRecorded>.Enumerator m_Enumerator;
        /// <summary>
        /// One playback state per input, sized by m_iNbInputs. It is returned by
        /// GetInputRecordedState and rebuilt as all NONE on construction and Load.
        /// </summary>
        EInputState[] m_aeInputRecordedState;
        bool m_bMute;
        #endregion

        public bool Mute { get { return m_bMute; } internal set { m_bMute = value; } }

        #region constructor
        public CRecorder() { }
        public CRecorder(CInstrument a_Instrument)
        {
            // Picks one of the spectrum values at random.
            m_eSpectrum = (ESpectrum)CRandom.GetRandomInt((int)ESpectrum.Number);
            m_eInstrument = a_Instrument.GetInstrumentType();
            m_Instrument = a_Instrument;
            m_iNbInputs = m_Instrument.GetInputsNumber();
            InitializeInputsRecordedState();
        }
        void InitializeInputsRecordedState()
        {
            m_aeInputRecordedState = new EInputState[m_iNbInputs];
            for (int i = 0; i < m_iNbInputs; i++)
            {
                m_aeInputRecordedState[i] = EInputState.NONE;
            }
        }
        #endregion

        public bool IsEmpty()
        {
            return m_lInstrumentRecorded.Count == 0;
        }
        public EInstrument GetInstrumentType()
        {
            return m_eInstrument;
        }
        public ESpectrum GetSpectrum()
        {
            return m_eSpectrum;
        }

        #region record
        /// <summary>
        /// Frames are only stored while the state is Recording, and only when at least one input
        /// has just been pressed or released.
        /// </summary>
        public void RecordInstrument(float a_fTime)
        {
            if (m_eState != ERecorderState.Recording)
                return;

            bool bIsActive = false;
            CInput[] lInputs = m_Instrument.GetInputs();
            foreach (CInput cur in lInputs)
            {                
                if (cur.GetState() == EInputState.PRESSED ||  cur.GetState() == EInputState.RELEASED)
                {
                    bIsActive = true;
                    break;
                }
            } 
            if (bIsActive)
            {
                // The frame takes a snapshot of every input, not only the active ones, so playback
                // can restore the full set at once.
                m_lInstrumentRecorded.Add(new CInstrumentRecorded(a_fTime, m_Instrument.GetInputsNumber(), m_Instrument.GetInputs()));
            }
        }
        #endregion

        #region play

        public void Play()
        {
            // A muted recorder keeps its previous state and enumerator, so it never enters
            // Playing.
            if (m_bMute == true)
                return;

            m_eState = ERecorderState.Playing;
            m_Enumerator = m_lInstrumentRecorded.GetEnumerator();
            // On an empty recording this MoveNext fails, Current is null, and Update applies
            // nothing.
            m_Enumerator.MoveNext();
            m_Timer.Restart();
        }
        public void Record()
        {
            m_eState = ERecorderState.Recording;
            // The old enumerator is released before Clear so that only the fresh one from Play
            // walks the list.
            m_Enumerator.Dispose();
            m_lInstrumentRecorded.Clear();
            m_Timer.Restart();
        }

        public void Update(float a_fDeltaT)
        {
            if (m_eState != ERecorderState.Playing)
                return;

            // The timer restarted by Play is compared against each frame's stored time, so stored
            // times must share that base.
            m_Timer.Update(a_fDeltaT);

            // met à jour l'état des InputRecorded
            UpdateInputRecordedState();
            // Each Update applies at most one frame. Frames at 0.50 s and 0.51 s with 1/60 s steps
            // are applied on two consecutive updates, not together.
            if (m_Enumerator.Current != null && m_Timer.GetTime() > m_Enumerator.Current.GetRecoredTime())
            {
                for (int i = 0; i < m_iNbInputs; i++)
                {
                    m_aeInputRecordedState[i] = m_Enumerator.Current.GetInputRecorded(i).GetState();
                }
                // passe à la prochaine entrée sur le bon tempo
                m_Enumerator.MoveNext();
            }
        }
        protected void UpdateInputRecordedState()
        {
            for (int i = 0; i < m_iNbInputs; i++)
            {
                if (m_aeInputRecordedState[i] == EInputState.PRESSED)
                {
                    m_aeInputRecordedState[i] = EInputState.HOLD;
                }
                if (m_aeInputRecordedState[i] == EInputState.RELEASED)
                {
                    m_aeInputRecordedState[i] = EInputState.NONE;
                }
            }
        }
        public EInputState GetInputRecordedState(int a_iIndex)
        {
            return m_aeInputRecordedState[a_iIndex];
        }

        public ERecorderState GetState()
        {
            return m_eState;
        }
        
        public void Stop()
        {
            m_eState = ERecorderState.Idle;
        }
        #endregion

        #region load / save
        /// <summary>
        /// Fields are read in exactly the order Save writes them. m_Instrument is not restored, so
        /// a loaded recorder has no instrument to record from.
        /// </summary>
        public void Load(StreamReader reader)
        {
            string sData;

            sData = reader.ReadLine();
            m_eInstrument = (EInstrument)Convert.ToInt32(sData);
            sData = reader.ReadLine();
            m_eSpectrum = (ESpectrum)Convert.ToInt32(sData);
            sData = reader.ReadLine();
            m_bMute = Convert.ToBoolean(sData);
            sData = reader.ReadLine();
            m_iNbInputs = Convert.ToInt32(sData);
            // The state array must be rebuilt after m_iNbInputs changes, because Update and
            // GetInputRecordedState index it by that count.
            InitializeInputsRecordedState();

            m_lInstrumentRecorded.Clear();
            sData = reader.ReadLine();
            int iNbInstrumentRecorded = Convert.ToInt32(sData);
            // The count read just above decides how many frames follow. A count of zero leaves the
            // list empty.
            while (iNbInstrumentRecorded-- > 0)
            {
                CInstrumentRecorded instrumentRecorded = new CInstrumentRecorded();
                instrumentRecorded.Load(reader);
                m_lInstrumentRecorded.Add(instrumentRecorded);
            }
        }
        public void Save(StreamWriter writer)
        {
            writer.WriteLine((int)m_eInstrument);
            writer.WriteLine((int)m_eSpectrum);
            writer.WriteLine(m_bMute);
            writer.WriteLine(m_iNbInputs);
            // The frame count is written before the frames so Load knows how many to read.
            writer.WriteLine(m_lInstrumentRecorded.Count);
            foreach (CInstrumentRecorded cur in m_lInstrumentRecorded)
            {
                cur.Save(writer);
            }
        }
        #endregion


    }
}
