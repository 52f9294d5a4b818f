using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace CBCHBWin
{
	/// <summary>
	/// Starts the desktop program, and hands help topics, the manual, the web site, support mail
	/// and update checks to the system, which opens them in the help viewer, browser or mail
	/// client it has for them.
	/// </summary>
	public static class CBCHBApplication
	{
		public delegate void LoadApplication(ref string strProject, ref ApplicationSettings settings);
		public delegate void CloseApplication(ApplicationSettings settings);

		public const string WebSite = "https://www.brightfield-analytics.example/cbchb/";
		public const string SupportAddress = "support@brightfield-analytics.example";

		/// <summary>
		/// The folder of the program, where its help pages and manual are installed.
		/// </summary>
		public static string ProgramFolder
		{
			get { return Path.GetDirectoryName(typeof(CBCHBApplication).Assembly.Location); }
		}

		/// <summary>
		/// Opens the main window with the saved settings and, when one is given, the project named
		/// on the command line; the settings are saved when it closes.
		/// </summary>
		[STAThread]
		public static void Main(string[] args)
		{
			Application.EnableVisualStyles();
			strStartProject = args.Length > 0 ? args[0] : string.Empty;
			Application.Run(new FormMain(LoadSettings, SaveSettings));
		}

		private static string strStartProject = string.Empty;

		/// <summary>
		/// The main window's load: the saved settings, or the defaults where none can be read, and
		/// the project named on the command line.
		/// </summary>
		public static void LoadSettings(ref string strProject, ref ApplicationSettings settings)
		{
			try { settings.Load(); }
			catch (Exception) { }
			strProject = strStartProject;
		}

		public static void SaveSettings(ApplicationSettings settings)
		{
			settings.Save();
		}

		public static void ShowHelpTopic(string strTopic)
		{
			HandToSystem(Path.Combine(Path.Combine(ProgramFolder, "Help"), strTopic + ".htm"));
		}

		/// <summary>
		/// The topic of a window or control is its name.
		/// </summary>
		public static void ShowHelpTopic(Control control)
		{
			ShowHelpTopic(control.Name);
		}

		public static void ShowHelpTopic(Control control, string strTopic)
		{
			ShowHelpTopic(strTopic);
		}

		public static void ShowManual()
		{
			HandToSystem(Path.Combine(ProgramFolder, "CBCHB Manual.pdf"));
		}

		public static void ShowWebsite()
		{
			HandToSystem(WebSite);
		}

		public static void EmailSupport()
		{
			HandToSystem("mailto:" + SupportAddress + "?subject=CBC/HB%20support");
		}

		public static void ShowUpdates()
		{
			HandToSystem(WebSite + "updates");
		}

		public static void ShowAcademicUseRestriction()
		{
			HandToSystem(WebSite + "academic");
		}

		/// <summary>
		/// Run at start when web updates are on: the update page opens, which tells of newer
		/// versions.
		/// </summary>
		public static void CheckForUpdates()
		{
			ShowUpdates();
		}

		private static void HandToSystem(string strTarget)
		{
			try
			{
				Process.Start(new ProcessStartInfo(strTarget) { UseShellExecute = true });
			}
			catch (Exception ex)
			{
				MessageBox.Show(string.Format("The system could not open '{0}'.\n{1}", strTarget, ex.Message), "CBC/HB", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
		}
	}
}
