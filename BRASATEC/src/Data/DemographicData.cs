/*
 * Loads a delimited demographic file into header labels, an ordered list of respondent IDs, a
 * value array per ID and a category count per variable, and answers lookups by ID.
 * SetDemographicFile clears all four when the path changes, reads the new file if it exists, marks
 * the object dirty and raises DemographicFileChanged. Initialize reads the stored path quietly
 * when a project opens. QueryErrors only checks that a named file exists.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using BRASATEC.Application;

namespace BRASATEC.Data
{
	/// <summary>
	/// The demographic file: a header row of Respondent and the variable labels, then one row per
	/// respondent of ID and values, separated by the culture's list separator. A variable whose
	/// values are all whole numbers of 1 or more is categorical, with the largest value as its
	/// number of categories; any other variable is continuous (a category count of -1).
	/// </summary>
	public class DemographicData : DirtyEventSource, IDemographicData, ISupportErrorQueries
	{
		private string[] astrLabels = new string[0];
		private int[] aiCategories = new int[0];
		private List<string> lstIDs = new List<string>();
		private Dictionary<string, double[]> dicRespondents = new Dictionary<string, double[]>();

		public event EventHandler DemographicFileChanged;

		public string DemographicFile { get; set; }

		[XmlIgnore]
		public IApplicationSettings ApplicationSettings { get; set; }

		/// <summary>
		/// Reads the demographic file, when there is one, so that its variables are known once a
		/// project is open.
		/// </summary>
		public void Initialize(CBC.ICBCData data)
		{
			if (File.Exists(GetDemographicFile()))
			{
				// Read errors are dropped here; because the fields are replaced only at the end of
				// a read, a failed read leaves them as they were.
				try { ReadDemographicFile(null); }
				catch (Exception) { }
			}
		}

		public string GetDemographicFile()
		{
			return DemographicFile ?? string.Empty;
		}

		public bool SetDemographicFile(string strDemoFile)
		{
			if (strDemoFile != GetDemographicFile())
			{
				DemographicFile = strDemoFile;
				// Cleared before reading so that a missing new file leaves no old values; if the
				// read throws, the path is already changed but SetDirty and the event are skipped.
				astrLabels = new string[0];
				aiCategories = new int[0];
				lstIDs.Clear();
				dicRespondents.Clear();
				if (File.Exists(strDemoFile))
					ReadDemographicFile(null);
				SetDirty();
				if (DemographicFileChanged != null)
					DemographicFileChanged(this, EventArgs.Empty);
			}
			return IsDirty;
		}

		[XmlIgnore]
		public bool IsDemographicDataAvailable { get { return astrLabels.Length > 0 && lstIDs.Count > 0; } }
		[XmlIgnore]
		public IEnumerable<string> DemographicLabels { get { return astrLabels; } }
		public string GetDemographicLabel(int idx) { return astrLabels[idx]; }
		[XmlIgnore]
		public IEnumerable<int> DemographicCategories { get { return aiCategories; } }
		[XmlIgnore]
		public IEnumerable<string> RespondentIDs { get { return lstIDs; } }

		public void ReadDemographicFile(IProgressMeter progress)
		{
			CultureInfo locale = ApplicationSettings != null ? ApplicationSettings.CurrentCulture : CultureInfo.CurrentCulture;
			string[] separator = new string[] { locale.TextInfo.ListSeparator };
			// Blank lines are removed first, so the header is the first non-blank line and the
			// error line numbers below count only non-blank lines.
			string[] lines = File.ReadAllLines(GetDemographicFile()).Where(l => l.Trim().Length > 0).ToArray();
			if (lines.Length == 0)
				throw new Exception(string.Format("The demographic file '{0}' is empty.", GetDemographicFile()));

			string[] labels = lines[0].Split(separator, StringSplitOptions.None).Skip(1).Select(s => s.Trim().Trim('"')).ToArray();
			List<string> ids = new List<string>();
			Dictionary<string, double[]> respondents = new Dictionary<string, double[]>();
			for (int i = 1; i < lines.Length; i++)
			{
				string[] cells = lines[i].Split(separator, StringSplitOptions.None).Select(s => s.Trim().Trim('"')).ToArray();
				// With 3 labels each row needs 4 cells, the ID first.
				if (cells.Length != labels.Length + 1)
					throw new Exception(string.Format("Line {0} of the demographic file has {1} values where {2} were expected.", i + 1, cells.Length - 1, labels.Length));
				ids.Add(cells[0]);
				// A repeated ID overwrites its values but appears twice in the ID list; a cell
				// that is not a number in this culture throws.
				respondents[cells[0]] = cells.Skip(1).Select(c => double.Parse(c, NumberStyles.Float, locale)).ToArray();
				// Cancelling keeps the rows read so far.
				if (progress != null && progress.CheckForCancel())
					break;
			}

			astrLabels = labels;
			lstIDs = ids;
			dicRespondents = respondents;
			aiCategories = new int[labels.Length];
			for (int v = 0; v < labels.Length; v++)
			{
				// Values 1, 3 and 2 give 3 categories; a single 0 or 2.5 makes the variable
				// continuous, and with no rows every variable is -1.
				bool bCategorical = ids.Count > 0 && ids.All(id => dicRespondents[id][v] >= 1 && dicRespondents[id][v] % 1 == 0);
				aiCategories[v] = bCategorical ? (int)ids.Max(id => dicRespondents[id][v]) : -1;
			}
		}

		public bool GetRespondent(string strRespID, out double[] adDemographics)
		{
			return dicRespondents.TryGetValue(strRespID, out adDemographics);
		}

		public IEnumerable<IErrorQueryInfo> QueryErrors(object obj = null)
		{
			ErrorQueryList lstErrors = new ErrorQueryList();
			// An empty path means no demographic file and is not an error.
			if (GetDemographicFile().Length > 0 && !File.Exists(GetDemographicFile()))
				lstErrors.Add("Error: The demographic file '{0}' could not be found.", GetDemographicFile());
			return lstErrors;
		}
	}
}
