/*
 * Lets the user edit a project's respondent filters. On Load it fills the variable list from the
 * demographic labels and lists the project's filters, so Project must be set before the form is
 * shown. Selecting a filter copies it into the editors below the list. Add, Replace and Remove
 * change the project's filter info and raise DirtyChanged with the flag the change returns, then
 * rebuild the list from the project.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using BRASATEC.Application;
using BRASATEC.Data;
using CBCHBWin.CBCHBProject;

namespace CBCHBWin
{
	/// <summary>
	/// Lists the project's respondent filters and adds, replaces and removes them. A filter keeps
	/// the respondents whose demographic variable compares as chosen with the value; variables are
	/// named from the demographic file, or typed by number.
	/// </summary>
	public class FormEditRespFilter : Form
	{
		private ICBCHBProject IProject;
		private ListBox listBoxFilters = new ListBox();
		private ComboBox cbVariable = new ComboBox();
		/// <summary>
		/// Items are added in GetValues order and the index is cast to and from
		/// RespondentFilterComparator, so an item's position stands for the comparator's number.
		/// </summary>
		private ComboBox cbComparator = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
		private TextBox textBoxValue = new TextBox();
		private Button btAdd = new Button { Text = "Add" };
		private Button btReplace = new Button { Text = "Replace" };
		private Button btRemove = new Button { Text = "Remove" };

		public event DirtyEventHandler DirtyChanged;

		public ICBCHBProject Project
		{
			set { IProject = value; }
		}

		public FormEditRespFilter()
		{
			Text = "Respondent Filters";
			ClientSize = new Size(440, 300);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			listBoxFilters.Bounds = new Rectangle(12, 12, 416, 160);
			listBoxFilters.SelectedIndexChanged += listBoxFilters_SelectedIndexChanged;
			Controls.Add(new Label { Bounds = new Rectangle(12, 184, 140, 18), Text = "Variable" });
			Controls.Add(new Label { Bounds = new Rectangle(156, 184, 60, 18), Text = "Is" });
			Controls.Add(new Label { Bounds = new Rectangle(220, 184, 100, 18), Text = "Value" });
			cbVariable.Bounds = new Rectangle(12, 204, 140, 21);
			cbComparator.Bounds = new Rectangle(156, 204, 60, 21);
			cbComparator.Items.AddRange(EnumerationExtensions.GetValues<RespondentFilterComparator>().Select(c => (object)c.ToDescription()).ToArray());
			// Starting on the first comparator means an added filter always has one.
			cbComparator.SelectedIndex = 0;
			textBoxValue.Bounds = new Rectangle(220, 204, 100, 21);
			btAdd.Bounds = new Rectangle(12, 236, 80, 26);
			btReplace.Bounds = new Rectangle(98, 236, 80, 26);
			btRemove.Bounds = new Rectangle(184, 236, 80, 26);
			Button btClose = new Button { Bounds = new Rectangle(348, 266, 80, 26), Text = "Close", DialogResult = DialogResult.OK };
			// An index of -1 tells Edit to add rather than replace.
			btAdd.Click += (s, e) => Edit(-1);
			btReplace.Click += (s, e) => Edit(listBoxFilters.SelectedIndex);
			btRemove.Click += btRemove_Click;
			Controls.AddRange(new Control[] { listBoxFilters, cbVariable, cbComparator, textBoxValue, btAdd, btReplace, btRemove, btClose });
			AcceptButton = CancelButton = btClose;
			// Label k of the demographic file lands at combo position k, which is variable k + 1.
			Load += (s, e) => { cbVariable.Items.AddRange(IProject.DemographicData.DemographicLabels.ToArray()); PopulateFilters(); };
		}

		private void PopulateFilters()
		{
			// Clearing drops the selection, so the handler is run directly afterwards to disable
			// Replace and Remove.
			listBoxFilters.Items.Clear();
			for (int i = 0; i < IProject.RespondentFilterInfo.FilterCount; i++)
			{
				int iVariable = 0;
				RespondentFilterComparator comparator = RespondentFilterComparator.Equal;
				double dValue = 0;
				IProject.RespondentFilterInfo.GetRespondentFilter(i, ref iVariable, ref comparator, ref dValue);
				listBoxFilters.Items.Add(string.Format("({0}) {1} {2}", VariableName(iVariable), comparator.ToDescription(), dValue));
			}
			listBoxFilters_SelectedIndexChanged(this, EventArgs.Empty);
		}

		private string VariableName(int iVariable)
		{
			// Numbers are 1-based: with three labels, 2 gives Items[1], while 0 or 4 gives
			// "Variable 0" or "Variable 4".
			return iVariable >= 1 && iVariable <= cbVariable.Items.Count ? cbVariable.Items[iVariable - 1].ToString() : string.Format("Variable {0}", iVariable);
		}

		private void listBoxFilters_SelectedIndexChanged(object sender, EventArgs e)
		{
			int iIdx = listBoxFilters.SelectedIndex;
			btReplace.Enabled = btRemove.Enabled = iIdx >= 0;
			if (iIdx < 0)
				return;
			int iVariable = 0;
			RespondentFilterComparator comparator = RespondentFilterComparator.Equal;
			double dValue = 0;
			IProject.RespondentFilterInfo.GetRespondentFilter(iIdx, ref iVariable, ref comparator, ref dValue);
			if (iVariable >= 1 && iVariable <= cbVariable.Items.Count)
				cbVariable.SelectedIndex = iVariable - 1;
			else
				cbVariable.Text = iVariable.ToString();
			cbComparator.SelectedIndex = (int)comparator;
			// Current culture here matches the parse in Edit, so the shown value reads back
			// unchanged.
			textBoxValue.Text = dValue.ToString(CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// Adds the filter shown below the list, or puts it in place of filter iIdx.
		/// </summary>
		private void Edit(int iIdx)
		{
			int iVariable;
			double dValue;
			// A selected label counts only while the text still matches it; otherwise the text is
			// read as a number. "12" gives variable 12, and "0" or "Age2" is refused.
			if (cbVariable.SelectedIndex >= 0 && cbVariable.Text == cbVariable.Items[cbVariable.SelectedIndex].ToString())
				iVariable = cbVariable.SelectedIndex + 1;
			else if (!int.TryParse(cbVariable.Text, out iVariable) || iVariable < 1)
			{
				MessageBox.Show(this, "Please choose a variable, or type its number.", Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}
			// NumberStyles.Float takes a sign, a decimal point and an exponent in the user's
			// culture, for example "1,5" where comma is the decimal mark.
			if (!double.TryParse(textBoxValue.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out dValue))
			{
				MessageBox.Show(this, "Please type the value to compare with.", Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}
			RespondentFilterComparator comparator = (RespondentFilterComparator)cbComparator.SelectedIndex;
			bool bDirty = iIdx < 0 ? IProject.RespondentFilterInfo.AddRespondentFilter(iVariable, comparator, dValue)
				: IProject.RespondentFilterInfo.SetRespondentFilter(iIdx, iVariable, comparator, dValue);
			FireDirtyChanged(bDirty);
			PopulateFilters();
		}

		private void btRemove_Click(object sender, EventArgs e)
		{
			// Only No returns early; the box has no other way out.
			if (MessageBox.Show(this, "Are you sure you want to remove the selected filter?", "Remove Filter", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
				return;
			// Remove is enabled only while a filter is selected, so the index is valid here.
			FireDirtyChanged(IProject.RespondentFilterInfo.RemoveRespondentFilter(listBoxFilters.SelectedIndex));
			PopulateFilters();
		}

		private void FireDirtyChanged(bool bDirty)
		{
			if (DirtyChanged != null)
				DirtyChanged(this, bDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
		}
	}
}
