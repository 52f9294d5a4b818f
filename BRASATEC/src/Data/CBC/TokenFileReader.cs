using System;
using System.Collections.Generic;
using System.IO;

namespace BRASATEC.Data.CBC
{
	/// <summary>
	/// Reads a text file as whitespace-separated tokens, ignoring line breaks. The whole file is
	/// read at Open, so dropping the reader is all that closing takes.
	/// </summary>
	public class TokenFileReader
	{
		private string[] astrLines;
		private string[] astrLineTokens = new string[0];
		private int iNextLine;

		private TokenFileReader()
		{
		}

		public static TokenFileReader Open(string strFile)
		{
			TokenFileReader reader = new TokenFileReader();
			reader.astrLines = File.ReadAllLines(strFile);
			return reader;
		}

		/// <summary>
		/// The 1-based line of the last token read.
		/// </summary>
		public int Line { get; private set; }
		/// <summary>
		/// The 1-based position of the last token within its line.
		/// </summary>
		public int Token { get; private set; }

		/// <summary>
		/// Returns the next token, or null at the end of the file.
		/// </summary>
		public string GetNextToken()
		{
			while (Token >= astrLineTokens.Length)
			{
				if (iNextLine >= astrLines.Length)
					return null;
				astrLineTokens = astrLines[iNextLine++].Split(new char[] { ' ', '\t', '\r' }, StringSplitOptions.RemoveEmptyEntries);
				Line = iNextLine;
				Token = 0;
			}
			return astrLineTokens[Token++];
		}

		public void SeekToBegin()
		{
			astrLineTokens = new string[0];
			iNextLine = 0;
			Line = 0;
			Token = 0;
		}
	}

	public static class StringExtensions
	{
		/// <summary>
		/// True for a whole number of zero or more, such as "0" or "12".
		/// </summary>
		public static bool IsPositiveInteger(string str)
		{
			int iValue;
			return str != null && int.TryParse(str, System.Globalization.NumberStyles.None, System.Globalization.CultureInfo.InvariantCulture, out iValue);
		}

		/// <summary>
		/// True for any number written with a point as the decimal separator, such as "-1.5".
		/// </summary>
		public static bool IsNumber(string str)
		{
			double dValue;
			return str != null && double.TryParse(str, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out dValue);
		}

		/// <summary>
		/// The index of the first value that matches, or -1.
		/// </summary>
		public static int IndexOf(this IEnumerable<double> values, Func<double, bool> match)
		{
			int i = 0;
			foreach (double value in values)
			{
				if (match(value))
					return i;
				i++;
			}
			return -1;
		}
	}
}
