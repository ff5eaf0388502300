/*
 * A contract for objects that load themselves from and save themselves to text streams.
 */
using System.IO;
using Microsoft.Xna.Framework;

namespace MyBand
{
	interface ISerializable
	{
		void Load(StreamReader reader);
		void Save(StreamWriter writer);
	}
}
