/*
 * UI tests that drive the desktop main window in this process. Each test builds a FormMain whose
 * load delegate hands in the settings and the project to open. It scripts the modal dialogs it
 * expects through ModalAnswers, clicks menu items by field name through UI, and checks windows,
 * menus and shown texts. SavedProject prepares a saved project from the sample data, Start shows
 * the window, and OpenFile scripts the open-project dialog; the tests chain these to open, create,
 * reopen and close projects while following the recent-files list. Saved settings are read back
 * through the close callback or, in one test, from the settings file.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CBCHBWin;
using CBCHBWin.CBCHBProject;
using Xunit;
using Project = CBCHBWin.CBCHBProject.CBCHBProject;

namespace CBCHB.Tests
{
	/// <summary>
	/// The desktop program's main window, driven in this process under Xvfb.
	/// </summary>
	public class MainWindowTests
	{
		/// <summary>
		/// A saved project from a copy of study.cho, with its attributes named.
		/// </summary>
		public static string SavedProject(string strName = "study")
		{
			// The new .cho goes into the folder of the copied study.cho and its demographic file.
			string strCho = Path.Combine(Path.GetDirectoryName(TestFiles.Copy("study.cho", "study_demo.csv")), strName + ".cho");
			// With the default name the target is the copied file itself, so the existence check
			// skips the copy.
			if (!File.Exists(strCho))
				File.Copy(TestFiles.Data("study.cho"), strCho);
			// Building from the .cho with no import files and saving writes a .cbchb beside it,
			// and that path is returned. Attribute 0 is named Brand, and one test reads that label
			// back after opening.
			ICBCHBProject project = Project.CreateFromLegacyCho(strCho, new string[0], false, null, null, new TestSettings());
			project.AttributeInfo.SetAttributeLabel(0, "Brand");
			project.Save();
			return project.GetProjectFileName();
		}

		public static FormMain Start(ApplicationSettings settings, string strProject = "", CBCHBApplication.CloseApplication close = null)
		{
			// The anonymous method is the load callback, filling in the project path and the
			// settings. The close callback receives the settings when the program exits, as the
			// recent-list test reads them.
			FormMain form = new FormMain(delegate (ref string p, ref ApplicationSettings s) { p = strProject; s = settings; }, close);
			form.Show();
			return form;
		}

		/// <summary>
		/// ProcessCmdKey is protected on Form, so it is reached by reflection with a message for
		/// the form's handle carrying the key code. The bool it returns says whether the form
		/// handled the shortcut.
		/// </summary>
		static bool ProcessKey(Form form, Keys keys)
		{
			Message msg = Message.Create(form.Handle, 0x100, (IntPtr)(int)(keys & Keys.KeyCode), IntPtr.Zero);
			return (bool)typeof(Form).GetMethod("ProcessCmdKey", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { msg, keys });
		}

		[Fact]
		public void StartsWithTheSavedWindowAndTheProjectNamed()
		{
			string strProject = SavedProject();
			ApplicationSettings settings = new ApplicationSettings { ScreenSize = new Size(900, 700), ScreenLocation = new Point(20, 30) };
			using (ModalAnswers modal = new ModalAnswers())
			{
				FormMain form = Start(settings, strProject);
				// Size and location come straight from the settings handed in. The project passed
				// at start opens as the only child and takes the first recent entry.
				Assert.Equal(new Size(900, 700), form.Size);
				Assert.Equal(new Point(20, 30), form.Location);
				Assert.Equal(strProject, ((FormProject)Assert.Single(form.MdiChildren)).ProjectFileName);
				Assert.Equal(strProject, UI.Field<MenuItem>(form, "menuItemFileMRU1").Text);
				// the user-ID checks refuse, and the title shows no edition
				Assert.Equal(4, modal.Texts.Count(t => t.Contains("module could not be unlocked")));
				Assert.Equal("Brightfield Analytics CBC/HB", form.Text);

				Control clippy = UI.Field<Control>(form, "ctrlClippyPython1");
				// The shortcut is handled, and each press flips the control's visibility: shown,
				// then hidden.
				Assert.True(ProcessKey(form, Keys.Control | Keys.Shift | Keys.F12));
				Assert.True(clippy.Visible);
				ProcessKey(form, Keys.Control | Keys.Shift | Keys.F12);
				Assert.False(clippy.Visible);
				form.Close();
			}
		}

		[Fact]
		public void AProjectWindowsMenuBarShowsAndOpensTheCurrentRecentList()
		{
			string strFirst = SavedProject(), strSecond = SavedProject("second");
			FormMain form;
			using (new ModalAnswers())
				form = Start(new ApplicationSettings { MostRecentlyUsed = new[] { strSecond, "", "", "" } }, strFirst);
			FormProject first = (FormProject)Assert.Single(form.MdiChildren);
			// The recent entries are the items of the first merged menu whose text ends in .cbchb,
			// read from a project window's own merged menu. The empty slots are dropped by that
			// suffix test.
			Func<Form, MenuItem[]> recent = f => f.MergedMenu.MenuItems[0].MenuItems.Cast<MenuItem>().Where(m => m.Text.EndsWith(".cbchb")).ToArray();
			// At start the opened project comes first and the one from the settings second.
			Assert.Equal(new[] { strFirst, strSecond }, recent(first).Select(m => m.Text));

			// the entry picked there opens the project it names, and each window's list follows
			using (new ModalAnswers())
				recent(first)[1].PerformClick();
			// Picking the second entry opens a new window, and that project moves to the top of
			// both windows' lists.
			FormProject second = form.MdiChildren.Cast<FormProject>().Single(p => p != first);
			Assert.Equal(strSecond, second.ProjectFileName);
			Assert.Equal(new[] { strSecond, strFirst }, recent(first).Select(m => m.Text));
			Assert.Equal(new[] { strSecond, strFirst }, recent(second).Select(m => m.Text));
			using (new ModalAnswers())
				form.Close();
		}

		/// <summary>
		/// Returns a scripted answer for the open-project dialog: check the radio button for a data
		/// or project file, type the path into its text box, and press OK.
		/// </summary>
		static ModalAnswers.Answer OpenFile(string strRadio, string strTextBox, string strFile)
		{
			return ModalAnswers.For<FormOpenProject>(f =>
			{
				UI.Field<RadioButton>(f, strRadio).Checked = true;
				UI.Field<TextBox>(f, strTextBox).Text = strFile;
				UI.Field<Button>(f, "btOK").PerformClick();
			});
		}

		[Fact]
		public void OpensAndCreatesProjectsAndKeepsTheRecentList()
		{
			string strSaved = SavedProject();
			string strFolder = Path.GetDirectoryName(strSaved);
			string strCho = Path.Combine(strFolder, "study.cho"), strChs = Path.Combine(strFolder, "allocation.chs");
			File.Copy(TestFiles.Data("study.att"), Path.Combine(strFolder, "study.att"));
			File.Copy(TestFiles.Data("study.chs"), strChs);
			// Deleting the saved project leaves study.cho and its import files without one, so
			// opening the .cho creates a project at the same .cbchb path. A project named gone is
			// saved and deleted, which puts a missing file in the recent list.
			File.Delete(strSaved);
			string strMissing = SavedProject("gone");
			File.Delete(strMissing);
			ApplicationSettings settings = new ApplicationSettings { MostRecentlyUsed = new[] { strMissing, "", "", "" } };
			ApplicationSettings closed = null;
			FormMain form;
			using (new ModalAnswers())
				form = Start(settings, "", s => closed = s);

			// a new project from the .cho file and its attribute file
			using (ModalAnswers modal = new ModalAnswers(OpenFile("rdOpenDataFile", "textBoxDataFile", strCho), ModalAnswers.For<FormImport>(f => UI.Press(f, DialogResult.OK))))
				UI.Click(form, "menuItemFileOpen");
			// The open dialog named the .cho and the import dialog was accepted. The one new
			// window holds the project at the deleted file's path, with Brand as its first label.
			FormProject created = (FormProject)Assert.Single(form.MdiChildren);
			Assert.Equal(strSaved, created.ProjectFileName);
			Assert.Equal("Brand", UI.Field<ICBCHBProject>(created, "IProject").AttributeInfo.GetAttributeLabel(0));
			Assert.Equal(strSaved, UI.Field<MenuItem>(form, "menuItemFileMRU1").Text);

			// the same project again is refused, and the dialog comes back
			using (ModalAnswers modal = new ModalAnswers(OpenFile("rdOpenDataFile", "textBoxDataFile", strCho), ModalAnswers.Message(DialogResult.OK), ModalAnswers.For<FormOpenProject>(f => UI.Press(f, DialogResult.Cancel))))
			{
				// Answers are used in order: the open dialog names the same .cho, the refusal
				// message is acknowledged, and the open dialog that reappears is cancelled.
				// AllAnswered shows the third answer was reached.
				UI.Click(form, "menuItemFileOpen");
				Assert.Contains("A project using the same file is already open", modal.Texts);
				Assert.True(modal.AllAnswered);
			}

			// a new project from the .chs file, saved, closed and opened again
			using (new ModalAnswers(OpenFile("rdOpenDataFile", "textBoxDataFile", strChs), ModalAnswers.For<FormImport>(f => UI.Press(f, DialogResult.OK))))
				UI.Click(form, "menuItemFileOpen");
			FormProject chs = form.MdiChildren.Cast<FormProject>().Single(p => p != created);
			// The .chs project is saved and closed, then reopened as a project file. This leaves
			// two windows again, and the list reads newest first with the missing project pushed
			// to third.
			UI.Click(chs, "menuItemFileSave");
			chs.Close();
			using (new ModalAnswers(OpenFile("rdOpenProjectFile", "textBoxProjectFile", Path.ChangeExtension(strChs, ".cbchb"))))
				UI.Click(form, "menuItemFileOpen");
			Assert.Equal(2, form.MdiChildren.Length);
			Assert.Equal(new[] { Path.ChangeExtension(strChs, ".cbchb"), strSaved, strMissing }, new[] { "menuItemFileMRU1", "menuItemFileMRU2", "menuItemFileMRU3" }.Select(m => UI.Field<MenuItem>(form, m).Text));

			// a recent project already open comes to the front; a missing one leaves the list
			UI.Click(form, "menuItemFileMRU2");
			// Picking a project that is already open adds no window.
			Assert.Equal(2, form.MdiChildren.Length);
			using (ModalAnswers modal = new ModalAnswers())
			{
				UI.Click(form, "menuItemFileMRU3");
				Assert.Contains(modal.Texts, t => t.StartsWith("The requested project could not be found."));
			}
			// The missing entry's menu item stays but its text becomes empty.
			Assert.Equal(string.Empty, UI.Field<MenuItem>(form, "menuItemFileMRU3").Text);

			// Exit closes the windows (their save prompts answered No) and hands on the settings
			using (new ModalAnswers())
				UI.Click(form, "menuItemFileExit");
			// The settings handed to the close callback keep four entries, with the missing
			// project dropped and blanks filling the end.
			Assert.Equal(new[] { Path.ChangeExtension(strChs, ".cbchb"), strSaved, "", "" }, closed.MostRecentlyUsed);
		}

		[Fact]
		public void PreferencesAreKeptForTheNextStart()
		{
			// This test uses the real load and save callbacks. Removing the settings file first
			// means the values checked later come from this run's save.
			File.Delete(ApplicationSettings.SettingsFile);
			string strFolder = TestFiles.NewFolder();
			FormMain form;
			using (new ModalAnswers())
			{
				form = new FormMain(CBCHBApplication.LoadSettings, CBCHBApplication.SaveSettings);
				form.Show();
			}
			string strMemory = null;
			using (ModalAnswers modal = new ModalAnswers(
				ModalAnswers.For<FormPreferences>(f =>
				{
					UI.Field<TextBox>(f, "textBoxProjectFolder").Text = strFolder;
					UI.Field<CheckBox>(f, "ckSTD").Checked = true;
					UI.Field<CheckBox>(f, "ckLOG").Checked = false;
					UI.Field<CheckBox>(f, "ckAutoMemManagement").Checked = false;
					UI.Field<RadioButton>(f, "rdGraphExpAverages").Checked = true;
					// This button opens the memory dialog while preferences are still showing; the
					// second answer handles it before OK closes preferences.
					UI.Field<Button>(f, "btManMemMangement").PerformClick();
					UI.Press(f, DialogResult.OK);
				}),
				ModalAnswers.For<FormMemoryThrottle>(f =>
				{
					strMemory = UI.Field<Label>(f, "lblAvailMem").Text;
					// The track bar takes 64 MB in bytes, the same number later read back as
					// DataFileSize.
					UI.Field<TrackBar>(f, "trackBarDataFile").Value = 64 * 1024 * 1024;
					UI.Press(f, DialogResult.OK);
				})))
				UI.Click(form, "menuItemEditPreferences");
			Assert.Matches(@"^Memory: \d+MB Total, \d+MB Available$", strMemory);
			// Closing the window saves the settings. A fresh ApplicationSettings loaded from disk
			// must then show each choice, the log option turned off included.
			form.Close();

			ApplicationSettings saved = new ApplicationSettings();
			saved.Load();
			Assert.Equal(strFolder, saved.ProjectFolder);
			Assert.True(saved.STD && !saved.LOG);
			Assert.Equal(CBCHBWin.CBCHBCommon.MemoryManagementScheme.CUSTOMIZED, saved.MemoryScheme);
			Assert.Equal(64 * 1024 * 1024, saved.DataFileSize);
			Assert.Equal(CBCHBWin.CBCHBCommon.GraphData.EXPONENTIAL_AVERAGES, saved.GraphData);
			Assert.False(saved.GetFileOption("log"));

			using (new ModalAnswers(ModalAnswers.For<FormPreferences>(f =>
				{
					Assert.Equal(strFolder, UI.Field<TextBox>(f, "textBoxProjectFolder").Text);
					UI.Press(f, DialogResult.Cancel);
				})))
			{
				// A second window started with the same callbacks shows the saved folder in its
				// preferences dialog, which is then cancelled.
				form = new FormMain(CBCHBApplication.LoadSettings, CBCHBApplication.SaveSettings);
				form.Show();
				UI.Click(form, "menuItemEditPreferences");
				form.Close();
			}
		}

		[Fact]
		public void WindowMenuArrangesMinimizesRestoresAndClosesProjects()
		{
			ApplicationSettings settings = new ApplicationSettings { MostRecentlyUsed = new[] { SavedProject("first"), SavedProject("second"), "", "" } };
			FormMain form;
			using (new ModalAnswers())
			{
				form = Start(settings);
				// Each recent entry opens its project, giving the two child windows the Window
				// menu acts on.
				UI.Click(form, "menuItemFileMRU1");
				UI.Click(form, "menuItemFileMRU2");
			}
			Assert.Equal(2, form.MdiChildren.Length);
			UI.Click(form, "menuItemWindowCascade");
			// Only cascade's effect on position and the minimize and restore states are asserted;
			// the tile and arrange items are clicked without checks.
			Assert.NotEqual(form.MdiChildren[0].Location, form.MdiChildren[1].Location);
			UI.Click(form, "menuItemWindowTileHorizontally");
			UI.Click(form, "menuItemWindowTileVertically");
			UI.Click(form, "menuItemWindowArrangeIcons");
			UI.Click(form, "menuItemWindowMinimizeAll");
			Assert.All(form.MdiChildren, c => Assert.Equal(FormWindowState.Minimized, c.WindowState));
			UI.Click(form, "menuItemWindowRestoreAll");
			Assert.All(form.MdiChildren, c => Assert.Equal(FormWindowState.Normal, c.WindowState));
			UI.Click(form, "menuItemWindowCloseAll");
			Assert.Empty(form.MdiChildren);
			form.Close();
		}

		[Fact]
		public void HelpGoesToTheSystemAndAboutRefusesAUserID()
		{
			FormMain form;
			using (new ModalAnswers())
				form = Start(new ApplicationSettings());
			using (ModalAnswers modal = new ModalAnswers())
			{
				foreach (string strItem in new[] { "menuItemHelpOnlineHelp", "menuItemHelpProductManual", "menuItemHelpPrinoRix", "menuItemHelpRequestSupport", "menuItemHelpCheckNewVersion" })
					UI.Click(form, strItem);
				// F1 is delivered by calling the private KeyUp handler through reflection with a
				// KeyEventArgs.
				form.GetType().GetMethod("FormMain_KeyUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { form, new KeyEventArgs(Keys.F1) });
				// the system has nothing here to open them with, and says which it was handed
				string strHelp = Path.Combine(CBCHBApplication.ProgramFolder, "Help", "Introduction.htm");
				// Each message quotes its target between its first and last apostrophe. The six
				// targets come in click order, and F1 opens the same help page as online help.
				Assert.Equal(new[] { strHelp, Path.Combine(CBCHBApplication.ProgramFolder, "CBCHB Manual.pdf"), CBCHBApplication.WebSite,
					"mailto:" + CBCHBApplication.SupportAddress + "?subject=CBC/HB%20support", CBCHBApplication.WebSite + "updates", strHelp },
					modal.Texts.Select(t => t.Substring(t.IndexOf('\'') + 1, t.LastIndexOf('\'') - t.IndexOf('\'') - 1)));
			}

			string strVersion = null;
			using (ModalAnswers modal = new ModalAnswers(ModalAnswers.For<FormAbout>(f =>
				{
					// The About form is searched through all its controls: the label starting with
					// Version, the first and last text boxes, and the Register button.
					strVersion = UI.AllControls(f).First(c => c.Text.StartsWith("Version")).Text;
					UI.AllControls(f).OfType<TextBox>().First().Text = "Jane Doe";
					UI.AllControls(f).OfType<TextBox>().Last().Text = "CHB12345";
					UI.AllControls(f).OfType<Button>().First(b => b.Text == "Register").PerformClick();
					f.Close();
				})))
			{
				UI.Click(form, "menuItemHelpAbout");
				Assert.Contains("The user ID is not valid.", modal.Texts);
			}
			Assert.Equal("Version 5.0.0", strVersion);
			form.Close();
		}
	}
}
