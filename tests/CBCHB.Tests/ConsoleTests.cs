/*
 * Starts the console interpreter as a child process and checks what it prints, the files it leaves
 * behind, and the project it saves when reopened through the project class. Each test copies its
 * data into a fresh folder and runs the interpreter there, so relative file names in commands and
 * switches resolve against that folder. Run writes all of a test's commands to standard input and
 * closes it. Many checks match the interpreter's exact message text, so rewording a message breaks
 * these tests.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using BRASATEC.Data;
using BRASATEC.Data.CBC;
using BRASATEC.Data.HierarchicalBayes;
using CBCHBWin.CBCHBProject;
using Xunit;
using Project = CBCHBWin.CBCHBProject.CBCHBProject;

namespace CBCHB.Tests
{
	/// <summary>
	/// Runs the interpreter, CBCHBCon.exe, as its own process in a folder of test files, with the
	/// commands typed on its standard input.
	/// </summary>
	public class ConsoleTests
	{
		static string Run(string strFolder, string strInput, params string[] args)
		{
			// The interpreter is expected next to the test assembly.
			string strExe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CBCHBCon.exe");
			// Type.GetType("Mono.Runtime") gives a type only under Mono; there the interpreter is
			// launched as "mono <exe path> args".
			bool bMono = Type.GetType("Mono.Runtime") != null;
			// Each argument is wrapped in double quotes, so paths with spaces stay one argument.
			ProcessStartInfo info = new ProcessStartInfo(bMono ? "mono" : strExe,
				(bMono ? "\"" + strExe + "\" " : string.Empty) + string.Join(" ", args.Select(a => "\"" + a + "\"")))
			{
				WorkingDirectory = strFolder,
				UseShellExecute = false,
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
			};
			using (Process process = Process.Start(info))
			{
				process.StandardInput.Write(strInput);
				// Closing standard input ends the interpreter's input; the last check of the first
				// test relies on this to end a session that never types exit.
				process.StandardInput.Close();
				// Output is read asynchronously before waiting, because a full, unread output pipe
				// would stall the child and make the wait time out.
				var output = process.StandardOutput.ReadToEndAsync();
				// Waits up to 60 seconds; a hung interpreter is killed before the assert fails, so
				// it does not outlive the test.
				bool bExited = process.WaitForExit(60000);
				if (!bExited)
					process.Kill();
				Assert.True(bExited, "The interpreter did not end.");
				// Result is read only after exit or kill, when the whole output has arrived.
				return output.Result;
			}
		}

		[Fact]
		public void SwitchesPrintUsageRunFilesLogAndQueueEstimation()
		{
			string strFolder = Path.GetDirectoryName(TestFiles.Copy("study.cho"));
			// "/?" prints the usage line, with no input given.
			Assert.Contains("CBCHBCon [/in:filename] [/out:filename]", Run(strFolder, string.Empty, "/?"));

			File.WriteAllText(Path.Combine(strFolder, "in.txt"), "createproject study.cho\nsaveas p.cbchb\n");
			// /out sends the session log to log.txt, /in runs in.txt, and /estimate names a
			// project that in.txt has not written yet.
			string strOutput = Run(strFolder, "exit\n", "/out:log.txt", "/in:in.txt", "/estimate:p.cbchb");
			// the project file does not exist yet when the switches are read
			Assert.Contains("The project file (p.cbchb) could not be located.", strOutput);
			// The project exists afterwards, so the /in script ran although the /estimate switch
			// failed.
			Assert.True(File.Exists(Path.Combine(strFolder, "p.cbchb")));
			string strLog = File.ReadAllText(Path.Combine(strFolder, "log.txt"));
			Assert.Contains("createproject study.cho", strLog);
			Assert.Contains("OK", strLog);

			// The project now exists, so /estimate becomes an estimateproject command; the blank
			// line in the input comes before exit.
			strOutput = Run(strFolder, "\nexit\n", "/estimate:p.cbchb");
			Assert.Contains("estimateproject \"p.cbchb\"", strOutput);
			Assert.Contains("Error: This module is locked.", strOutput);

			// input that ends without exit ends the session
			Assert.DoesNotContain("Unknown command", Run(strFolder, "createproject study.cho\n"));
		}

		[Fact]
		public void CommandsChangeTheProjectThatSaveAsWrites()
		{
			// Copy takes several file names, and the directory of the path it returns holds all of
			// them.
			string strFolder = Path.GetDirectoryName(TestFiles.Copy("study.cho", "study_demo.csv"));
			string strOutput = Run(strFolder, string.Join("\n",
				"createproject study.cho",
				"setattributelabel 1 Brand",
				"setattributecodingmethod 2 Linear",
				"setattributelevellabel 1 2 \"Brand B\"",
				"setattributelevelvalue 2 3 30",
				"addinteraction 1 3",
				"setburniniterations 20000", "setsaveddraws 5000", "setskipdraws 10", "setskipgraph 5", "setskiplog 50",
				"setsaverandomdraws true", "settaskweight 2.5", "setestimatenone false", "setvariablecoding Dummy", "setrandomseed 7",
				"setuseconstraints true", "addlevelconstraint 1 1 3", "addlinearzeroconstraint 2 LessThan", "addtwolinearsconstraint 2 GreaterThan 2",
				"setuserespondentfilter true", "addrespondentfilter 1 GreaterThanOrEqual 2",
				"setpriordegreesoffreedom 10", "setpriorvariance 1.5", "setusepriorcovariancematrix true",
				"setpriorcovariancematrix [[1,0],[0,1]]", "setcustompriorcovariancematrix 3 2 0.5",
				"setalphamatrixtype Covariates", "setdemographicfile study_demo.csv",
				"setcovariate 1 true Region Categorical", "setcovariate 2 false Income Continuous",
				"setcustomprioralphameans [0,0.5]", "setcustomprioralphavariances [[1,0],[0,1]]",
				"saveas out.cbchb", "exit", ""));
			Assert.DoesNotContain("Error", strOutput);
			// Every one of the 34 commands before exit, saveas included, prints a line ending in
			// OK.
			Assert.Equal(34, strOutput.Split('\n').Count(l => l.Trim().EndsWith("OK")));

			ICBCHBProject project = Project.OpenProject(Path.Combine(strFolder, "out.cbchb"), null, new TestSettings());
			// Commands count attributes and levels from 1 and the project API from 0: attribute 1
			// becomes 0, and level 2 becomes 1.
			Assert.Equal("Brand", project.AttributeInfo.GetAttributeLabel(0));
			Assert.Equal("Brand B", project.AttributeInfo.GetAttributeLevelLabel(0, 1));
			Assert.Equal(30.0, project.AttributeInfo.GetAttributeLevelValue(1, 2));
			Assert.Equal(1, project.AttributeInfo.InteractionCount);
			int i = 0, d = 0, min = 0, max = 0;
			// Only the first of the four values filled in is checked.
			project.GetSkipLog(ref i, ref d, ref min, ref max);
			Assert.Equal(50, i);
			project.GetRandomSeed(ref i, ref d, ref min, ref max);
			Assert.Equal(7, i);
			int iAtt = 0, iLev1 = 0, iLev2 = 0;
			project.ConstraintInfo.GetLevelConstraint(0, ref iAtt, ref iLev1, ref iLev2);
			// "addlevelconstraint 1 1 3" is stored 0-based as attribute 0, levels 0 and 2.
			Assert.Equal(new[] { 0, 0, 2 }, new[] { iAtt, iLev1, iLev2 });
			Assert.Equal(3, project.ConstraintInfo.GetConstraintCount());
			// The respondent filter variable keeps the number it was given, 1, with no shift.
			Assert.Equal(new[] { 1 }, project.RespondentFilterInfo.FilterVariables);
			// "setcustompriorcovariancematrix 3 2 0.5" lands at row 2, column 1 of the matrix.
			Assert.Equal(0.5, project.PriorCovarianceMatrixInfo.GetPriorCovarianceMatrix()[2, 1]);
			Assert.Equal(AlphaMatrixTypes.Covariates, project.AlphaMatrixInfo.GetAlphaMatrixType());
			Assert.Equal(new[] { true, false }, project.AlphaMatrixInfo.GetCovariates().Select(c => c.Include));
			Assert.Equal(new[] { 0, 0.5 }, project.AlphaMatrixInfo.GetCustomPriorAlphaMeans());
			Assert.Equal(2, project.AlphaMatrixInfo.GetCustomPriorAlphaVariances().GetLength(0));
			VariableCodingMethod coding = VariableCodingMethod.None, codingDefault = VariableCodingMethod.None;
			project.GetVariableCoding(ref coding, ref codingDefault);
			Assert.Equal(VariableCodingMethod.Dummy, coding);
		}

		[Fact]
		public void ReportsAMissingProjectAnUnknownKeywordAndAnUnknownCommand()
		{
			string strFolder = Path.GetDirectoryName(TestFiles.Copy("study.cho"));
			// setskiplog comes before any project exists; "Fancy" is no coding keyword; study.cho
			// has three attributes, so attribute 9 does not exist; frobnicate is no command.
			string strOutput = Run(strFolder, "setskiplog 5\ncreateproject study.cho\nsetvariablecoding Fancy\nsetattributelabel 9 x\nfrobnicate\nexit\n");
			Assert.Contains("Error: There is no project open.  Please create one before continuing.", strOutput);
			Assert.Contains("Error: The following argument was not recognized: Fancy", strOutput);
			Assert.Contains("Error: There is no attribute 9.", strOutput);
			Assert.Contains("Error: Unknown command", strOutput);
		}

		[Fact]
		public void EstimationPrintsTheModuleLock()
		{
			string strFolder = Path.GetDirectoryName(TestFiles.Copy("study.cho"));
			// Two estimations, one with an image file argument and each followed by a blank line,
			// must each print the lock message exactly once.
			string strOutput = Run(strFolder, "createproject study.cho\nsaveas p.cbchb\nestimateproject p.cbchb image.png\n\nestimateproject p.cbchb\n\nexit\n");
			Assert.Equal(2, strOutput.Split('\n').Count(l => l.Contains("Error: This module is locked.")));
		}

		[Fact]
		public void RunRemHelpExitAndTheOthers()
		{
			string strFolder = Path.GetDirectoryName(TestFiles.Copy("study.cho"));
			// more.txt holds one command, so "run more.txt" must print 42.
			File.WriteAllText(Path.Combine(strFolder, "more.txt"), "answer everything\n");
			string strOutput = Run(strFolder, "run more.txt\nrun none.txt\nrem anything at all\nhelp\nairspeed \"unladen swallow\"\nanswer nothing\nsarcasm true\nbogus\nexit\nanswer everything\n");
			// The prompt is stripped and blank lines are dropped, so replies can be matched as
			// whole lines.
			string[] lines = strOutput.Split('\n').Select(l => l.Replace("CBCHB> ", "").Trim()).Where(l => l.Length > 0).ToArray();
			Assert.Contains("42", lines);
			Assert.Contains("Error: The input file (none.txt) could not be located.", lines);
			Assert.Contains("CBCHBCon [/in:filename] [/out:filename]", lines);
			Assert.Contains("What do you mean, an African or a European swallow?", lines);
			// a failed command in sarcasm mode is followed by a remark
			int iBogus = Array.IndexOf(lines, "Error: Unknown command", Array.IndexOf(lines, "What do you mean, an African or a European swallow?") + 2);
			Assert.True(iBogus > 0 && !lines[iBogus + 1].StartsWith("Error"));
			// exit ends the session before the last command
			Assert.Single(lines, "42");
		}
	}
}
