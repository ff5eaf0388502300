/*
 * Holds the state of an instrument's inputs recorded at one moment and reads or writes it as
 * line-based text through ISerializable. The three-argument constructor wraps each input in a
 * CInputRecorded stamped with the same time. Load rebuilds that same shape from a stream. Save and
 * Load share one layout: a time line, a count line, then each recorded input's own block in index
 * order, so a stream written by Save reads back with Load.
 */
using System;
using System.IO;
using SoulEngine.Game;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using SoulEngine.Graphic;
using SoulEngine.Tools; 
using SoulEngine.Services;

namespace MyBand
{
	class CInstrumentRecorded : ISerializable
	{
		private CInputRecorded[] m_aInputRecorded;
		private int m_iNbInput;
		private float m_fTime;

		/*------------ Constructeur -----------------------------------------------*/
		public CInstrumentRecorded()
		{

		}

		/// <summary>
		/// a_Inputs needs at least a_iInputNumber elements; only the first a_iInputNumber are
		/// recorded and any extra ones are ignored.
		/// </summary>
		public CInstrumentRecorded(float a_fTime , int a_iInputNumber, CInput[] a_Inputs)
		{
			m_fTime = a_fTime;
			m_iNbInput = a_iInputNumber;
			m_aInputRecorded = new CInputRecorded[a_iInputNumber];
			for(int i = 0 ; i < a_iInputNumber; i++)
			{
				m_aInputRecorded[i] = new CInputRecorded(a_fTime , a_Inputs[i]);
			}
		}
		/*------------ Accesseurs ------------------------------------------------*/
		public float GetRecoredTime()
		{
			return m_fTime;
		}

		public CInputRecorded GetInputRecorded(int a_iIndex)
		{
			return m_aInputRecorded[a_iIndex];
		}
		/*------------ ISerializable ------------------------------------------------*/
		public void Load(StreamReader reader)
		{
			string line;
			line = reader.ReadLine();
			m_fTime = (float)Convert.ToDouble(line);

			line = reader.ReadLine();
			m_iNbInput = Convert.ToInt32(line);
			m_aInputRecorded = new CInputRecorded[m_iNbInput];
			for(int i = 0 ; i < m_iNbInput; i++)
			{
				m_aInputRecorded[i] = new CInputRecorded();
				m_aInputRecorded[i].Load(reader);
			}
		}

		public void Save(StreamWriter writer)
		{
			writer.WriteLine(m_fTime);
			writer.WriteLine(m_iNbInput);
			for(int i = 0 ; i < m_iNbInput; i++)
			{
				m_aInputRecorded[i].Save(writer);
			}
		}
	}
}
