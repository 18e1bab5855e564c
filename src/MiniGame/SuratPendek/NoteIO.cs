/*
 * Saves and loads note lists as binary files under a fixed asset folder, writing each entry as a
 * 4-byte float position followed by a 1-byte bool. Loading reads 5 bytes per entry until it
 * reaches the file's length.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace GARRETRA.MiniGame.SuratPendek
{
	public static class NoteIO
	{
		static string _path = "Assets/_Resources/";

		public static void SaveNote(List<NoteData> datas, string fileName)
		{
			using (BinaryWriter stream = new BinaryWriter(File.Open(_path + fileName + ".bin", FileMode.Create)))
			{
				foreach (NoteData data in datas)
				{
					stream.Write(data.Position);
					stream.Write(data.IsHold);
				}
			}
		}

		public static List<NoteData> LoadNote(string fileName)
		{
			List<NoteData> returned = new List<NoteData>();
			using (BinaryReader stream = new BinaryReader(File.Open(_path + fileName + ".bin", FileMode.Open)))
			{
				for (int i = 0, j = ( int ) stream.BaseStream.Length; i < j; i += 5)
				{
					// The float passes through a fixed-point string, which under the invariant
					// culture keeps two decimals, so 3.14159 loads as 3.14.
					float note = float.Parse(stream.ReadSingle().ToString("F", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
					NoteData noteData = new NoteData(note, stream.ReadBoolean());
					returned.Add(noteData);
				}
			}
			return returned;
		}
	}
}
