/*
 * Tests of the project model without any window. Projects are created from .cho, CSV and older
 * project files, edited through their info objects, saved, reopened, checked with QueryErrors, and
 * asked to write a value file and to estimate. TestSettings, TestRequest and TestStatus implement
 * the interfaces a project uses for culture, messages to the user and status. CreateFromCho and
 * Get shorten common calls, and each test works on files copied through TestFiles.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BRASATEC.Application;
using BRASATEC.Application.Licensing;
using BRASATEC.Data;
using BRASATEC.Data.CBC;
using BRASATEC.Data.ConjointAttributes;
using BRASATEC.Data.HierarchicalBayes;
using CBCHBWin.CBCHBProject;
using Xunit;
using Project = CBCHBWin.CBCHBProject.CBCHBProject;

namespace CBCHB.Tests
{
	/// <summary>
	/// Settings in the invariant culture, and a request that records what the model asks and
	/// answers with a fixed result.
	/// </summary>
	class TestSettings : IApplicationSettings
	{
		/// <summary>
		/// The invariant culture means any culture-sensitive number handling in the project comes
		/// out the same on every machine.
		/// </summary>
		public CultureInfo CurrentCulture { get { return CultureInfo.InvariantCulture; } }
	}

	class TestRequest : IInterfaceRequest
	{
		/// <summary>
		/// Each entry is the caption, a colon and the text, the form the assertions match against.
		/// </summary>
		public List<string> Texts = new List<string>();
		/// <summary>
		/// Returned for every request; the value-file test sets Yes.
		/// </summary>
		public DialogResult Answer = DialogResult.OK;

		public DialogResult Request(InterfaceRequestStyle style, string strText, string strCaption, InterfaceRequestOptions options)
		{
			Texts.Add(strCaption + ": " + strText);
			return Answer;
		}
	}

	public class ProjectTests
	{
		static ICBCHBProject CreateFromCho(string strCho, params string[] astrImportFiles)
		{
			// Passes the import paths with the flag false and null for the two optional arguments.
			// The import test passes true instead and finds the imported files moved.
			return Project.CreateFromLegacyCho(strCho, astrImportFiles, false, null, null, new TestSettings());
		}

		[Fact]
		public void CreatesAProjectFromAChoFile()
		{
			string strCho = TestFiles.Copy("study.cho");
			ICBCHBProject project = CreateFromCho(strCho);

			// The project file is the .cho path with its extension changed, and a new project is
			// dirty until saved.
			Assert.Equal(Path.ChangeExtension(strCho, ".cbchb"), project.GetProjectFileName());
			Assert.True(project.GetDirtyStatus());
			Assert.Equal(3, project.AttributeInfo.AttributeCount);
			Assert.Equal("Attribute 2", project.AttributeInfo.GetAttributeLabel(1));
			Assert.Equal(new[] { "Level 1", "Level 2" }, project.AttributeInfo.GetAttributeLevelLabels(2));
			Assert.Equal(4, project.TaskListInfo.GetTaskCount());
			Assert.Equal(ChoiceTaskType.Random, project.TaskListInfo.GetTaskType(0));
			Assert.Equal(ChoiceTaskNoneOption.Present, project.DataInfo.GetNoneOption());

			int iValue = 0, iDefault = 0, iMin = 0, iMax = 0;
			// Each ref getter returns the value, its default, and its minimum and maximum. Burn-in
			// starts at the default 10000, within 0 to 1000000.
			project.GetBurnInIterations(ref iValue, ref iDefault, ref iMin, ref iMax);
			Assert.Equal(new[] { 10000, 10000, 0, 1000000 }, new[] { iValue, iDefault, iMin, iMax });
		}

		[Fact]
		public void CreatesAProjectWithItsLegacyImportFiles()
		{
			string strCho = TestFiles.Copy("study.cho", "study.att", "study.val");
			string strAtt = Path.ChangeExtension(strCho, ".att"), strVal = Path.ChangeExtension(strCho, ".val");
			// With the flag true, labels and values are read from the .att and .val, and
			// afterwards the .att is gone and the .val has a .bak copy.
			ICBCHBProject project = Project.CreateFromLegacyCho(strCho, new[] { strAtt, strVal }, true, null, null, new TestSettings());

			Assert.Equal("Price", project.AttributeInfo.GetAttributeLabel(1));
			Assert.Equal(new[] { "$10", "$20", "$30" }, project.AttributeInfo.GetAttributeLevelLabels(1));
			Assert.Equal(new[] { 10.0, 20, 30 }, project.AttributeInfo.GetAttributeLevelValues(1));
			// the imported files are kept as .bak
			Assert.False(File.Exists(strAtt));
			Assert.True(File.Exists(strVal + ".bak"));

			// An attribute file with one attribute and two levels against a data file of three
			// attributes makes creation throw.
			File.WriteAllText(strAtt, "Brand\nA\nB\n");
			var ex = Assert.Throws<Exception>(() => CreateFromCho(strCho, strAtt));
			Assert.Contains("describes 1 attributes, but the data file has 3", ex.Message);
		}

		[Fact]
		public void CreatesProjectsFromCsvFiles()
		{
			// A single CSV yields attributes named from its columns, and Weight comes in as user
			// specified.
			ICBCHBProject single = Project.CreateFromSingleCSV(TestFiles.Copy("single.csv"), null, null, new TestSettings());
			Assert.Equal(new[] { "Color", "Weight" }, Enumerable.Range(0, 2).Select(a => single.AttributeInfo.GetAttributeLabel(a)));
			Assert.Equal(AttributeCodingMethod.UserSpecified, single.AttributeInfo.GetAttributeCodingMethod(1));
			Assert.Equal(2, single.TaskListInfo.GetTaskCount());

			string strDesign = TestFiles.Copy("dual_design.csv", "dual_resp.csv");
			string strResponses = Path.Combine(Path.GetDirectoryName(strDesign), "dual_resp.csv");
			// For a design file and a response file, the project is named after the response file.
			// The data file string joins both paths with a newline.
			ICBCHBProject dual = Project.CreateFromDualCSV(strDesign, strResponses, ChoiceTaskNoneOption.Present, ChoiceTaskResponseType.PerTask, null, null, new TestSettings());
			Assert.Equal(Path.ChangeExtension(strResponses, ".cbchb"), dual.GetProjectFileName());
			Assert.Equal(new[] { 3, 3 }, Enumerable.Range(0, 2).Select(a => dual.AttributeInfo.GetAttributeLevelCount(a)));
			Assert.Equal(ChoiceTaskNoneOption.Present, dual.DataInfo.GetNoneOption());
			Assert.Equal("Design file: " + strDesign + "\nResponse file: " + strResponses, dual.DataInfo.GetDataFileString());
			// Reading respondents needs OpenDataFile first and CloseDataFile after; the first
			// respondent read has ID 11.
			dual.DataInfo.OpenDataFile();
			CBCRespondent resp;
			Assert.True(dual.DataInfo.ReadNextRespondent(out resp));
			Assert.Equal("11", resp.RespondentID);
			dual.DataInfo.CloseDataFile();
			Assert.DoesNotContain(dual.QueryErrors(), e => e.Type == ErrorQueryType.Error);
		}

		[Fact]
		public void SavesAndOpensAProject()
		{
			// The demographic CSV is copied beside the .cho so SetDemographicFile finds it. Each
			// setting made here is read back after reopening.
			string strCho = TestFiles.Copy("study.cho", "study_demo.csv");
			ICBCHBProject project = CreateFromCho(strCho);
			project.AttributeInfo.SetAttributeLabel(0, "Brand");
			project.AttributeInfo.SetAttributeCodingMethod(1, AttributeCodingMethod.Linear);
			project.AttributeInfo.AddInteraction(0, 2);
			project.TaskListInfo.SetIncludeTask(3, false);
			project.SetSavedDraws(5000);
			project.SetUseConstraints(true);
			project.ConstraintInfo.AddLevelConstraint(0, 0, 2);
			project.ConstraintInfo.AddTwoLinearsConstraint(1, ConstraintComparator.LessThan, 1);
			project.RespondentFilterInfo.AddRespondentFilter(2, RespondentFilterComparator.GreaterThan, 45);
			project.PriorCovarianceMatrixInfo.SetPriorCovarianceMatrix(new double[,] { { 1, 0 }, { 0, 1 } });
			project.DemographicData.SetDemographicFile(Path.Combine(Path.GetDirectoryName(strCho), "study_demo.csv"));
			// Covariates are built from the two demographic columns, and two covariates are read
			// back after reopening.
			project.BuildCovariatesFromDemographicData();
			project.AlphaMatrixInfo.SetAlphaMatrixType(AlphaMatrixTypes.CustomPrior);
			project.AlphaMatrixInfo.SetCustomPriorAlphaVariances(new double[,] { { 2, 1 }, { 1, 2 } });
			project.SetNotes("notes");
			// Saving clears the dirty state, and a project opened from the file also starts clean.
			project.Save();
			Assert.False(project.GetDirtyStatus());

			ICBCHBProject opened = Project.OpenProject(project.GetProjectFileName(), null, new TestSettings());
			Assert.False(opened.GetDirtyStatus());
			Assert.Equal("Brand", opened.AttributeInfo.GetAttributeLabel(0));
			Assert.Equal(AttributeCodingMethod.Linear, opened.AttributeInfo.GetAttributeCodingMethod(1));
			Assert.Equal(1, opened.AttributeInfo.InteractionCount);
			Assert.False(opened.TaskListInfo.GetIncludeTask(3));
			int iValue = 0, iDefault = 0, iMin = 0, iMax = 0;
			opened.GetSavedDraws(ref iValue, ref iDefault, ref iMin, ref iMax);
			// Saved draws keep 5000, with default 10000 and range 1 to 1000000. The two-linears
			// constraint stays second, and the filter keeps variable 2.
			Assert.Equal(new[] { 5000, 10000, 1, 1000000 }, new[] { iValue, iDefault, iMin, iMax });
			Assert.Equal(ConstraintType.Linears, opened.ConstraintInfo.GetConstraintType(1));
			Assert.Equal(new[] { 2 }, opened.RespondentFilterInfo.FilterVariables);
			Assert.Equal(new double[,] { { 1, 0 }, { 0, 1 } }, opened.PriorCovarianceMatrixInfo.GetPriorCovarianceMatrix());
			Assert.Equal(new[] { "Region", "Income" }, opened.DemographicData.DemographicLabels);
			Assert.Equal(2, opened.AlphaMatrixInfo.GetCovariates().Count());
			Assert.Equal(AlphaMatrixTypes.CustomPrior, opened.AlphaMatrixInfo.GetAlphaMatrixType());
			Assert.Equal(2.0, opened.AlphaMatrixInfo.GetCustomPriorAlphaVariances()[1, 1]);
			Assert.Equal("notes", opened.GetNotes());

			// SaveAs returns the dirty state, false once written
			string strCopy = Path.Combine(Path.GetDirectoryName(strCho), "copy.cbchb");
			Assert.False(opened.SaveAs(strCopy));
			Assert.True(File.Exists(strCopy));
		}

		[Fact]
		public void OpensAVersion4ProjectAsChanged()
		{
			TestRequest request = new TestRequest();
			// Opening this older file raises exactly one request, whose text names version 4, and
			// leaves the project dirty. The next save writes the v5 root element.
			ICBCHBProject project = Project.OpenProject(TestFiles.Copy("v4project.cbchb"), request, new TestSettings());

			Assert.Contains("CBC/HB v4.x", Assert.Single(request.Texts));
			Assert.True(project.GetDirtyStatus());
			Assert.Equal(new[] { "Brand", "Price", "Size" }, Enumerable.Range(0, 3).Select(a => project.AttributeInfo.GetAttributeLabel(a)));
			Assert.Equal(30.0, project.AttributeInfo.GetAttributeLevelValue(1, 2));
			Assert.Equal(ChoiceTaskType.Holdout, project.TaskListInfo.GetTaskType(3));
			int iAtt = 0, iLev1 = 0, iLev2 = 0;
			project.ConstraintInfo.GetLevelConstraint(0, ref iAtt, ref iLev1, ref iLev2);
			// The level constraint comes back zero-based: attribute 0, levels 0 and 2.
			Assert.Equal(new[] { 0, 0, 2 }, new[] { iAtt, iLev1, iLev2 });
			VariableCodingMethod coding = VariableCodingMethod.None, codingDefault = VariableCodingMethod.None;
			project.GetVariableCoding(ref coding, ref codingDefault);
			// The coding read from the file is Dummy, while the default stays Effects.
			Assert.Equal(VariableCodingMethod.Dummy, coding);
			Assert.Equal(VariableCodingMethod.Effects, codingDefault);

			// the next save writes the current format
			project.Save();
			Assert.Contains("<CBCHBProjectParams_v5_0_0", File.ReadAllText(project.GetProjectFileName()));

			// a v4 project saved without interactions, constraints or filters
			string strBare = project.GetProjectFileName() + ".bare.cbchb";
			// The pattern removes each Interactions, Constraints or Filters element with its
			// content. \1 makes the closing tag match the opening one, .*? stops at the first
			// close, and Singleline lets the match span lines.
			File.WriteAllText(strBare, System.Text.RegularExpressions.Regex.Replace(File.ReadAllText(TestFiles.Data("v4project.cbchb")),
				"<(Interactions|Constraints|Filters)>.*?</\\1>", "", System.Text.RegularExpressions.RegexOptions.Singleline));
			Assert.Equal(0, Project.OpenProject(strBare, null, new TestSettings()).ConstraintInfo.GetConstraintCount());

			// a root element of no known version opens nothing
			File.WriteAllText(strBare, "<?xml version=\"1.0\"?><CBCHBProjectParams_v9_0_0 />");
			// OpenProject returns null for such a file rather than throwing.
			Assert.Null(Project.OpenProject(strBare, null, new TestSettings()));
		}

		[Fact]
		public void ReportsEverySettingWithItsRange()
		{
			ICBCHBProject project = CreateFromCho(TestFiles.Copy("study.cho"));
			// Each entry pairs a setter with a getter that returns value, default, minimum and
			// maximum through Get.
			var intSettings = new (Action<int>, Func<int[]>)[]
			{
				(v => project.SetBurnInIterations(v), () => Get(project.GetBurnInIterations)),
				(v => project.SetSavedDraws(v), () => Get(project.GetSavedDraws)),
				(v => project.SetSkipDraws(v), () => Get(project.GetSkipDraws)),
				(v => project.SetSkipGraph(v), () => Get(project.GetSkipGraph)),
				(v => project.SetSkipLog(v), () => Get(project.GetSkipLog)),
				(v => project.SetPriorDegreesOfFreedom(v), () => Get(project.GetPriorDegreesOfFreedom)),
				(v => project.SetRandomSeed(v), () => Get(project.GetRandomSeed)),
			};
			foreach (var setting in intSettings)
			{
				int[] before = setting.Item2();
				// The default must lie in range, and minimum + 1 is accepted and read back.
				// Maximum + 1 is then set, leaving every setting out of range for the error check
				// below.
				Assert.True(before[1] >= before[2] && before[1] <= before[3]);
				setting.Item1(before[2] + 1);
				Assert.Equal(before[2] + 1, setting.Item2()[0]);
				setting.Item1(before[3] + 1);
			}
			// Task weight 11, prior variance 0.01 and target acceptance 1.5 are also outside their
			// ranges; the acceptance range of 0.01 to 0.99 is read further down.
			project.SetTaskWeight(11);
			project.SetPriorVariance(0.01);
			project.SetTargetAcceptance(1.5);
			string[] errors = project.QueryErrors().Where(e => e.Type == ErrorQueryType.Error).Select(e => e.Text).ToArray();
			foreach (string strName in new[] { "Number of iterations before using results", "Number of draws to be used", "Skip factor for saving random draws",
				"Skip factor for displaying in graph", "Skip factor for printing in log file", "Prior degrees of freedom", "Random seed",
				"Total task weight", "Prior variance", "Target acceptance" })
				Assert.Contains(errors, e => e.Contains(strName));
			// The random seed's maximum is 10000, so the loop left it at 10001. The message quotes
			// that value and both bounds.
			Assert.Contains("'Random seed' (10001) must be between 0 and 10000", string.Join("\n", errors));

			bool bValue = false, bDefault = false;
			project.SetSaveRandomDraws(true);
			project.GetSaveRandomDraws(ref bValue, ref bDefault);
			// Bool getters return value and default: saving random draws defaults to off, and
			// estimating None defaults to on.
			Assert.True(bValue && !bDefault);
			project.SetEstimateNone(false);
			project.GetEstimateNone(ref bValue, ref bDefault);
			Assert.True(!bValue && bDefault);
			double dValue = 0, dDefault = 0, dMin = 0, dMax = 0;
			project.GetTargetAcceptance(ref dValue, ref dDefault, ref dMin, ref dMax);
			// The out-of-range 1.5 is kept as set and only reported, next to its default of 0.3.
			Assert.Equal(new[] { 1.5, 0.3, 0.01, 0.99 }, new[] { dValue, dDefault, dMin, dMax });
		}

		/// <summary>
		/// Matches the ref signature of the project's int getters, so method groups such as
		/// GetBurnInIterations can be passed to Get.
		/// </summary>
		delegate void IntGetter(ref int iValue, ref int iDefault, ref int iMin, ref int iMax);

		/// <summary>
		/// Returns the four outputs as {value, default, min, max}.
		/// </summary>
		static int[] Get(IntGetter getter)
		{
			int iValue = 0, iDefault = 0, iMin = 0, iMax = 0;
			getter(ref iValue, ref iDefault, ref iMin, ref iMax);
			return new[] { iValue, iDefault, iMin, iMax };
		}

		[Fact]
		public void EveryEditMarksTheProjectChanged()
		{
			string strCho = TestFiles.Copy("study.cho", "study_demo.csv");
			ICBCHBProject project = CreateFromCho(strCho);
			int iChanges = 0;
			// Only changes to dirty are counted, so each edit must raise DirtyChanged with IsDirty
			// true.
			project.DirtyChanged += (s, e) => { if (e.IsDirty) iChanges++; };
			var edits = new Action[]
			{
				() => project.AttributeInfo.SetAttributeLabel(0, "Brand"),
				() => project.AttributeInfo.SetAttributeLevelLabel(0, 1, "Beta"),
				() => project.AttributeInfo.SetAttributeLevelValue(0, 1, 5),
				() => project.AttributeInfo.AddInteraction(0, 1),
				() => project.TaskListInfo.SetTaskLabel(0, "First"),
				() => project.ConstraintInfo.AddLinearZeroConstraint(1, ConstraintComparator.GreaterThan),
				() => project.RespondentFilterInfo.AddRespondentFilter(1, RespondentFilterComparator.Equal, 1),
				() => project.PriorCovarianceMatrixInfo.SetNumVariables(3),
				() => project.AlphaMatrixInfo.SetAlphaMatrixType(AlphaMatrixTypes.CustomPrior),
				() => project.AlphaMatrixInfo.SetCustomPriorAlphaMeans(new double[] { 0, 0 }),
				() => project.DemographicData.SetDemographicFile(Path.Combine(Path.GetDirectoryName(strCho), "study_demo.csv")),
				() => project.BuildCovariatesFromDemographicData(),
				() => project.AlphaMatrixInfo.SetCovariate(0, true, "Region", CovariateTypes.Categorical, 3),
			};
			foreach (Action edit in edits)
			{
				// Saving before every edit clears the dirty state, so an edit that failed to mark
				// the project would leave the count unchanged and fail the assertion.
				project.Save();
				int iBefore = iChanges;
				edit();
				Assert.True(iChanges > iBefore && project.GetDirtyStatus());
			}
			// Setting covariate 0 to categorical leaves the second covariate continuous.
			Assert.Equal(CovariateTypes.Continuous, project.AlphaMatrixInfo.GetCovariates().ElementAt(1).Type);
		}

		[Fact]
		public void QueryErrorsListsErrorsAndInformation()
		{
			string strCho = TestFiles.Copy("study.cho");
			ICBCHBProject project = CreateFromCho(strCho);
			Assert.DoesNotContain(project.QueryErrors(), e => e.Type == ErrorQueryType.Error);
			// A project created but never saved gets an Information entry about it, not an Error.
			Assert.Contains(project.QueryErrors(), e => e.Type == ErrorQueryType.Information && e.Text.Contains("has not been saved"));

			// the None parameter counts only when it is estimated: 5 coded parameters, and None
			project.SetUsePriorCovarianceMatrix(true);
			project.PriorCovarianceMatrixInfo.SetNumVariables(5);
			Assert.Contains(project.QueryErrors(), e => e.Text.Contains("prior covariance matrix (5) does not match the number of parameters to be estimated (6)"));
			// Turning off None estimation brings the count to 5, and the mismatch message goes
			// away.
			project.SetEstimateNone(false);
			Assert.DoesNotContain(project.QueryErrors(), e => e.Text.Contains("prior covariance matrix"));
			project.SetUsePriorCovarianceMatrix(false);

			// Deleting the .cho gives a data-file error. A linear-zero constraint on attribute 0,
			// still part worth, is incompatible, and covariate alpha with no covariates selected
			// is an error.
			File.Delete(strCho);
			project.AttributeInfo.SetAttributeCodingMethod(1, AttributeCodingMethod.Linear);
			project.SetUseConstraints(true);
			project.ConstraintInfo.AddLinearZeroConstraint(0, ConstraintComparator.GreaterThan);
			project.AlphaMatrixInfo.SetAlphaMatrixType(AlphaMatrixTypes.Covariates);
			string[] errors = project.QueryErrors().Where(e => e.Type == ErrorQueryType.Error).Select(e => e.Text).ToArray();
			Assert.Contains(errors, e => e.Contains("data file") && e.Contains("could not be found"));
			Assert.Contains("Error: Constraint #1 is not compatible with the attribute coding method (Part Worth).", errors);
			Assert.Contains("Error: There are no variables selected as covariates.", errors);
		}

		[Fact]
		public void CreatesTheValFile()
		{
			string strCho = TestFiles.Copy("study.cho");
			ICBCHBProject project = CreateFromCho(strCho, TestFiles.Copy("study.val"));
			project.AttributeInfo.SetAttributeLabel(1, "Price");
			project.AttributeInfo.SetAttributeCodingMethod(1, AttributeCodingMethod.Linear);
			// Price levels become 10, 20 and 30 before the file is written.
			for (int l = 0; l < 3; l++)
				project.AttributeInfo.SetAttributeLevelValue(1, l, 10 * (l + 1));
			project.AttributeInfo.SetAttributeCodingMethod(2, AttributeCodingMethod.UserSpecified);
			// Yes answers each request the writer makes, and one of those requests reports the
			// file as written.
			TestRequest request = new TestRequest { Answer = DialogResult.Yes };
			project.CreateVALFile(new TestStatus(), request);

			// The value file is the .cho path with its extension changed to .val.
			string strVal = Path.ChangeExtension(strCho, ".val");
			// a user-specified attribute gets the lowest and highest value in the data, here with
			// the zeros of the none concept
			Assert.Equal(new[] { "Attribute 1", "1 2 3", "Price", "10 20 30", "Attribute 3", "0 2" }, File.ReadAllLines(strVal));
			Assert.Contains(request.Texts, t => t.Contains("was written successfully"));

			// a value file imports back into a new project
			ICBCHBProject imported = CreateFromCho(strCho, strVal);
			Assert.Equal(new[] { 10.0, 20, 30 }, imported.AttributeInfo.GetAttributeLevelValues(1));
		}

		[Fact]
		public void EstimationStopsAtTheModuleLock()
		{
			ICBCHBProject project = CreateFromCho(TestFiles.Copy("study.cho"));
			project.Save();
			TestRequest request = new TestRequest();
			// With no client, estimation stops at the lock, reports it through the single request,
			// and returns false.
			Assert.False(Project.EstimateProject(project.GetProjectFileName(), null, null, false, null, IntPtr.Zero, new TestStatus(), request, new TestSettings()));
			Assert.Equal("Module Locked: This module is locked.", Assert.Single(request.Texts));

			// a client offering any key is refused too
			TestClient client = new TestClient();
			// The client is asked for a key and refused, so Accepted ends false and the second
			// request names the failed validation.
			Assert.False(Project.EstimateProject(project.GetProjectFileName(), client, null, false, null, IntPtr.Zero, new TestStatus(), request, new TestSettings()));
			Assert.Equal("Module Locked: The client could not be validated.", request.Texts[1]);
			Assert.False(client.Accepted);

			// the silent overload gives the reason as the status message
			TestStatus status = new TestStatus();
			// This overload takes no request, so the reason arrives as the only status message.
			Assert.False(Project.EstimateProject(project.GetProjectFileName(), null, null, new TestSettings(), status));
			Assert.Equal(new[] { "This module is locked." }, status.Messages);
		}

		class TestClient : IRequireUnlock
		{
			/// <summary>
			/// Holds the unlock result last passed back to the client.
			/// </summary>
			public bool Accepted;
			/// <summary>
			/// Supplies a fixed four-number key whenever asked.
			/// </summary>
			public void RequestUnlockA(ref int[] key) { key = new[] { 1, 2, 3, 4 }; }
			public bool ReturnUnlockA(bool bUnlocked, int[] key) { Accepted = bUnlocked; return bUnlocked; }
			public void RequestUnlockB(ref int[] key) { }
			public void ReturnUnlockB(bool bUnlocked) { Accepted = bUnlocked; }
		}
	}

	class TestStatus : IStatus
	{
		/// <summary>
		/// Only SetMessage records anything. The other members do nothing, except that EnableCancel
		/// reports true and CheckForCancel never asks to cancel.
		/// </summary>
		public List<string> Messages = new List<string>();
		public void SetDefaultMessage(string strMessage) { }
		public void SetMessage(string strMessage) { Messages.Add(strMessage); }
		public void RestoreDefaultMessage() { }
		public void EnableVisualProgress(bool bEnable) { }
		public bool EnableCancel(bool bEnable) { return true; }
		public void SetParameters(int iMin, int iMax) { }
		public void SetParameters(int iMin, int iMax, int iStep) { }
		public void SetPosition(int iPosition) { }
		public void SetPosition(int iPosition, string strMessage) { }
		public void IncrementPosition() { }
		public void IncrementPosition(string strMessage) { }
		public void Begin() { }
		public void End() { }
		public bool CheckForCancel() { return false; }
	}
}
