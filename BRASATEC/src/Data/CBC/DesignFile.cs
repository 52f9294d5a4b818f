using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace BRASATEC.Data.CBC
{
	/// <summary>
	/// Splits and parses the rows of the CSV data files. Cells are separated by the culture's list
	/// separator and numbers use its decimal separator.
	/// </summary>
	internal static class CSVText
	{
		public static string[] Split(string strLine, CultureInfo locale)
		{
			return strLine.Split(new string[] { locale.TextInfo.ListSeparator }, StringSplitOptions.None)
				.Select(s => s.Trim().Trim('"')).ToArray();
		}

		public static bool IsNumber(string strCell, CultureInfo locale)
		{
			double d;
			return double.TryParse(strCell, NumberStyles.Float, locale, out d);
		}

		public static double ToDouble(string strCell, CultureInfo locale)
		{
			return double.Parse(strCell, NumberStyles.Float, locale);
		}

		/// <summary>
		/// The non-blank rows of a file, without the first when it is a header, that is when the
		/// cell given by iNumericColumn is not a number.
		/// </summary>
		public static List<string[]> ReadRows(string strFile, CultureInfo locale, int iNumericColumn, out string[] astrHeader)
		{
			List<string[]> rows = File.ReadAllLines(strFile).Where(l => l.Trim().Length > 0).Select(l => Split(l, locale)).ToList();
			astrHeader = null;
			if (rows.Count > 0 && (rows[0].Length <= iNumericColumn || !IsNumber(rows[0][iNumericColumn], locale)))
			{
				astrHeader = rows[0];
				rows.RemoveAt(0);
			}
			return rows;
		}
	}

	public class ConjointConcept
	{
		private double[] adLevels;

		public ConjointConcept(double[] adLevels)
		{
			this.adLevels = adLevels;
		}

		public int NumAttributes { get { return adLevels.Length; } }
		public double this[int iAttribute] { get { return adLevels[iAttribute]; } }
	}

	public class ConjointTask
	{
		private List<ConjointConcept> lstConcepts = new List<ConjointConcept>();

		public void AddConcept(ConjointConcept concept)
		{
			lstConcepts.Add(concept);
		}

		public int NumConcepts { get { return lstConcepts.Count; } }
		public int NumAttributes { get { return lstConcepts.Count > 0 ? lstConcepts[0].NumAttributes : 0; } }
		public double this[int iConcept, int iAttribute] { get { return lstConcepts[iConcept][iAttribute]; } }
		public IEnumerable<ConjointConcept> Concepts { get { return lstConcepts; } }
	}

	public class ConjointDesignVersion
	{
		private List<ConjointTask> lstTasks = new List<ConjointTask>();

		public ConjointDesignVersion(int iVersion)
		{
			Version = iVersion;
		}

		public int Version { get; private set; }
		public int NumTasks { get { return lstTasks.Count; } }
		public ConjointTask this[int iTask] { get { return lstTasks[iTask]; } }
		public IEnumerable<ConjointTask> Tasks { get { return lstTasks; } }

		public void AddTask(ConjointTask task)
		{
			lstTasks.Add(task);
		}
	}

	public class ConjointDesign
	{
		private Dictionary<int, ConjointDesignVersion> dicVersions = new Dictionary<int, ConjointDesignVersion>();

		public void AddVersion(ConjointDesignVersion version)
		{
			dicVersions[version.Version] = version;
		}

		/// <summary>
		/// The version with this number, or null when the design has none.
		/// </summary>
		public ConjointDesignVersion this[int iVersion]
		{
			get
			{
				ConjointDesignVersion version;
				return dicVersions.TryGetValue(iVersion, out version) ? version : null;
			}
		}
	}

	/// <summary>
	/// A design file: an optional header row, then one row per concept of
	/// Version, Task, Concept, level of attribute 1 ... level of attribute N, grouped by version and
	/// by task. The header's cells after the first three are the attribute labels.
	/// </summary>
	public class DesignFile : IDisposable
	{
		private List<string[]> lstRows;
		private int iNextRow;
		private CultureInfo locale;

		private DesignFile()
		{
		}

		public static DesignFile Open(string strFile, CultureInfo locale)
		{
			DesignFile design = new DesignFile();
			string[] astrHeader;
			design.locale = locale;
			design.lstRows = CSVText.ReadRows(strFile, locale, 0, out astrHeader);
			design.AttributeLabels = astrHeader == null ? new string[0] : astrHeader.Skip(3).ToArray();
			design.NumAttributes = design.lstRows.Count > 0 ? design.lstRows[0].Length - 3 : design.AttributeLabels.Length;
			return design;
		}

		public string[] AttributeLabels { get; private set; }
		public int NumAttributes { get; private set; }

		public bool ReadNextVersion(out ConjointDesignVersion version)
		{
			version = null;
			ConjointTask task = null;
			int iTask = 0;
			while (iNextRow < lstRows.Count)
			{
				string[] row = lstRows[iNextRow];
				if (row.Length != NumAttributes + 3)
					throw new Exception(string.Format("Row {0} of the design file does not have {1} columns.", iNextRow + 1, NumAttributes + 3));
				int iRowVersion = Convert.ToInt32(CSVText.ToDouble(row[0], locale));
				int iRowTask = Convert.ToInt32(CSVText.ToDouble(row[1], locale));
				if (version == null)
					version = new ConjointDesignVersion(iRowVersion);
				else if (iRowVersion != version.Version)
					break;
				if (task == null || iRowTask != iTask)
				{
					task = new ConjointTask();
					iTask = iRowTask;
					version.AddTask(task);
				}
				task.AddConcept(new ConjointConcept(row.Skip(3).Select(c => CSVText.ToDouble(c, locale)).ToArray()));
				iNextRow++;
			}
			return version != null;
		}

		public void Dispose()
		{
		}
	}

	/// <summary>
	/// A response file: an optional header row, then one row per respondent of
	/// Respondent, Version, responses...
	/// </summary>
	public class RespondentFile
	{
		private List<string[]> lstRows;
		private int iNextRow;
		private CultureInfo locale;

		private RespondentFile()
		{
		}

		public static RespondentFile Open(string strFile, CultureInfo locale)
		{
			RespondentFile file = new RespondentFile();
			string[] astrHeader;
			file.locale = locale;
			file.lstRows = CSVText.ReadRows(strFile, locale, 1, out astrHeader);
			return file;
		}

		public bool ReadNextRespondent(out string strID, out Int32 iVersion, out Double[] adResponses)
		{
			strID = null;
			iVersion = 0;
			adResponses = null;
			if (iNextRow >= lstRows.Count)
				return false;

			string[] row = lstRows[iNextRow++];
			strID = row[0];
			iVersion = Convert.ToInt32(CSVText.ToDouble(row[1], locale));
			adResponses = row.Skip(2).Select(c => CSVText.ToDouble(c, locale)).ToArray();
			return true;
		}

		public void SeekToBegin()
		{
			iNextRow = 0;
		}

		public void Close()
		{
		}
	}
}
