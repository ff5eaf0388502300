/*
 * Stores one input's state together with a time, captured from a CInput when constructed. Save
 * writes and Load reads it as two text lines: the time first, then the state as its integer value.
 */
using System;
using System.IO;

using SoulEngine.Services;

namespace MyBand
{
    class CInputRecorded : ISerializable
    {
        float m_fTime;
        EInputState m_eInputState;

        public CInputRecorded() { }
        public CInputRecorded(float a_fTime, CInput a_Input)
        {
            m_fTime = a_fTime;
            m_eInputState = a_Input.GetState();
        }

        public EInputState GetState()
        {
            return m_eInputState;
        }

        public void Load(StreamReader reader)
        {
            string sData;

            sData = reader.ReadLine();
            // Lines must be read in the order Save writes them. Both sides format and parse the
            // float with the current culture.
            m_fTime = (float)Convert.ToDouble(sData);
            sData = reader.ReadLine();
            m_eInputState = (EInputState)Convert.ToInt32(sData);
        }
        public void Save(StreamWriter writer)
        {
            writer.WriteLine(m_fTime);
            writer.WriteLine((int)m_eInputState);
        }

    }
}
