/*
 * Edits an IAlphaMatrixInfo through two collapsible check box panels: one for a custom prior of
 * means and variances, and one for a grid of covariates. RefreshDisplay reloads every control from
 * the info with bLoading set, so the change events it triggers don't write the loaded values back.
 * A PriorCovarianceMatrixView edits the custom variances through a private adapter; resizing the
 * matrix there also resizes the means and redraws their grid. Collapsing a panel shifts the one
 * below and passes the height change up. The refresh button raises RefreshCovariates before the
 * display is rebuilt.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using BRASATEC.Data.HierarchicalBayes;

namespace BRASATEC.Forms.Controls
{
	/// <summary>
	/// Chooses the prior of the alpha means: the default, a custom prior (means and variances) or
	/// covariates from the demographic variables. Checking one of the two panels chooses it, and
	/// leaving both unchecked chooses the default. Every edit is written back at once.
	/// </summary>
	public class AlphaMatrixView : UserControl
	{
		private CheckBoxPanel ckpCustomPrior = new CheckBoxPanel();
		private CheckBoxPanel ckpCovariates = new CheckBoxPanel();
		private Label lblMeans = new Label();
		private DataGridView gridMeans = new DataGridView();
		private PriorCovarianceMatrixView viewVariances = new PriorCovarianceMatrixView();
		private DataGridView gridCovariates = new DataGridView();
		private Button btRefreshCovariates = new Button();
		private IAlphaMatrixInfo info;
		/// <summary>
		/// Set while RefreshDisplay fills the controls. The panel and covariate-grid handlers
		/// return early while it is true, so loading doesn't count as an edit.
		/// </summary>
		private bool bLoading;

		public AlphaMatrixView()
		{
			ckpCustomPrior.Bounds = new Rectangle(0, 0, 580, 420);
			ckpCustomPrior.Text = "Use a custom prior for the alpha means";
			ckpCustomPrior.TitleWidth = 400;
			// The second panel starts 5 pixels below the first panel's 420-pixel height.
			// Panel_HeightChanged keeps that gap when the first panel closes or opens.
			ckpCovariates.Bounds = new Rectangle(0, 425, 580, 420);
			ckpCovariates.Text = "Use covariates from the demographic file";
			ckpCovariates.TitleWidth = 400;
			foreach (CheckBoxPanel panel in new[] { ckpCustomPrior, ckpCovariates })
			{
				panel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
				panel.BackColor = SystemColors.Window;
				panel.CheckedChanged += Panel_CheckedChanged;
				panel.HeightChanged += Panel_HeightChanged;
			}

			lblMeans.Bounds = new Rectangle(3, 24, 300, 18);
			lblMeans.Text = "Prior alpha means";
			gridMeans.Bounds = new Rectangle(3, 44, 574, 48);
			gridMeans.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			gridMeans.AllowUserToAddRows = false;
			gridMeans.RowHeadersVisible = false;
			gridMeans.CellEndEdit += gridMeans_CellEndEdit;
			viewVariances.Bounds = new Rectangle(0, 96, 580, 320);
			viewVariances.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			viewVariances.IsSymmetric = true;
			viewVariances.Text = "Prior alpha variances";
			viewVariances.VariableText = "Parameters";
			ckpCustomPrior.Controls.AddRange(new Control[] { lblMeans, gridMeans, viewVariances });

			gridCovariates.Bounds = new Rectangle(3, 24, 574, 360);
			gridCovariates.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			gridCovariates.AllowUserToAddRows = false;
			gridCovariates.RowHeadersVisible = false;
			gridCovariates.Columns.Add(new DataGridViewCheckBoxColumn { Name = "Include", HeaderText = "Include", Width = 60 });
			gridCovariates.Columns.Add(new DataGridViewTextBoxColumn { Name = "Label", HeaderText = "Variable", Width = 250 });
			DataGridViewComboBoxColumn type = new DataGridViewComboBoxColumn { Name = "Type", HeaderText = "Type", Width = 110 };
			type.Items.AddRange(Enum.GetNames(typeof(CovariateTypes)));
			gridCovariates.Columns.Add(type);
			gridCovariates.Columns.Add(new DataGridViewTextBoxColumn { Name = "Categories", HeaderText = "Categories", Width = 80 });
			gridCovariates.CellValueChanged += gridCovariates_CellValueChanged;
			// Commits a check box or combo box edit as soon as it is made, so CellValueChanged
			// fires at once instead of when the cell loses focus.
			gridCovariates.CurrentCellDirtyStateChanged += (s, e) => { if (gridCovariates.IsCurrentCellDirty) gridCovariates.CommitEdit(DataGridViewDataErrorContexts.Commit); };
			btRefreshCovariates.Bounds = new Rectangle(3, 390, 250, 24);
			btRefreshCovariates.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			btRefreshCovariates.Text = "Read variables from the demographic file";
			btRefreshCovariates.Click += btRefreshCovariates_Click;
			ckpCovariates.Controls.AddRange(new Control[] { gridCovariates, btRefreshCovariates });

			Controls.Add(ckpCustomPrior);
			Controls.Add(ckpCovariates);
			Size = new Size(580, 850);
		}

		public event HeightChangedHandler HeightChanged;
		public event EventHandler RefreshCovariates;

		public bool PriorAlphaClosed { get { return ckpCustomPrior.Closed; } set { ckpCustomPrior.Closed = value; } }
		public bool CovariatesClosed { get { return ckpCovariates.Closed; } set { ckpCovariates.Closed = value; } }

		[Browsable(false)]
		public int TitleWidth { get { return ckpCustomPrior.TitleWidth; } }
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int TitleLeftMargin { set { ckpCustomPrior.TitleLeftMargin = ckpCovariates.TitleLeftMargin = value; } }

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IAlphaMatrixInfo AlphaMatrixInfo
		{
			set
			{
				info = value;
				// The adapter is rebuilt for each new info and is given RefreshMeans, so the means
				// grid follows when the size of the variance matrix changes.
				viewVariances.PriorCovarianceMatrixInfo = new CustomPriorVariances(value, RefreshMeans);
				RefreshDisplay();
			}
		}

		public void RefreshDisplay()
		{
			if (info == null)
				return;
			bLoading = true;
			AlphaMatrixTypes type = info.GetAlphaMatrixType();
			// These assignments fire Panel_CheckedChanged, which bLoading silences. The default
			// type leaves both panels unchecked.
			ckpCustomPrior.Checked = type == AlphaMatrixTypes.CustomPrior;
			ckpCovariates.Checked = type == AlphaMatrixTypes.Covariates;

			RefreshMeans();
			viewVariances.RefreshDisplay();

			gridCovariates.Rows.Clear();
			foreach (CovariateVariableInfo covariate in info.GetCovariates())
				gridCovariates.Rows.Add(covariate.Include, covariate.Label, covariate.Type.ToString(), covariate.NumCategories.ToString());
			bLoading = false;
		}

		private void RefreshMeans()
		{
			// The grid is rebuilt with one column per mean, headed 1 to n, and a single row. With
			// no means it has neither columns nor rows.
			double[] means = info.GetCustomPriorAlphaMeans() ?? new double[0];
			gridMeans.Columns.Clear();
			gridMeans.Rows.Clear();
			for (int j = 0; j < means.Length; j++)
				gridMeans.Columns.Add("m" + j, (j + 1).ToString());
			if (means.Length > 0)
				gridMeans.Rows.Add(means.Select(m => (object)m.ToString(CultureInfo.CurrentCulture)).ToArray());
		}

		/// <summary>
		/// Only the prior type is written back; the means, variances and covariates are left as
		/// they are.
		/// </summary>
		public void RestoreDefaults(AlphaMatrixTypes type)
		{
			info.SetAlphaMatrixType(type);
			RefreshDisplay();
		}

		private void Panel_CheckedChanged(object sender, EventArgs e)
		{
			if (bLoading)
				return;
			CheckBoxPanel panel = (CheckBoxPanel)sender;
			// Checking a panel chooses its type. Unchecking falls back to the default only when
			// that panel's type is the current one, so unchecking a panel that isn't in force
			// changes nothing. The refresh that follows unchecks the other panel, so at most one
			// panel stays checked.
			if (panel.Checked)
				info.SetAlphaMatrixType(panel == ckpCustomPrior ? AlphaMatrixTypes.CustomPrior : AlphaMatrixTypes.Covariates);
			else if (info.GetAlphaMatrixType() == (panel == ckpCustomPrior ? AlphaMatrixTypes.CustomPrior : AlphaMatrixTypes.Covariates))
				info.SetAlphaMatrixType(AlphaMatrixTypes.Default);
			RefreshDisplay();
		}

		private void Panel_HeightChanged(object sender, int iNumPixels)
		{
			// Only a change in the first panel moves the second one. Either change grows or
			// shrinks the whole control by the same number of pixels before the container is told.
			if (sender == ckpCustomPrior)
				ckpCovariates.Top += iNumPixels;
			Height += iNumPixels;
			if (HeightChanged != null)
				HeightChanged(this, iNumPixels);
		}

		private void gridMeans_CellEndEdit(object sender, DataGridViewCellEventArgs e)
		{
			double[] means = info.GetCustomPriorAlphaMeans();
			double dValue;
			// The cell text is parsed in the current culture, the same culture RefreshMeans used
			// to write it. Text that doesn't parse leaves the stored means alone, and the refresh
			// puts the old value back in the cell.
			if (double.TryParse(Convert.ToString(gridMeans[e.ColumnIndex, e.RowIndex].Value), NumberStyles.Float, CultureInfo.CurrentCulture, out dValue))
			{
				means[e.ColumnIndex] = dValue;
				info.SetCustomPriorAlphaMeans(means);
			}
			RefreshDisplay();
		}

		private void gridCovariates_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			if (bLoading || e.RowIndex < 0)
				return;
			DataGridViewRow row = gridCovariates.Rows[e.RowIndex];
			int iCategories;
			// A blank or non-numeric category count becomes 0, because TryParse sets its output to
			// 0 when it fails.
			int.TryParse(Convert.ToString(row.Cells["Categories"].Value), out iCategories);
			// The row index serves as the covariate index. This holds because RefreshDisplay adds
			// one row per covariate in order, and the user can't add rows.
			info.SetCovariate(e.RowIndex, Convert.ToBoolean(row.Cells["Include"].Value), Convert.ToString(row.Cells["Label"].Value),
				(CovariateTypes)Enum.Parse(typeof(CovariateTypes), Convert.ToString(row.Cells["Type"].Value)), iCategories);
		}

		private void btRefreshCovariates_Click(object sender, EventArgs e)
		{
			// The display is rebuilt whether or not anything handles the event.
			if (RefreshCovariates != null)
				RefreshCovariates(this, EventArgs.Empty);
			RefreshDisplay();
		}

		/// <summary>
		/// The custom prior's variances as a matrix to edit; its size sets the number of means too.
		/// </summary>
		private class CustomPriorVariances : IPriorCovarianceMatrixInfo
		{
			private IAlphaMatrixInfo info;
			private Action meansChanged;

			public CustomPriorVariances(IAlphaMatrixInfo info, Action meansChanged)
			{
				this.info = info;
				this.meansChanged = meansChanged;
			}

			public int GetNumVariables() { return GetPriorCovarianceMatrix().GetLength(0); }
			public double[,] GetPriorCovarianceMatrix() { return info.GetCustomPriorAlphaVariances() ?? new double[0, 0]; }
			public bool SetPriorCovarianceMatrix(double[,] matrix) { return info.SetCustomPriorAlphaVariances(matrix); }

			/// <summary>
			/// Resizes the means and the variances together to n, keeping each old value whose
			/// indices still fit and filling new cells with 0. For example, going from 2 to 3 keeps
			/// the top-left 2 by 2 block and the first two means, then adds a zero row, a zero
			/// column and a zero mean.
			/// </summary>
			public bool SetNumVariables(int n)
			{
				double[,] old = GetPriorCovarianceMatrix();
				double[] oldMeans = info.GetCustomPriorAlphaMeans() ?? new double[0];
				double[,] matrix = new double[n, n];
				double[] means = new double[n];
				for (int i = 0; i < n; i++)
				{
					means[i] = i < oldMeans.Length ? oldMeans[i] : 0;
					for (int j = 0; j < n; j++)
						matrix[i, j] = i < old.GetLength(0) && j < old.GetLength(0) ? old[i, j] : 0;
				}
				info.SetCustomPriorAlphaMeans(means);
				// Redraws the means grid here, because this change reaches the info without
				// passing through the AlphaMatrixView handlers.
				meansChanged();
				return info.SetCustomPriorAlphaVariances(matrix);
			}
		}
	}
}
