using System;
using System.IO;

namespace CBCHB.Tests
{
	/// <summary>
	/// The test data under tests/data, and fresh scratch folders for files a test writes.
	/// </summary>
	static class TestFiles
	{
		public static string Data(string strName)
		{
			return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", strName);
		}

		public static string NewFolder()
		{
			string strFolder = Path.Combine(Path.GetTempPath(), "cbchb-tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(strFolder);
			return strFolder;
		}

		/// <summary>
		/// Copies data files into a new scratch folder and returns the first copy's path.
		/// </summary>
		public static string Copy(params string[] astrNames)
		{
			string strFolder = NewFolder();
			foreach (string strName in astrNames)
				File.Copy(Data(strName), Path.Combine(strFolder, strName));
			return Path.Combine(strFolder, astrNames[0]);
		}
	}
}
