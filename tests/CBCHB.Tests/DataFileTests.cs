/*
 * Tests the readers of choice data: the legacy .cho and .chs files, a CSV design with a CSV of
 * responses, and a single CSV. It also tests the legacy writer by writing respondents and reading
 * them back. Every reader is drained through ReadAll, which calls ReadNextRespondent until it
 * returns false and then closes the file. The tests check respondents, tasks, concepts and
 * responses, the attribute and task tables the readers build, error messages on bad input, and
 * that parsing does not follow the thread culture. The files named by TestFiles.Data are fixed
 * inputs, and the expected values come from their content.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using BRASATEC.Data.CBC;
using BRASATEC.Data.ConjointAttributes;
using Xunit;

namespace CBCHB.Tests
{
	public class DataFileTests
	{
		static List<CBCRespondent> ReadAll(ICBCDataFile file)
		{
			List<CBCRespondent> lst = new List<CBCRespondent>();
			CBCRespondent resp;
			// ReadNextRespondent returns false once the file holds no more respondents; the file
			// is closed only after that.
			while (file.ReadNextRespondent(out resp))
				lst.Add(resp);
			file.Close();
			return lst;
		}

		[Fact]
		public void ReadsChoFileRespondentByRespondent()
		{
			List<CBCRespondent> resps = ReadAll(LegacyChoiceFileReader.OpenFile(TestFiles.Data("study.cho")));

			Assert.Equal(new[] { "1001", "1002", "1003" }, resps.Select(r => r.RespondentID));
			CBCRespondent first = resps[0];
			// The first respondent has two demographic values, 1 and 52.5.
			Assert.Equal(new[] { 1, 52.5 }, first.Demographics);
			Assert.Equal(4, first.NumTasks);
			Assert.Equal(ChoiceTaskNoneOption.Present, first.NoneOption);
			// 3 concepts and the none row; the second concept was chosen, in 10 seconds
			Assert.Equal(4, first.Tasks[0].NumConcepts);
			Assert.Equal(3, first.Tasks[0].NumAttributes);
			Assert.Equal(new double[] { 0, 1, 0, 0 }, first.Tasks[0].Responses);
			Assert.Equal(10, first.Tasks[0].ResponseTime);
			// The indexer takes the concept, then the attribute: the third concept has level 3 on
			// the first attribute.
			Assert.Equal(3.0, first.Tasks[0][2, 0]);
			// choice 4 picks the none row
			Assert.Equal(new double[] { 0, 0, 0, 1 }, first.Tasks[2].Responses);
		}

		[Fact]
		public void ReadsChsAndDualResponseNoneFiles()
		{
			List<CBCRespondent> chs = ReadAll(LegacyChoiceFileReader.OpenFile(TestFiles.Data("study.chs")));
			Assert.Equal(2, chs.Count);
			Assert.Equal(3, chs[0].Tasks[0].NumConcepts);
			Assert.Equal(new double[] { 70, 30, 0 }, chs[0].Tasks[0].Responses);
			// The response type comes from the extension alone, with its case ignored.
			Assert.Equal(ChoiceTaskResponseType.PerConcept, LegacyChoiceFileReader.GetResponseType("study.CHS"));

			List<CBCRespondent> dual = ReadAll(LegacyChoiceFileReader.OpenFile(TestFiles.Data("dualnone.cho")));
			Assert.Equal(ChoiceTaskNoneOption.DualResponse, dual[0].NoneOption);
			Assert.Equal(2, dual[0].Tasks[0].NumConcepts);
			// With dual-response none, the buy or no-buy answer and its time are kept per task,
			// apart from the concept choice.
			Assert.Equal(DualNoneResponse.WouldBuy, dual[0].Tasks[0].DualResponseChoice);
			Assert.Equal(3, dual[0].Tasks[0].DualResponseTime);
			Assert.Equal(DualNoneResponse.WouldNotBuy, dual[0].Tasks[1].DualResponseChoice);
		}

		[Fact]
		public void BadTokensStopTheReadWithLineAndPosition()
		{
			string strFile = Path.Combine(TestFiles.NewFolder(), "bad.cho");
			File.WriteAllText(strFile, "1 0 2 1 0\n2 1\n1 x\n2 2\n1 5\n");
			var ex = Assert.Throws<System.Exception>(() => ReadAll(LegacyChoiceFileReader.OpenFile(strFile)));
			Assert.Contains("The value x on line 3, position 2", ex.Message);

			// Here the bad value is the response: 3 on a task whose header line gives 2.
			File.WriteAllText(strFile, "1 0 2 1 0\n2 1\n1 1\n2 2\n3 5\n");
			ex = Assert.Throws<System.Exception>(() => ReadAll(LegacyChoiceFileReader.OpenFile(strFile)));
			Assert.Contains("The response 3", ex.Message);

			// The two respondents' header lines differ in their third value, so the second does
			// not match the first.
			File.WriteAllText(strFile, "1 0 2 0 0\n2 0 3 0 0\n");
			ex = Assert.Throws<System.Exception>(() => ReadAll(LegacyChoiceFileReader.OpenFile(strFile)));
			Assert.Contains("does not match the previous respondents", ex.Message);
		}

		[Fact]
		public void BuildsTheAttributeTableFromTheDataFile()
		{
			int[] aiLevels = null;
			AttributeCodingMethod[] codings = null;
			LegacyChoiceFileReader.BuildAttributeTable(TestFiles.Data("study.cho"), ref aiLevels, ref codings);
			// The levels found per attribute in study.cho are 3, 3 and 2, and each attribute gets
			// part-worth coding.
			Assert.Equal(new[] { 3, 3, 2 }, aiLevels);
			Assert.All(codings, c => Assert.Equal(AttributeCodingMethod.PartWorth, c));

			// every column with at most one level: all become user-specified
			string strFile = Path.Combine(TestFiles.NewFolder(), "flat.cho");
			File.WriteAllText(strFile, "1 0 2 1 0\n2 1\n1 0\n1 1\n1 5\n");
			LegacyChoiceFileReader.BuildAttributeTable(strFile, ref aiLevels, ref codings);
			Assert.All(codings, c => Assert.Equal(AttributeCodingMethod.UserSpecified, c));

			CBCData.ChoiceTaskListItem[] tasks = null;
			LegacyChoiceFileReader.BuildTaskList(TestFiles.Data("study.cho"), ref tasks);
			// Task labels are generated in order, one for each of the file's four tasks.
			Assert.Equal(new[] { "Task1", "Task2", "Task3", "Task4" }, tasks.Select(t => t.TaskLabel));
		}

		[Fact]
		public void WritesAChsFileThatReadsBackToTheSameRespondents()
		{
			List<CBCRespondent> original = ReadAll(LegacyChoiceFileReader.OpenFile(TestFiles.Data("study.chs")));
			string strFile = Path.Combine(TestFiles.NewFolder(), "copy.chs");
			// The writer sits in a using block, so it is disposed before the file is read back.
			using (LegacyChoiceFileWriter writer = LegacyChoiceFileWriter.Create(strFile))
				foreach (CBCRespondent resp in original)
					writer.AddRespondent(resp);

			// The comparison covers IDs, demographics, the none option, the task count, concepts
			// and responses; response times and dual-response answers are not compared.
			AssertSameRespondents(original, ReadAll(LegacyChoiceFileReader.OpenFile(strFile)));
		}

		[Fact]
		public void WritesAChoFileThatReadsBackToTheSameRespondents()
		{
			List<CBCRespondent> original = ReadAll(LegacyChoiceFileReader.OpenFile(TestFiles.Data("study.cho")));
			string strFile = Path.Combine(TestFiles.NewFolder(), "copy.cho");
			using (LegacyChoiceFileWriter writer = LegacyChoiceFileWriter.Create(strFile))
				foreach (CBCRespondent resp in original)
					writer.AddRespondent(resp);

			AssertSameRespondents(original, ReadAll(LegacyChoiceFileReader.OpenFile(strFile)));
		}

		[Fact]
		public void ChsWriterRefusesDualResponseNone()
		{
			List<CBCRespondent> dual = ReadAll(LegacyChoiceFileReader.OpenFile(TestFiles.Data("dualnone.cho")));
			using (LegacyChoiceFileWriter writer = LegacyChoiceFileWriter.Create(Path.Combine(TestFiles.NewFolder(), "dual.chs")))
			{
				// The refusal comes from AddRespondent, not Create; the using block still disposes
				// the writer after the throw.
				var ex = Assert.Throws<System.Exception>(() => writer.AddRespondent(dual[0]));
				Assert.Equal("A .chs file is not compatible with dual-response none.", ex.Message);
			}
		}

		[Fact]
		public void WrittenNumbersReadBackUnderACommaCulture()
		{
			CultureInfo saved = Thread.CurrentThread.CurrentCulture;
			// de-DE uses a comma as the decimal separator, so reading 52.5 proves that the reader
			// parses without the thread culture.
			Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
			try
			{
				List<CBCRespondent> original = ReadAll(LegacyChoiceFileReader.OpenFile(TestFiles.Data("study.cho")));
				Assert.Equal(52.5, original[0].Demographics[1]);
			}
			finally
			{
				// The culture is restored in finally, so later tests on the same thread see the
				// usual culture even if an assert fails.
				Thread.CurrentThread.CurrentCulture = saved;
			}
		}

		static void AssertSameRespondents(List<CBCRespondent> expected, List<CBCRespondent> actual)
		{
			Assert.Equal(expected.Count, actual.Count);
			for (int r = 0; r < expected.Count; r++)
			{
				Assert.Equal(expected[r].RespondentID, actual[r].RespondentID);
				Assert.Equal(expected[r].Demographics, actual[r].Demographics);
				Assert.Equal(expected[r].NoneOption, actual[r].NoneOption);
				Assert.Equal(expected[r].NumTasks, actual[r].NumTasks);
				for (int t = 0; t < expected[r].NumTasks; t++)
				{
					Assert.Equal(expected[r].Tasks[t].Concepts, actual[r].Tasks[t].Concepts);
					Assert.Equal(expected[r].Tasks[t].Responses, actual[r].Tasks[t].Responses);
				}
			}
		}

		[Fact]
		public void ReadsADualCsvDesignAndResponsePair()
		{
			// Responses are read per task, and each task gets an added none row.
			DualCSVChoiceFile file = DualCSVChoiceFile.OpenFile(TestFiles.Data("dual_design.csv"), TestFiles.Data("dual_resp.csv"),
				ChoiceTaskResponseType.PerTask, ChoiceTaskNoneOption.Present, CultureInfo.InvariantCulture);
			List<CBCRespondent> resps = ReadAll(file);

			Assert.Equal(new[] { "11", "12", "13" }, resps.Select(r => r.RespondentID));
			// version 2, task 1: the levels of the design and the added none row
			Assert.Equal(new double[,] { { 3, 1 }, { 1, 2 }, { 0, 0 } }, resps[1].Tasks[0].Concepts);
			Assert.Equal(new double[] { 0, 1, 0 }, resps[0].Tasks[0].Responses);
			// a response of 0 is no answer
			Assert.Equal(new double[] { 0, 0, 0 }, resps[1].Tasks[1].Responses);
			// 3 picks the added none
			Assert.Equal(new double[] { 0, 0, 1 }, resps[2].Tasks[0].Responses);

			int[] aiLevels = null;
			AttributeCodingMethod[] codings = null;
			string[] labels = null;
			DualCSVChoiceFile.BuildAttributeTable(TestFiles.Data("dual_design.csv"), CultureInfo.InvariantCulture, ref aiLevels, ref codings, ref labels);
			Assert.Equal(new[] { "Brand", "Price" }, labels);
			// Both attributes are given 3 levels.
			Assert.Equal(new[] { 3, 3 }, aiLevels);
		}

		[Fact]
		public void DualCsvPerConceptResponsesLineUpWithAnAddedNone()
		{
			string strFolder = TestFiles.NewFolder();
			string strResp = Path.Combine(strFolder, "resp.csv");
			// Two tasks of two concepts and an added none take six values in all, and per-concept
			// responses fill each task's three rows in order.
			File.WriteAllText(strResp, "Respondent,Version,a,b,c,d,e,f\n21,1,60,30,10,0,50,50\n");
			DualCSVChoiceFile file = DualCSVChoiceFile.OpenFile(TestFiles.Data("dual_design.csv"), strResp,
				ChoiceTaskResponseType.PerConcept, ChoiceTaskNoneOption.Present, CultureInfo.InvariantCulture);
			List<CBCRespondent> resps = ReadAll(file);

			Assert.Equal(new double[] { 60, 30, 10 }, resps[0].Tasks[0].Responses);
			Assert.Equal(new double[] { 0, 50, 50 }, resps[0].Tasks[1].Responses);
			// Dispose after Close
			file.Dispose();
		}

		[Fact]
		public void DualCsvRejectsBadRowsAndVersions()
		{
			string strResp = Path.Combine(TestFiles.NewFolder(), "resp.csv");
			// Version 9 is not in the design.
			File.WriteAllText(strResp, "31,9,1,1\n");
			var ex = Assert.Throws<System.Exception>(() => ReadAll(DualCSVChoiceFile.OpenFile(TestFiles.Data("dual_design.csv"), strResp,
				ChoiceTaskResponseType.PerTask, ChoiceTaskNoneOption.NotPresent, CultureInfo.InvariantCulture)));
			Assert.Contains("Respondent 31 has an invalid version (9).", ex.Message);

			// One response is fewer than the design expects for version 1.
			File.WriteAllText(strResp, "31,1,1\n");
			ex = Assert.Throws<System.Exception>(() => ReadAll(DualCSVChoiceFile.OpenFile(TestFiles.Data("dual_design.csv"), strResp,
				ChoiceTaskResponseType.PerTask, ChoiceTaskNoneOption.NotPresent, CultureInfo.InvariantCulture)));
			Assert.Contains("The number of responses is not equal to the expected number.", ex.Message);

			// This combination fails in OpenFile itself, before any respondent is read.
			ex = Assert.Throws<System.Exception>(() => DualCSVChoiceFile.OpenFile(TestFiles.Data("dual_design.csv"), strResp,
				ChoiceTaskResponseType.PerConcept, ChoiceTaskNoneOption.DualResponse, CultureInfo.InvariantCulture));
			Assert.Contains("cannot be used with per-concept", ex.Message);
		}

		[Fact]
		public void ReadsASingleCsvFile()
		{
			List<CBCRespondent> resps = ReadAll(CSVChoiceFile.OpenFile(TestFiles.Data("single.csv"), CultureInfo.InvariantCulture));
			Assert.Equal(new[] { "7", "8" }, resps.Select(r => r.RespondentID));
			Assert.Equal(2, resps[0].NumTasks);
			// Respondent 7's second task has two concepts, and the values are kept as given,
			// decimals included.
			Assert.Equal(new double[,] { { 3, 2.5 }, { 1, 0.5 } }, resps[0].Tasks[1].Concepts);
			Assert.Equal(new double[] { 0, 1 }, resps[0].Tasks[1].Responses);

			int[] aiLevels = null;
			AttributeCodingMethod[] codings = null;
			string[] labels = null;
			CSVChoiceFile.BuildAttributeTable(TestFiles.Data("single.csv"), CultureInfo.InvariantCulture, ref aiLevels, ref codings, ref labels);
			Assert.Equal(new[] { "Color", "Weight" }, labels);
			// Color is counted as 3 part-worth levels, while Weight is user-specified and gets a
			// level count of 0.
			Assert.Equal(new[] { 3, 0 }, aiLevels);
			Assert.Equal(new[] { AttributeCodingMethod.PartWorth, AttributeCodingMethod.UserSpecified }, codings);
		}
	}
}
