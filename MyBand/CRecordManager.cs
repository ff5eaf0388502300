/*
 * Records and replays instrument takes in the studio. Record starts a CRecorder for each
 * instrument slot 0 to 3 that has an instrument, while stored takes play back. Each Update while
 * not Idle advances the stored recorders and their playback instruments and, when recording, feeds
 * the current recorders the timer's time. Stop keeps the non-empty new takes and adds each with a
 * playback instrument made by CController, and Save and Load write and read the stored takes plus
 * the studio tempo as text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using SoulEngine.Tools;

namespace MyBand
{
    public enum ERecordManagerState
    {
        Recording,
        Playing,
        Idle
    }
    public class CRecordManager : ISerializable
    {
        private List<CRecorder> m_lRecorderStored = new List<CRecorder>();
        /// <summary>
        /// Kept index-aligned with m_lRecorderStored, with null where a take has no playback
        /// instrument; RemoveRecorderStored removes by the same index from both lists.
        /// </summary>
        private List<CInstrument> m_lInstrumentRecorded = new List<CInstrument>(); //Play back for stored Recorder
        private ERecordManagerState m_eState = ERecordManagerState.Idle;
        /// <summary>
        /// Time since the last Play or Record; it only advances in Update while the state is not
        /// Idle.
        /// </summary>
        private CTimer m_Timer = new CTimer();
        /// <summary>
        /// Takes being made in the current recording; emptied by Stop.
        /// </summary>
        private List<CRecorder> m_lRecorderCurrent = new List<CRecorder>();

        public CRecordManager()
        {
        }

        public void Play()
        {
            m_eState = ERecordManagerState.Playing;
            m_Timer.Restart();
            PlayBackInstrument();
        }

        protected void PlayBackInstrument()
        {
            // Plays every stored take, so during Record the earlier takes sound while the new ones
            // are made.
            foreach (CRecorder cInstrument in m_lRecorderStored)
            {
                cInstrument.Play();
            }
        }

        public void Record()
        {
            m_eState = ERecordManagerState.Recording;
            m_Timer.Restart();
            //Create Recorder
            for (int i = 0; i < 4; ++i)
            {
                CInstrument lInstrument = CGame.m_ControllerManager.GetInstrument(i);
                if (lInstrument != null)
                {
                    CRecorder lRecorder = new CRecorder(lInstrument);
                    m_lRecorderCurrent.Add(lRecorder);
                    lRecorder.Record();
                }
            }
            //PlayBack
            PlayBackInstrument();
        }

        public void Stop()
        {
            // Stopping while Playing or Idle only resets the state; current takes are kept only
            // from a recording.
            if (m_eState == ERecordManagerState.Recording)
            {
                foreach (CRecorder cRecorder in m_lRecorderCurrent)
                {
                    // Takes that captured nothing are dropped.
                    if (!cRecorder.IsEmpty())
                    {
                        m_lRecorderStored.Add(cRecorder);
                        CInstrument lInstruement = CController.CreateInstrumentPlayBack(cRecorder);
                        m_lInstrumentRecorded.Add(lInstruement);
                    }
                }
                m_lRecorderCurrent.Clear();
            }
            m_eState = ERecordManagerState.Idle;
        }

        public void Update(float a_fDeltaT)
        {
            if (m_eState != ERecordManagerState.Idle)
            {
                foreach (CRecorder cRecorder in m_lRecorderStored)
                {
                    cRecorder.Update(a_fDeltaT);
                }
                foreach (CInstrument cInstrument in m_lInstrumentRecorded)
                {
                    if (cInstrument != null)
                    {
                        cInstrument.Update(CGame.m_TimeManager);
                    }
                }

                if (m_eState == ERecordManagerState.Recording)
                {
                    foreach (CRecorder cRecorder in m_lRecorderCurrent)
                    {
                        // Sampled before the timer advances, so each frame's data is stamped with
                        // the time at the start of that frame.
                        cRecorder.RecordInstrument(m_Timer.GetTime());
                    }
                }
                m_Timer.Update(a_fDeltaT);
            }
        }

        public ERecordManagerState GetState()
        {
            return this.m_eState;
        }

        public List<CRecorder> GetListRecorderStored()
        {
            return this.m_lRecorderStored;
        }

        public void RemoveRecorderStored(CRecorder a_Recorder)
        {
            // A recorder not in the list gives -1, and RemoveAt then throws
            // ArgumentOutOfRangeException.
            int i = m_lRecorderStored.IndexOf(a_Recorder);
            m_lRecorderStored.RemoveAt(i);
            m_lInstrumentRecorded.RemoveAt(i);
        }

        public void AddRecorderStored(CRecorder a_Recorder)
        {
            m_lRecorderStored.Add(a_Recorder);
            CInstrument lInst = CController.CreateInstrumentPlayBack(a_Recorder);
            // Added even when null, as in Stop and Load, which keeps the two lists the same
            // length.
            m_lInstrumentRecorded.Add(lInst);
        }

        // Méthodes d'implémentation de l'interface IserializationObbject

        /// <summary>
        /// Lecture des données du flux pour charger le contenu
        /// </summary>
        /// <param name="reader">Flux d'entrée</param>
        public void Load(StreamReader reader)
        {
            // Text layout: the take count on one line, each take in its own CRecorder format, then
            // the tempo as a whole number on a final line.
            string lCheckCount = reader.ReadLine();
            int lCount = Convert.ToInt32(lCheckCount);

            // Loading replaces all stored takes rather than adding to them.
            m_lRecorderStored.Clear();
            m_lInstrumentRecorded.Clear();
            while (lCount-- > 0)
            {
                CRecorder lRecorder = new CRecorder();
                lRecorder.Load(reader);
                CInstrument lInstrument = CController.CreateInstrumentPlayBack(lRecorder);


                m_lRecorderStored.Add(lRecorder);
                m_lInstrumentRecorded.Add(lInstrument);
            }

            lCheckCount = reader.ReadLine();
            int iLoadBpm = Convert.ToInt32(lCheckCount);
            // Sets the static studio tempo and the metronome, so loading a song also changes the
            // tempo of the studio.
            CMenuStudio.m_fBpm = iLoadBpm;
            CMenuStudio.m_Metronome.SetBpm(iLoadBpm);
        }
        /// <summary>
        /// Ecriture des informations de l'objet dans le flux
        /// </summary>
        /// <param name="writer">Flux de sortie</param>
        public void Save(StreamWriter writer)
        {
            writer.WriteLine(m_lRecorderStored.Count);
            foreach(CRecorder cRecorder in m_lRecorderStored)
            {
                cRecorder.Save(writer);
            }
            // Written as an int, so a tempo of 120.5 is saved as 120.
            writer.WriteLine((int)CMenuStudio.m_fBpm);
        }
    }
}
