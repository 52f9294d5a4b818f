using System;
using System.IO;
using System.Text;

namespace BRASATEC.Data.IO
{
	/// <summary>
	/// A block of values written one after another, with no tags, in little-endian binary: Int16 in
	/// 2 bytes, Int32 in 4, double in 8, bool in 1, and a string as its UTF-8 byte count (7 bits a
	/// byte) followed by its bytes.
	/// </summary>
	public class MemoryFile
	{
		private MemoryStream stream = new MemoryStream();
		private BinaryWriter writer;

		public MemoryFile()
		{
			writer = new BinaryWriter(stream, Encoding.UTF8);
		}

		public void Write(Int16 iValue) { writer.Write(iValue); }
		public void Write(Int32 iValue) { writer.Write(iValue); }
		public void Write(double dValue) { writer.Write(dValue); }
		public void Write(bool bValue) { writer.Write(bValue); }
		public void Write(string strValue) { writer.Write(strValue); }

		public byte[] BufferContents
		{
			get { writer.Flush(); return stream.ToArray(); }
		}
	}
}
