/*
 * Holds the window placement, recent files, project folder, editor font, output-file switches,
 * memory sizes and graph choice as public fields, which XmlSerializer writes to and reads back
 * from an XML file. Load deserializes a separate instance and copies every public field onto this
 * one. Save writes this instance after creating the folder. The same fields are also exposed
 * through the interfaces the class implements, with the enumerations translated between the
 * CBCHBCommon and BRASATEC names.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using BRASATEC.Application;
using CBCHBWin.CBCHBCommon;

namespace CBCHBWin
{
	/// <summary>
	/// The program's settings, kept between runs in settings.xml in the user's application data
	/// folder (CBCHB below it). The console reads the same file.
	/// </summary>
	public class ApplicationSettings : CBCHBCommon.IApplicationSettings, IOptionalFiles, IMemoryManagement, BRASATEC.Data.HierarchicalBayes.IGraphData
	{
		public string[] MostRecentlyUsed = { string.Empty, string.Empty, string.Empty, string.Empty };
		public Size ScreenSize = new Size(800, 600);
		public Point ScreenLocation = new Point(0, 0);
		public FormWindowState ScreenState = FormWindowState.Normal;
		public string ProjectFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
		[XmlIgnore]
		public Font DataEditorFont = new Font(FontFamily.GenericMonospace, 9);
		/// <summary>
		/// Each flag switches one optional output file and appears under its lower-case name in
		/// FileOptions; HBU, CSV, LOG and RES are on by default.
		/// </summary>
		public bool HBU = true, CSV = true, STD, LAY, ALP, BET, COV, SUM, PRC, LOG = true, RES = true;
		public CBCHBCommon.MemoryManagementScheme MemoryScheme = CBCHBCommon.MemoryManagementScheme.AUTOMATIC;
		/// <summary>
		/// Sizes in bytes below which the engine keeps a file in memory; 1 keeps it on disk.
		/// </summary>
		public int DataFileSize = 1, CurFileSize = 1, CumFileSize = 1;
		public bool WebUpdates;
		public CBCHBCommon.GraphData GraphData = CBCHBCommon.GraphData.AVERAGES;

		/// <summary>
		/// The data editor font as the settings file holds it, e.g. "Courier New, 9pt".
		/// </summary>
		[XmlElement("DataEditorFont")]
		public string DataEditorFontText
		{
			// The invariant form does not depend on the user's culture, so a file written under
			// one culture reads back under another.
			get { return new FontConverter().ConvertToInvariantString(DataEditorFont); }
			set { DataEditorFont = (Font)new FontConverter().ConvertFromInvariantString(value); }
		}

		public static string SettingsFile
		{
			get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "CBCHB", "settings.xml"); }
		}

		public void Load()
		{
			if (!File.Exists(SettingsFile))
				return;
			ApplicationSettings saved;
			using (StreamReader reader = new StreamReader(SettingsFile))
				saved = (ApplicationSettings)new XmlSerializer(typeof(ApplicationSettings)).Deserialize(reader);
			// Every public field is copied, DataEditorFont included. The deserializer filled that
			// field through DataEditorFontText, so properties need no copying of their own.
			foreach (var field in typeof(ApplicationSettings).GetFields())
				field.SetValue(this, field.GetValue(saved));
		}

		public void Save()
		{
			// StreamWriter needs the folder to exist, so it is created first, and an existing
			// folder is left as it is.
			Directory.CreateDirectory(Path.GetDirectoryName(SettingsFile));
			using (StreamWriter writer = new StreamWriter(SettingsFile))
				new XmlSerializer(typeof(ApplicationSettings)).Serialize(writer, this);
		}

		[XmlIgnore]
		public CultureInfo CurrentCulture
		{
			get { return CultureInfo.CurrentCulture; }
		}

		/// <summary>
		/// The optional output files, in the order the engine reads them.
		/// </summary>
		[XmlIgnore]
		public IDictionary<string, bool> FileOptions
		{
			get
			{
				return new Dictionary<string, bool> { { "hbu", HBU }, { "csv", CSV }, { "std", STD }, { "lay", LAY }, { "alp", ALP },
					{ "bet", BET }, { "cov", COV }, { "sum", SUM }, { "prc", PRC }, { "log", LOG }, { "res", RES } };
			}
		}

		public bool GetFileOption(string strName)
		{
			// The name is lower-cased first, so "HBU" and "hbu" both find the flag, and an unknown
			// name throws KeyNotFoundException.
			return FileOptions[strName.ToLower()];
		}

		BRASATEC.Application.MemoryManagementScheme IMemoryManagement.MemoryScheme
		{
			// Only CUSTOMIZED maps to Manual; each other scheme, AUTOMATIC included, is Automatic.
			get { return MemoryScheme == CBCHBCommon.MemoryManagementScheme.CUSTOMIZED ? BRASATEC.Application.MemoryManagementScheme.Manual : BRASATEC.Application.MemoryManagementScheme.Automatic; }
		}

		IEnumerable<string> IMemoryManagement.ManualSizeList
		{
			get { return new[] { "data", "current", "cumulative" }; }
		}

		IEnumerable<int> IMemoryManagement.GetManualSizes(IEnumerable<string> names)
		{
			// Any name other than "data" or "current" reads CumFileSize. The sizes are read when
			// the result is enumerated, not when this method is called.
			return names.Select(n => n == "data" ? DataFileSize : n == "current" ? CurFileSize : CumFileSize);
		}

		BRASATEC.Data.HierarchicalBayes.GraphData BRASATEC.Data.HierarchicalBayes.IGraphData.GraphData
		{
			get { return GraphData == CBCHBCommon.GraphData.EXPONENTIAL_AVERAGES ? BRASATEC.Data.HierarchicalBayes.GraphData.ExponentialAverages : BRASATEC.Data.HierarchicalBayes.GraphData.Normal; }
			// A value other than EXPONENTIAL_AVERAGES reads as Normal, and setting Normal stores
			// AVERAGES.
			set { GraphData = value == BRASATEC.Data.HierarchicalBayes.GraphData.ExponentialAverages ? CBCHBCommon.GraphData.EXPONENTIAL_AVERAGES : CBCHBCommon.GraphData.AVERAGES; }
		}
	}
}
