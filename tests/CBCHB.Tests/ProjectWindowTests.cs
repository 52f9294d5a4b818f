/*
 * Drives a real project window opened by the main window from a saved study.cho project, and
 * checks what each tab and menu writes into the project object and onto disk. The constructor
 * opens the window, and Dispose closes the main window after each test. Each test then reads back
 * through three paths: the window's private controls, the ICBCHBProject field behind them, or
 * files reopened from strFolder. Prompts that the window raises are answered by ModalAnswers
 * scopes placed around the single action that raises them. TitleShowsChanged and Checklist go
 * through the window's tick handlers before reading, so each read reflects the latest edits.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BRASATEC.Data;
using BRASATEC.Data.CBC;
using BRASATEC.Data.ConjointAttributes;
using BRASATEC.Data.HierarchicalBayes;
using BRASATEC.Forms.Controls;
using CBCHBWin;
using CBCHBWin.CBCHBProject;
using Xunit;
using Project = CBCHBWin.CBCHBProject.CBCHBProject;

namespace CBCHB.Tests
{
	/// <summary>
	/// The project window's tabs and menus, on a project made from study.cho, with the main window
	/// the program opens it in.
	/// </summary>
	public class ProjectWindowTests : IDisposable
	{
		/// <summary>
		/// Shared fixtures set by the constructor; xUnit builds a new instance of this class for
		/// every test, so no test sees another's edits.
		/// </summary>
		FormMain main;
		FormProject form;
		ICBCHBProject project;
		string strFolder;

		public ProjectWindowTests()
		{
			// The project file's folder also holds study.cho and the other inputs the tests read,
			// so later paths are built from strFolder.
			string strProject = MainWindowTests.SavedProject();
			strFolder = Path.GetDirectoryName(strProject);
			// Any prompt raised while the main window starts and opens the project falls inside
			// this scope.
			using (new ModalAnswers())
				main = MainWindowTests.Start(new ApplicationSettings(), strProject);
			// Single() fails the setup unless the main window shows exactly one MDI child, the
			// project window.
			form = (FormProject)main.MdiChildren.Single();
			project = UI.Field<ICBCHBProject>(form, "IProject");
		}

		public void Dispose()
		{
			// Closing may prompt, for example to save a project a test left changed, so the close
			// runs inside a ModalAnswers scope.
			using (new ModalAnswers())
				main.Close();
		}

		bool TitleShowsChanged()
		{
			// The title's " *" suffix is checked only after timerUpdate_Tick, so a test sees the
			// title the window shows after its edits.
			UI.Handle(form, "timerUpdate_Tick");
			return form.Text.EndsWith(" *");
		}

		string[] Checklist()
		{
			// The checklist is read after timerQueryError_Tick, so it lists the errors and
			// warnings for the project as it now stands.
			UI.Handle(form, "timerQueryError_Tick");
			return UI.Field<ListView>(form, "listViewCheckList").Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
		}

		/// <summary>
		/// Analysis > Estimate in the menu bar the main window shows for the project window.
		/// </summary>
		MenuItem EstimateInMenuBar()
		{
			// MergedMenu is the child's menu as merged into the MDI parent's menu bar; "&" is the
			// mnemonic prefix in the item texts.
			MenuItem analysis = form.MergedMenu.MenuItems.Cast<MenuItem>().Single(m => m.Text == "&Analysis");
			return analysis.MenuItems.Cast<MenuItem>().Single(m => m.Text == "&Estimate");
		}

		[Fact]
		public void ButtonsLieInsideTheirPages()
		{
			// Each named button sits in a container whose parent is its tab page.
			foreach (string strButton in new[] { "btEstimate", "btBrowseDataFile" })
			{
				Control button = Ctrl<Button>(form, strButton), page = button.Parent.Parent;
				Rectangle bounds = button.Bounds;
				// Bounds are relative to the button's container, so they are offset by the
				// container's location to get page coordinates before testing containment.
				bounds.Offset(button.Parent.Location);
				Assert.True(page.ClientRectangle.Contains(bounds), strButton + " at " + bounds + " in " + page.ClientRectangle);
			}
		}

		/// <summary>
		/// Shorthand that reads the named control field of a form or control as type T.
		/// </summary>
		static T Ctrl<T>(object owner, string strName) where T : Control
		{
			return UI.Field<T>(owner, strName);
		}

		[Fact]
		public void HomeKeepsNotesAndTheChecklistAndShowsChanges()
		{
			// The freshly opened project starts unchanged, with a clean checklist and Estimate
			// enabled in both places.
			Assert.False(TitleShowsChanged());
			Assert.False(project.GetDirtyStatus());
			Assert.Equal(new[] { "No errors or warnings were found." }, Checklist());
			Assert.True(Ctrl<Button>(form, "btEstimate").Enabled);
			Assert.True(EstimateInMenuBar().Enabled);

			Ctrl<RichTextBox>(form, "richTextBoxNotes").Text = "Wave 2, holdouts last";
			Assert.True(TitleShowsChanged());
			// Editing the notes alone marks the project as changed, and the checklist warns that
			// it is unsaved.
			Assert.Contains("Warning: The project has not been saved.", Checklist());

			// an error turns Estimate off until it is mended
			Ctrl<TextBox>(form, "textBoxDataFile").Text = Path.Combine(strFolder, "missing.cho");
			Assert.Contains(Checklist(), t => t.StartsWith("Error: The data file"));
			Assert.False(Ctrl<Button>(form, "btEstimate").Enabled);
			Assert.False(EstimateInMenuBar().Enabled);
			Ctrl<TextBox>(form, "textBoxDataFile").Text = Path.Combine(strFolder, "study.cho");
			// This read only refreshes the checklist; the enabled state of Estimate is checked
			// against that refresh.
			Checklist();
			Assert.True(Ctrl<Button>(form, "btEstimate").Enabled);
			Assert.True(EstimateInMenuBar().Enabled);

			UI.Click(form, "menuItemFileSave");
			Assert.False(TitleShowsChanged());
			// The saved notes are confirmed by reopening the project file through OpenProject, not
			// from the window.
			Assert.Contains("Wave 2, holdouts last", Project.OpenProject(project.GetProjectFileName(), null, new TestSettings()).GetNotes());
		}

		[Fact]
		public void DataTabSummarizesAndEditsTheDataFile()
		{
			// The test edits and saves a copy, so study.cho keeps its content for the checks that
			// compare against it.
			string strCopy = Path.Combine(strFolder, "copy.cho");
			File.Copy(Path.Combine(strFolder, "study.cho"), strCopy);
			Ctrl<TextBox>(form, "textBoxDataFile").Text = strCopy;
			Assert.Equal(strCopy, project.DataInfo.GetDataFile());
			Assert.True(Ctrl<Button>(form, "btDataStatistics").Enabled);

			UI.Handle(form, "btDataStatistics_Click");
			FormTextReport report = main.MdiChildren.OfType<FormTextReport>().Single();
			Assert.Equal(string.Format("Summary of '{0}'", strCopy), report.Text);
			// The statistics report counts three respondents in the copied data file.
			Assert.Contains("Number of respondents: 3", UI.Field<RichTextBox>(report, "richTextBoxDataFile").Text);

			UI.Click(form, "menuItemEditViewDataFile");
			FormFileEditor editor = main.MdiChildren.OfType<FormFileEditor>().Single();
			RichTextBox text = UI.Field<RichTextBox>(editor, "richTextBoxDataFile");
			Assert.StartsWith("1001 2 3 4 1", text.Text);
			// Undo's state is read from the editor's merged Edit menu after the editor's own
			// update tick.
			Func<bool> undoInMenuBar = () =>
			{
				UI.Handle(editor, "timerUpdate_Tick");
				MenuItem edit = editor.MergedMenu.MenuItems.Cast<MenuItem>().Single(m => m.Text == "&Edit");
				return edit.MenuItems.Cast<MenuItem>().Single(m => m.Text == "&Undo").Enabled;
			};
			// Undo is off before any edit; copying "1001" (characters 0 to 3) and pasting at the
			// end turns it on.
			Assert.False(undoInMenuBar());
			text.Select(0, 4);
			UI.Click(editor, "menuItemEditCopy");
			text.Select(text.TextLength, 0);
			UI.Click(editor, "menuItemEditPaste");
			Assert.EndsWith("1001", text.Text);
			Assert.True(undoInMenuBar());
			// The first respondent id changes from 1001 to 1011 while the pasted "1001" stays at
			// the end.
			text.Text = text.Text.Replace("1001 2 3 4 1", "1011 2 3 4 1");
			using (ModalAnswers modal = new ModalAnswers(ModalAnswers.Message(DialogResult.Yes)))
			{
				editor.Close();
				// Answering Yes to the save-changes prompt on close writes the editor's text back
				// to the copied file.
				Assert.Contains("has changed.  Would you like to save your changes?", modal.Texts.Single());
			}
			Assert.StartsWith("1011 2 3 4 1", File.ReadAllText(strCopy));
			Assert.EndsWith("1001", File.ReadAllText(strCopy));
		}

		[Fact]
		public void AttributesTabEditsAttributesLevelsAndInteractions()
		{
			Ctrl<TabControl>(form, "tabcontrolProject").SelectedTab = Ctrl<TabPage>(form, "tabPageAttributes");
			ListView attributes = Ctrl<ListView>(form, "listViewAttributes");
			// Selecting the second attribute fills the level list with its three levels.
			attributes.Items[1].Selected = true;
			Assert.Equal(3, Ctrl<ListView>(form, "listViewLevelInfo").Items.Count);
			// The label-edit handler is invoked directly with a LabelEditEventArgs for item 1, as
			// if the user had finished renaming it.
			form.GetType().GetMethod("listViewAttributes_AfterLabelEdit", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
				.Invoke(form, new object[] { form, new LabelEditEventArgs(1, "Price") });
			Assert.Equal("Price", project.AttributeInfo.GetAttributeLabel(1));

			UI.Click(form, "menuItemCodingLinear");
			Assert.Equal(AttributeCodingMethod.Linear, project.AttributeInfo.GetAttributeCodingMethod(1));
			Assert.Equal("Linear", attributes.Items[1].SubItems[1].Text);
			UI.Click(form, "menuItemAllUserSpecified");
			// The all-attributes menu item sets every one of the three attributes; part-worth is
			// then restored for the level edits that follow.
			Assert.All(Enumerable.Range(0, 3), a => Assert.Equal(AttributeCodingMethod.UserSpecified, project.AttributeInfo.GetAttributeCodingMethod(a)));
			UI.Click(form, "menuItemAllPartWorth");

			ListView levels = Ctrl<ListView>(form, "listViewLevelInfo");
			form.GetType().GetMethod("listViewLevelInfo_AfterLabelEdit", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
				.Invoke(form, new object[] { form, new LabelEditEventArgs(2, "$30") });
			levels.Items[2].Selected = true;
			// The level value is typed with the current culture's formatting, so 29.5 parses as
			// the same number whatever the decimal separator is.
			using (new ModalAnswers(ModalAnswers.For<FormEditLevelValue>(f => { Ctrl<TextBox>(f, "textBoxValue").Text = 29.5.ToString(CultureInfo.CurrentCulture); UI.Press(f, DialogResult.OK); })))
				UI.Click(form, "menuItemEditLevelValue");
			Assert.Equal("$30", project.AttributeInfo.GetAttributeLevelLabel(1, 2));
			Assert.Equal(29.5, project.AttributeInfo.GetAttributeLevelValue(1, 2));

			// interactions: add, edit, remove
			using (new ModalAnswers(ModalAnswers.For<FormAddEditInteraction>(f => { Ctrl<ComboBox>(f, "cbAttribute1").SelectedIndex = 0; Ctrl<ComboBox>(f, "cbAttribute2").SelectedIndex = 1; UI.Press(f, DialogResult.OK); })))
				UI.Click(form, "menuItemAddInteraction");
			ListView interactions = Ctrl<ListView>(form, "listViewInteractions");
			// The interaction dialog picks attributes 0 and 1, listed by their labels.
			Assert.Equal("'Brand' interacts with 'Price'", interactions.Items.Cast<ListViewItem>().Single().Text);
			interactions.Items[0].Selected = true;
			// Editing changes only the second attribute, to index 2, so the stored pair becomes 0
			// and 2.
			using (new ModalAnswers(ModalAnswers.For<FormAddEditInteraction>(f => { Ctrl<ComboBox>(f, "cbAttribute2").SelectedIndex = 2; UI.Press(f, DialogResult.OK); })))
				UI.Click(form, "menuItemEditInteraction");
			int a1 = 0, a2 = 0;
			project.AttributeInfo.GetInteraction(0, ref a1, ref a2);
			Assert.Equal(new[] { 0, 2 }, new[] { a1, a2 });
			// removing an attribute of the interaction leaves a warning, and the count goes on
			attributes.Items[2].Selected = true;
			using (new ModalAnswers(ModalAnswers.Message(DialogResult.Yes)))
				UI.Click(form, "menuItemRemoveAttribute");
			Assert.Contains("Warning: Ignoring interaction #1 because one of the  attributes does not exist.", Checklist());
			// as the window lists it when the saved project opens
			form.GetType().GetMethod("PopulateInteractions", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(form, null);
			Assert.Equal("'Brand' interacts with 'UNKNOWNATT_2'", interactions.Items.Cast<ListViewItem>().Single().Text);
			interactions.Items[0].Selected = true;
			using (new ModalAnswers(ModalAnswers.Message(DialogResult.Yes)))
				UI.Click(form, "menuItemRemoveInteraction");
			Assert.Equal(0, project.AttributeInfo.InteractionCount);

			// the table rebuilt from the data file replaces the edits and still reports changes
			UI.Click(form, "menuItemFileSave");
			using (new ModalAnswers(ModalAnswers.Message(DialogResult.Yes)))
				UI.Click(form, "menuItemBuildAttributeTable");
			// Rebuilding from the data file drops the "Price" label and the removed attribute, so
			// item 1 is again "Attribute 2".
			Assert.Equal("Attribute 2", attributes.Items[1].Text);
			Assert.True(TitleShowsChanged());
			UI.Click(form, "menuItemFileSave");
			attributes.Items[0].Selected = true;
			// After another save, changing a coding method from the context menu marks the project
			// as changed both in the project and in the title.
			UI.Click(form, "menuItemCodingExcluded");
			Assert.True(project.GetDirtyStatus() && TitleShowsChanged());
		}

		[Fact]
		public void TaskFilterIncludesRenamesRetypesAndRebuildsTasks()
		{
			Ctrl<TabControl>(form, "tabcontrolProject").SelectedTab = Ctrl<TabPage>(form, "tabPageTaskList");
			ListView tasks = Ctrl<ListView>(form, "listViewTaskList");
			// Unchecking list item 1 excludes task 1 from the project.
			tasks.Items[1].Checked = false;
			Assert.False(project.TaskListInfo.GetIncludeTask(1));
			form.GetType().GetMethod("listViewTaskList_AfterLabelEdit", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
				.Invoke(form, new object[] { form, new LabelEditEventArgs(3, "Holdout A") });
			Assert.Equal("Holdout A", project.TaskListInfo.GetTaskLabel(3));

			tasks.Items[3].Selected = true;
			// Making task 3 fixed turns it into a holdout and also excludes it; the prompt is
			// answered Yes.
			using (new ModalAnswers(ModalAnswers.Message(DialogResult.Yes)))
				UI.Click(form, "menuItemTaskTypeFixed");
			Assert.Equal(ChoiceTaskType.Holdout, project.TaskListInfo.GetTaskType(3));
			Assert.False(project.TaskListInfo.GetIncludeTask(3));
			UI.Click(form, "menuItemTaskTypeRandom");
			Assert.Equal(ChoiceTaskType.Random, project.TaskListInfo.GetTaskType(3));

			// Rebuilding the task list replaces the custom label, the types and the exclusions
			// with four default tasks, all included.
			using (new ModalAnswers(ModalAnswers.Message(DialogResult.Yes)))
				UI.Click(form, "menuItemBuildTaskList");
			Assert.Equal(new[] { "Task1", "Task2", "Task3", "Task4" }, tasks.Items.Cast<ListViewItem>().Select(i => i.Text));
			Assert.All(tasks.Items.Cast<ListViewItem>(), i => Assert.True(i.Checked));
			Assert.True(project.TaskListInfo.GetIncludeTask(1));
		}

		[Fact]
		public void EstimationSettingsTabSetsValuesConstraintsAndFilters()
		{
			Ctrl<TabControl>(form, "tabcontrolProject").SelectedTab = Ctrl<TabPage>(form, "tabPageEstimationSettings");
			CtrlEstimationSettings settings = Ctrl<CtrlEstimationSettings>(form, "ctrlEstimationSettings");
			// Each text edit is written to the project as it is made; the getters return the
			// current value in i along with default and range values.
			Ctrl<TextBox>(settings, "textBoxBurnInIters").Text = "20000";
			Ctrl<TextBox>(settings, "textBoxSavedDraws").Text = "5000";
			Ctrl<CheckBox>(settings, "checkBoxSaveRandomDraws").Checked = true;
			Ctrl<TextBox>(settings, "textBoxSkipDraws").Text = "10";
			Ctrl<TextBox>(settings, "textBoxSkipLog").Text = "50";
			Ctrl<CheckBox>(settings, "checkBoxEstimateNone").Checked = false;
			int i = 0, d = 0, min = 0, max = 0;
			project.GetSkipDraws(ref i, ref d, ref min, ref max);
			Assert.Equal(10, i);
			project.GetBurnInIterations(ref i, ref d, ref min, ref max);
			Assert.Equal(20000, i);
			Assert.True(TitleShowsChanged());
			// the task weight applies to constant-sum data only
			Assert.False(Ctrl<TextBox>(settings, "textBoxTaskWeight").Enabled);

			// Restoring defaults after a Yes gives burn-in 10000 and turns estimate-none back on,
			// undoing the edits above.
			using (new ModalAnswers(ModalAnswers.Message(DialogResult.Yes)))
				UI.Handle(settings, "btRestoreDefaults_Click");
			project.GetBurnInIterations(ref i, ref d, ref min, ref max);
			Assert.Equal(10000, i);
			bool bValue = false, bDefault = false;
			project.GetEstimateNone(ref bValue, ref bDefault);
			Assert.True(bValue);

			// constraints: a level constraint and a linear-zero one added, then the first removed
			project.AttributeInfo.SetAttributeCodingMethod(1, AttributeCodingMethod.Linear);
			project.AttributeInfo.SetAttributeCodingMethod(2, AttributeCodingMethod.Linear);
			Ctrl<CheckBox>(settings, "checkBoxUseConstraints").Checked = true;
			string[] listed = null;
			using (new ModalAnswers(
				ModalAnswers.For<FormConstraints>(f =>
				{
					// Three clicks on Add open three FormAddConstraint dialogs in turn, answered
					// by the three handlers that follow.
					Ctrl<Button>(f, "btAdd").PerformClick();
					Ctrl<Button>(f, "btAdd").PerformClick();
					Ctrl<Button>(f, "btAdd").PerformClick();
					listed = Ctrl<ListBox>(f, "listBoxConstraints").Items.Cast<object>().Select(o => o.ToString()).ToArray();
					// The first constraint, the level constraint on Brand, is removed, leaving two
					// with the linear greater-than-zero one first.
					Ctrl<ListBox>(f, "listBoxConstraints").SelectedIndex = 0;
					Ctrl<Button>(f, "btRemove").PerformClick();
					UI.Press(f, DialogResult.OK);
				}),
				ModalAnswers.For<FormAddConstraint>(f =>
				{
					// First dialog: Brand, option 2, second level 1, which lists as Level 1
					// preferred over Level 3.
					Ctrl<ListBox>(f, "listBoxSelectAttribute").SelectedIndex = 0;
					Ctrl<ListBox>(f, "listBoxSelectOption").SelectedIndex = 2;
					Ctrl<ListBox>(f, "listBoxSelectLevel2").SelectedIndex = 1;
					UI.Press(f, DialogResult.OK);
				}),
				ModalAnswers.For<FormAddConstraint>(f =>
				{
					Ctrl<ListBox>(f, "listBoxSelectAttribute").SelectedIndex = 1;
					Ctrl<ListBox>(f, "listBoxSelectOption").SelectedIndex = 0;
					UI.Press(f, DialogResult.OK);
				}),
				ModalAnswers.For<FormAddConstraint>(f =>
				{
					Ctrl<ListBox>(f, "listBoxSelectAttribute").SelectedIndex = 1;
					Ctrl<ListBox>(f, "listBoxSelectOption").SelectedIndex = 2;
					UI.Press(f, DialogResult.OK);
				}),
				ModalAnswers.Message(DialogResult.Yes)))
				UI.Handle(settings, "btConstraints_Click");
			Assert.Equal(new[] { "'Brand', 'Level 1' should be preferred over 'Level 3'", "'Attribute 2' should be greater than zero",
				"'Attribute 2' should be preferred over 'Attribute 3'" }, listed);
			Assert.Equal(2, project.ConstraintInfo.GetConstraintCount());
			Assert.Equal(ConstraintType.Linear, project.ConstraintInfo.GetConstraintType(0));

			// respondent filters: add, replace, remove
			Ctrl<CheckBox>(settings, "checkBoxRespFilters").Checked = true;
			using (new ModalAnswers(ModalAnswers.For<FormEditRespFilter>(f =>
				{
					ComboBox variable = UI.AllControls(f).OfType<ComboBox>().First();
					TextBox value = UI.AllControls(f).OfType<TextBox>().Single();
					Button add = UI.AllControls(f).OfType<Button>().First(b => b.Text == "Add");
					// Variable 2 with value 45 is added twice; the first entry is then switched to
					// GreaterThan by Replace, and the second is removed.
					variable.Text = "2";
					value.Text = "45";
					add.PerformClick();
					add.PerformClick();
					UI.AllControls(f).OfType<ListBox>().Single().SelectedIndex = 0;
					UI.AllControls(f).OfType<ComboBox>().Last().SelectedIndex = (int)RespondentFilterComparator.GreaterThan;
					UI.AllControls(f).OfType<Button>().First(b => b.Text == "Replace").PerformClick();
					UI.AllControls(f).OfType<ListBox>().Single().SelectedIndex = 1;
					UI.AllControls(f).OfType<Button>().First(b => b.Text == "Remove").PerformClick();
					UI.Press(f, DialogResult.OK);
				}), ModalAnswers.Message(DialogResult.Yes)))
				UI.Handle(settings, "btRespFilters_Click");
			int iVariable = 0;
			RespondentFilterComparator comparator = RespondentFilterComparator.Equal;
			double dValue = 0;
			Assert.Equal(1, project.RespondentFilterInfo.FilterCount);
			project.RespondentFilterInfo.GetRespondentFilter(0, ref iVariable, ref comparator, ref dValue);
			Assert.Equal(Tuple.Create(2, RespondentFilterComparator.GreaterThan, 45.0), Tuple.Create(iVariable, comparator, dValue));
			// The summary label counts the two constraints and the one filter left after these
			// dialogs.
			Assert.Equal("Estimation will use 2 constraint(s) and 1 respondent filter(s).", Ctrl<Label>(settings, "lblDataSummary").Text);
		}

		[Fact]
		public void AdvancedTabSetsPriorsAndTheAlphaMatrix()
		{
			Ctrl<TabControl>(form, "tabcontrolProject").SelectedTab = Ctrl<TabPage>(form, "tabPageAdvEstimationSettings");
			CBCHBWin.Controls.AdvancedSettingsView view = Ctrl<CBCHBWin.Controls.AdvancedSettingsView>(form, "ctrlAdvEstimationSettings");
			// NumberSetting values are written to the project directly, and they also mark the
			// project as changed.
			Ctrl<NumberSetting>(view, "numPriorDegreesOfFreedom").Value = 10;
			Ctrl<NumberSetting>(view, "numPriorVariance").Value = 1.5;
			int i = 0, d = 0, min = 0, max = 0;
			project.GetPriorDegreesOfFreedom(ref i, ref d, ref min, ref max);
			Assert.Equal(10, i);
			Assert.True(TitleShowsChanged());

			// A custom prior covariance matrix disables the single prior variance setting.
			Ctrl<CheckBoxPanel>(view, "ckpCustomPriorCov").Checked = true;
			Assert.False(Ctrl<NumberSetting>(view, "numPriorVariance").Enabled);
			PriorCovarianceMatrixView matrix = Ctrl<PriorCovarianceMatrixView>(view, "viewPriorCovMatrix");
			Ctrl<NumericUpDown>(matrix, "numVariables").Value = 2;
			Assert.Equal(2, project.PriorCovarianceMatrixInfo.GetNumVariables());
			DataGridView grid = Ctrl<DataGridView>(matrix, "grid");
			Assert.Equal(2, grid.RowCount);
			// Entering 0.5 at column 1, row 0 and ending the edit stores it symmetrically, giving
			// {{0, 0.5}, {0.5, 0}} with zero diagonals.
			grid[1, 0].Value = "0.5";
			matrix.GetType().GetMethod("grid_CellEndEdit", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
				.Invoke(matrix, new object[] { grid, new DataGridViewCellEventArgs(1, 0) });
			Assert.Equal(new double[,] { { 0, 0.5 }, { 0.5, 0 } }, project.PriorCovarianceMatrixInfo.GetPriorCovarianceMatrix());

			// the alpha matrix: a custom prior, then covariates from the demographic file
			AlphaMatrixView alpha = Ctrl<AlphaMatrixView>(view, "viewAlphaMatrix");
			Ctrl<CheckBoxPanel>(alpha, "ckpCustomPrior").Checked = true;
			Assert.Equal(AlphaMatrixTypes.CustomPrior, project.AlphaMatrixInfo.GetAlphaMatrixType());
			// Three variances set the length of the custom alpha means, so editing column 2 gives
			// means {0, 0, 0.25}.
			Ctrl<NumericUpDown>(Ctrl<PriorCovarianceMatrixView>(alpha, "viewVariances"), "numVariables").Value = 3;
			DataGridView means = Ctrl<DataGridView>(alpha, "gridMeans");
			means[2, 0].Value = "0.25";
			alpha.GetType().GetMethod("gridMeans_CellEndEdit", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
				.Invoke(alpha, new object[] { means, new DataGridViewCellEventArgs(2, 0) });
			Assert.Equal(new[] { 0, 0, 0.25 }, project.AlphaMatrixInfo.GetCustomPriorAlphaMeans());
			Assert.Equal(3, project.AlphaMatrixInfo.GetCustomPriorAlphaVariances().GetLength(0));

			project.DemographicData.SetDemographicFile(Path.Combine(strFolder, "study_demo.csv"));
			// Refreshing reads the demographic CSV set just above and lists its Region and Income
			// columns as covariates.
			Ctrl<Button>(alpha, "btRefreshCovariates").PerformClick();
			DataGridView covariates = Ctrl<DataGridView>(alpha, "gridCovariates");
			Assert.Equal(new[] { "Region", "Income" }, covariates.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["Label"].Value));
			covariates.Rows[0].Cells["Include"].Value = true;
			// Choosing covariates replaces the custom prior, so the two alpha options are
			// exclusive.
			Ctrl<CheckBoxPanel>(alpha, "ckpCovariates").Checked = true;
			Assert.Equal(AlphaMatrixTypes.Covariates, project.AlphaMatrixInfo.GetAlphaMatrixType());
			Assert.False(Ctrl<CheckBoxPanel>(alpha, "ckpCustomPrior").Checked);
			Assert.Equal(3, project.AlphaMatrixInfo.NumCodedCovariates);
		}

		[Fact]
		public void FileMenuSavesSavesAsAndAsksBeforeClosing()
		{
			Ctrl<RichTextBox>(form, "richTextBoxNotes").Text = "first";
			UI.Click(form, "menuItemFileSave");
			Assert.False(TitleShowsChanged());

			string strAs = Path.Combine(strFolder, "other.cbchb");
			// The Save As file dialog is answered with other.cbchb, which then becomes the
			// window's project file.
			using (new ModalAnswers(ModalAnswers.For<Form>(f => UI.ChooseFile(f, strAs, "Save"))))
				UI.Click(form, "menuItemFileSaveAs");
			Assert.Equal(strAs, form.ProjectFileName);
			Assert.True(File.Exists(strAs));

			// a save that fails on closing keeps the window open
			File.Delete(strAs);
			// A directory at the project's path makes the save on close fail, and the window stays
			// open.
			Directory.CreateDirectory(strAs);
			Ctrl<RichTextBox>(form, "richTextBoxNotes").Text = "unsaved";
			using (new ModalAnswers(ModalAnswers.Message(DialogResult.Yes)))
				UI.Click(form, "menuItemFileClose");
			Assert.Contains(form, main.MdiChildren);
			Directory.Delete(strAs);

			Ctrl<RichTextBox>(form, "richTextBoxNotes").Text = "second";
			// Cancel on the save-changes prompt also keeps the window; Yes then saves "second" to
			// other.cbchb and closes it.
			using (ModalAnswers modal = new ModalAnswers(ModalAnswers.Message(DialogResult.Cancel)))
			{
				UI.Click(form, "menuItemFileClose");
				Assert.Contains("has changed.  Would you like to save your changes?", modal.Texts.Single());
			}
			Assert.Contains(form, main.MdiChildren);
			using (new ModalAnswers(ModalAnswers.Message(DialogResult.Yes)))
				UI.Click(form, "menuItemFileClose");
			Assert.Empty(main.MdiChildren);
			Assert.Contains("second", Project.OpenProject(strAs, null, new TestSettings()).GetNotes());
		}

		[Fact]
		public void EstimateAsksToSaveThenStopsAtTheModuleLock()
		{
			Ctrl<RichTextBox>(form, "richTextBoxNotes").Text = "changed";
			// The first answer, Yes, accepts the save required before estimating; the OK
			// acknowledges the validation failure that stops the run.
			using (ModalAnswers modal = new ModalAnswers(ModalAnswers.Message(DialogResult.Yes), ModalAnswers.Message(DialogResult.OK)))
			{
				UI.Click(form, "menuItemAnalysisEstimate");
				Assert.Contains("You must save your changes before continuing.", modal.Texts[0]);
				Assert.Equal("The client could not be validated.", modal.Texts.Last());
			}
			// The project was saved before the stop, and the tabs remain enabled after it.
			Assert.False(project.GetDirtyStatus());
			Assert.True(Ctrl<TabControl>(form, "tabcontrolProject").Enabled);
		}

		[Fact]
		public void ToolsCreateTheValFileAndTieDraws()
		{
			project.AttributeInfo.SetAttributeCodingMethod(1, AttributeCodingMethod.Linear);
			using (ModalAnswers modal = new ModalAnswers())
			{
				// With attribute 1 made linear, the .val file lists each attribute label followed
				// by its level values: 1 2 3, 1 2 3, and 1 2.
				UI.Click(form, "menuItemToolsCreateValFile");
				Assert.Contains("was written successfully", modal.Texts.Single());
			}
			Assert.Equal(new[] { "Brand", "1 2 3", "Attribute 2", "1 2 3", "Attribute 3", "1 2" }, File.ReadAllLines(Path.ChangeExtension(project.GetProjectFileName(), ".val")));

			// part worths of 8 columns (3 + 3 + 2 levels); respondent 1001 has two draws
			string strHbu = Path.Combine(strFolder, "study.hbu"), strDra = Path.Combine(strFolder, "study.dra");
			string strHeader = "Respondent\tB1\tB2\tB3\tP1\tP2\tP3\tS1\tS2";
			File.WriteAllText(strHbu, strHeader + "\n1001\t0\t0\t0\t0\t0\t0\t0\t0\n");
			// Both draws have columns B1..B3, P1..P3 and S1..S2, and the constraint added next
			// asks for Brand level 0 to be preferred over level 1.
			File.WriteAllText(strDra, strHeader + "\n1001\t-1\t2\t-1\t0\t0\t0\t0.5\t-0.5\n1001\t1\t0\t-1\t0\t0\t0\t0.5\t-0.5\n");
			project.ConstraintInfo.AddLevelConstraint(0, 0, 1);
			using (new ModalAnswers(ModalAnswers.For<FormTieDraws>(f =>
				{
					Ctrl<TextBox>(f, "textBoxHbu").Text = strHbu;
					Ctrl<TextBox>(f, "textBoxDra").Text = strDra;
					Ctrl<CheckBox>(f, "ckUseConstraints").Checked = true;
					Ctrl<Button>(f, "btTieDraws").PerformClick();
				})))
				UI.Click(form, "menuItemToolsTieDraws");
			// draw 1 ties levels 1 and 2 of Brand at 0.5 each; draw 2 keeps them
			string[] tied = File.ReadAllLines(Path.Combine(strFolder, "study_tiedraws.hbu"));
			Assert.Equal(strHeader, tied[0]);
			// Tied draws are averaged per respondent: B1 = (0.5 + 1) / 2 = 0.75, B2 = (0.5 + 0) /
			// 2 = 0.25, B3 = -1; the other columns are equal in both draws and keep their values.
			Assert.Equal("1001\t0.75\t0.25\t-1\t0\t0\t0\t0.5\t-0.5", tied[1]);
			// The tie-draws run also opens a report, which counts the one constraint used.
			FormTextReport report = main.MdiChildren.OfType<FormTextReport>().Single();
			Assert.Contains("Constraints used: 1", UI.Field<RichTextBox>(report, "richTextBoxDataFile").Text);
		}
	}
}
