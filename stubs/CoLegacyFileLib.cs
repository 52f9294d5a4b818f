// Stand-in for the COM legacy file writer (CoLegacyFileLib). It really writes the .val file: for
// each attribute a line with its label, then a line with its level values separated by spaces,
// numbers with a point as the decimal separator.
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace CoLegacyFileLib
{
	public enum ENUM_LEGACY_FILE_ENCODING
	{
		LEGACY_FILE_ENCODING_ANSI
	}

	public enum ENUM_LEGACY_FILE_LINEFEED
	{
		LEGACY_FILE_LINEFEED_NL
	}

	public interface IValFile
	{
		void CreateNew(string strFile, ENUM_LEGACY_FILE_ENCODING encoding, ENUM_LEGACY_FILE_LINEFEED linefeed);
		void AddAttribute(string strLabel, ref double[] levels);
		void Close();
	}

	public class CoValFileClass : IValFile
	{
		private StreamWriter writer;

		public void CreateNew(string strFile, ENUM_LEGACY_FILE_ENCODING encoding, ENUM_LEGACY_FILE_LINEFEED linefeed)
		{
			writer = new StreamWriter(strFile, false, Encoding.Default);
			writer.NewLine = "\n";
		}

		public void AddAttribute(string strLabel, ref double[] levels)
		{
			writer.WriteLine(strLabel);
			writer.WriteLine(string.Join(" ", levels.Select(d => d.ToString(CultureInfo.InvariantCulture))));
		}

		public void Close()
		{
			writer.Close();
		}
	}
}
