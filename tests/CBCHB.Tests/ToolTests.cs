/*
 * Tests that drive the main window's Batch Estimation and CHO to CHS conversion menus and the
 * respondent-weight views against a demographic file. Each menu click runs inside a ModalAnswers
 * whose queued answers must match the windows in the order they open, because a window that does
 * not fit the next answer is dismissed and the queue stalls. The results are then checked on the
 * captured list rows, the message texts and the files read back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BRASATEC.Data;
using BRASATEC.Data.CBC;
using BRASATEC.Forms.Controls;
using CBCHBWin;
using Xunit;

namespace CBCHB.Tests
{
	/// <summary>
	/// Batch estimation and the CHO to CHS conversion from the main window's menus, and the
	/// library's respondent-weight controls.
	/// </summary>
	public class ToolTests
	{
		[Fact]
		public void BatchEstimationReportsEachProjectsRefusal()
		{
			string strFirst = MainWindowTests.SavedProject("first"), strSecond = MainWindowTests.SavedProject("second");
			FormMain form;
			// With no answers queued, any modal window that opens at startup is dismissed: a
			// message box with No, any other window closed.
			using (new ModalAnswers())
				form = MainWindowTests.Start(new ApplicationSettings());
			string[] rows = null;
			FormBatchEstimation batchForm = null;
			// a click on Remove while the first project runs, after its licence messages, changes no row
			ModalAnswers.Answer removeWhileRunning = new ModalAnswers.Answer
			{
				Fits = m => UI.IsMessageBox(m) && UI.TextOf(m).StartsWith("The verify module"),
				Act = m => { m.Close(); batchForm.BeginInvoke((Action)(() => UI.Field<Button>(batchForm, "btRemove").PerformClick())); }
			};
			// The three Open dialogs answer the three Add clicks, so the second project is added
			// twice.
			using (new ModalAnswers(
				ModalAnswers.For<FormBatchEstimation>(f =>
				{
					batchForm = f;
					Button add = UI.Field<Button>(f, "btAdd");
					add.PerformClick();
					add.PerformClick();
					add.PerformClick();
					ListView batch = UI.Field<ListView>(f, "listViewBatch");
					// Removing row 1 drops one copy of the second project, which leaves the two
					// rows the assertion expects.
					batch.Items[1].Selected = true;
					UI.Field<Button>(f, "btRemove").PerformClick();
					batch.Items[0].Selected = true;
					UI.Field<Button>(f, "btExecute").PerformClick();
					// The rows are read before Close, as "path: status" built from the first two
					// columns.
					rows = batch.Items.Cast<ListViewItem>().Select(i => i.SubItems[0].Text + ": " + i.SubItems[1].Text).ToArray();
					UI.Field<Button>(f, "btClose").PerformClick();
				}),
				ModalAnswers.For<Form>(f => UI.ChooseFile(f, strFirst, "Open")),
				ModalAnswers.For<Form>(f => UI.ChooseFile(f, strSecond, "Open")),
				ModalAnswers.For<Form>(f => UI.ChooseFile(f, strSecond, "Open")),
				ModalAnswers.Message(DialogResult.Yes), removeWhileRunning,
				new ModalAnswers.Answer { Fits = m => UI.TextOf(m).StartsWith("Are you sure"), Act = m => UI.Press(m, DialogResult.Yes) }))
				UI.Click(form, "menuItemAnalysisBatchEstimation");
			// Both rows failing shows that the batch went on to the second project after the first
			// was refused.
			Assert.Equal(new[] { strFirst + ": Failed (The client could not be validated.)", strSecond + ": Failed (The client could not be validated.)" }, rows);
			form.Close();
		}

		/// <summary>
		/// Reads respondents until ReadNextRespondent returns false; the using block disposes the
		/// reader.
		/// </summary>
		static List<CBCRespondent> Read(string strFile)
		{
			List<CBCRespondent> lst = new List<CBCRespondent>();
			using (LegacyChoiceFileReader reader = LegacyChoiceFileReader.OpenFile(strFile))
			{
				CBCRespondent resp;
				while (reader.ReadNextRespondent(out resp))
					lst.Add(resp);
			}
			return lst;
		}

		/// <summary>
		/// Single throws if the form has more than one TextBox, and ModalAnswers records that as a
		/// failed answer; closing the form lets the next menu click open a new one.
		/// </summary>
		static ModalAnswers.Answer Convert(string strCho)
		{
			return ModalAnswers.For<FormChoToChs>(f =>
			{
				UI.AllControls(f).OfType<TextBox>().Single().Text = strCho;
				UI.AllControls(f).OfType<Button>().First(b => b.Text == "Convert").PerformClick();
				f.Close();
			});
		}

		[Fact]
		public void ConvertsChoToChsAndShowsTheWritersError()
		{
			string strCho = TestFiles.Copy("study.cho", "dualnone.cho");
			string strDual = Path.Combine(Path.GetDirectoryName(strCho), "dualnone.cho");
			// a refused conversion keeps the .chs file already there
			File.WriteAllText(Path.ChangeExtension(strDual, ".chs"), "kept");
			FormMain form;
			using (new ModalAnswers())
				form = MainWindowTests.Start(new ApplicationSettings());
			// Each conversion form is followed by its result message box, which is answered with
			// OK.
			using (ModalAnswers modal = new ModalAnswers(Convert(strCho), ModalAnswers.Message(DialogResult.OK), Convert(strDual), ModalAnswers.Message(DialogResult.OK)))
			{
				UI.Click(form, "menuItemToolsConvert");
				UI.Click(form, "menuItemToolsConvert");
				// EndsWith is used because the scratch folder's path comes before the file name.
				Assert.Contains(modal.Texts, t => t.EndsWith("study.chs' was written with 3 respondent(s)."));
				Assert.Contains("The file could not be converted.  A .chs file is not compatible with dual-response none.", modal.Texts);
			}
			Assert.Equal("kept", File.ReadAllText(Path.ChangeExtension(strDual, ".chs")));
			form.Close();

			// each chosen concept holds its task's whole amount
			List<CBCRespondent> cho = Read(strCho), chs = Read(Path.ChangeExtension(strCho, ".chs"));
			// Equal IDs in the same order pair respondent r in both files before their tasks are
			// compared.
			Assert.Equal(cho.Select(r => r.RespondentID), chs.Select(r => r.RespondentID));
			for (int r = 0; r < cho.Count; r++)
				for (int t = 0; t < cho[r].NumTasks; t++)
				{
					Assert.Equal(cho[r].Tasks[t].Concepts, chs[r].Tasks[t].Concepts);
					Assert.Equal(cho[r].Tasks[t].Responses, chs[r].Tasks[t].Responses);
				}
		}

		/// <summary>
		/// Keeps the weighting variable a respondent-weight control chooses.
		/// </summary>
		class Weights : IRespondentWeightInfo
		{
			public int Variable = 2;
			public int GetRespondentWeightingVariable() { return Variable; }
			public bool SetRespondentWeightingVariable(int iVariable) { Variable = iVariable; return true; }
			/// <summary>
			/// Variable is 1-based with 0 meaning no weighting, so a value of 2 reads
			/// adVariables[1].
			/// </summary>
			public double GetRespondentWeight(double[] adVariables) { return Variable == 0 ? 1 : adVariables[Variable - 1]; }
		}

		[Fact]
		public void RespondentWeightViewOffersTheDemographicVariables()
		{
			DemographicData demographics = new DemographicData();
			Weights weights = new Weights();
			RespondentWeightView view = new RespondentWeightView();
			view.Initialize(demographics, weights);
			// The view stays disabled until a demographic file is loaded.
			Assert.False(view.Enabled);

			demographics.SetDemographicFile(TestFiles.Data("study_demo.csv"));
			Assert.Equal(new[] { "Do not weight respondents", "Region", "Income" }, view.Items.Cast<string>());
			// Index 2 matches Variable 2, because item 0 is the no-weighting choice.
			Assert.Equal(2, view.SelectedIndex);
			view.SelectedIndex = 1;
			Assert.Equal(1, weights.Variable);
		}

		[Fact]
		public void RespondentWeightMiniViewOffersTheDemographicVariables()
		{
			DemographicData demographics = new DemographicData();
			demographics.SetDemographicFile(TestFiles.Data("study_demo.csv"));
			// Variable 7 lies beyond the file's two variables.
			Weights weights = new Weights { Variable = 7 };
			RespondentWeightMiniView view = new RespondentWeightMiniView();
			view.Initialize(demographics, weights);
			ComboBox variable = UI.Field<ComboBox>(view, "cbVariable");
			// a variable the file lacks falls back to no weighting
			Assert.Equal(0, weights.Variable);
			// The three items are the no-weighting choice plus the two variables.
			Assert.Equal(3, variable.Items.Count);
			variable.SelectedIndex = 2;
			Assert.Equal(2, weights.Variable);
			Assert.Equal(21, view.Height);
		}
	}
}
