/*
 * Lets the user edit a project's prior degrees of freedom, prior variance, optional custom prior
 * covariance matrix and alpha matrix. Initialize must be called once before use: it keeps the
 * project, loads its current values, defaults and ranges into the controls, and hooks handlers
 * that write each edit straight back to the project. RestoreDefaultSettings puts the controls back
 * to the defaults captured in Initialize. When a child panel grows or shrinks, its group box
 * resizes, and the covariance group's resize moves the alpha group below it, so the two groups
 * stay stacked.
 */
using System;
using System.Windows.Forms;
using BRASATEC.Forms.Controls.CBC.HB;

namespace BRASATEC.Forms.Controls.CBC.HB
{
    public partial class AdvancedSettingsView : System.Windows.Forms.UserControl
    {
        #region Properties

        public bool PriorCovMatrixClosed
        {
            get { return ckpCustomPriorCov.Closed; }
            set { ckpCustomPriorCov.Closed = value; }
        }

        public bool PriorAlphaClosed
        {
            get { return viewAlphaMatrix.PriorAlphaClosed; }
            set { viewAlphaMatrix.PriorAlphaClosed = value; }
        }

        public bool CovariatesClosed
        {
            get { return viewAlphaMatrix.CovariatesClosed; }
            set { viewAlphaMatrix.CovariatesClosed = value; }
        }

        #endregion // Properties

        #region Events

        public event HelpEventHandler CovarianceMatrixHelpRequested
        {
            add { groupCovMatrix.HelpRequested += value; }
            remove { groupCovMatrix.HelpRequested -= value; }
        }

        public event HelpEventHandler AlphaMatrixHelpRequested
        {
            add { groupAlpha.HelpRequested += value; }
            remove { groupAlpha.HelpRequested -= value; }
        }
        #endregion // Events

        #region Fields

        private BRASATEC.Analysis.CBC.HB.ICBCHBProject Project;
        private bool bUseCustomPriorCovDefault;
        private BRASATEC.Data.HB.AlphaMatrixType enumAlphaTypeDefault;

        #endregion  // Fields

        #region Properties

        /// <summary>
        /// The width of the vertical scroll bar while it is shown, otherwise 0; used to re-centre
        /// content when the scroll bar takes space.
        /// </summary>
        private int ScrollBarWidth
        {
            get
            {
                if (VerticalScroll.Visible == true) return SystemInformation.VerticalScrollBarWidth;
                else return 0;
            }
        }

        #endregion // Properties

        #region Methods

        public AdvancedSettingsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Every handler below writes to Project, so this must run before the user edits anything.
        /// </summary>
        public void Initialize(BRASATEC.Analysis.CBC.HB.ICBCHBProject project)
        {
            this.Project = project;

            int iValue = 0;
            int iMin = 0;
            int iMax = 0;
            double dValue = 0;
            double dMin = 0;
            double dMax = 0;

            // Prior degrees of freedom
            ((BRASATEC.Analysis.CBC.HB.IEstimationSettings)Project).GetPriorDegreesOfFreedomDefault(ref iValue, ref iMin, ref iMax);
            numPriorDegreesOfFreedom.Value = ((BRASATEC.Analysis.CBC.HB.IEstimationSettings)Project).PriorDegreesOfFreedom;
            numPriorDegreesOfFreedom.Default = iValue;
            numPriorDegreesOfFreedom.Min = iMin;
            numPriorDegreesOfFreedom.Max = iMax;
            // The handler is attached only after Value is loaded, so loading the stored value is
            // not routed through it.
            numPriorDegreesOfFreedom.ValueChanged += new EventHandler(numPriorDegreesOfFreedom_ValueChanged);

            // Prior variance
            ((BRASATEC.Analysis.CBC.HB.IEstimationSettings)Project).GetPriorVarianceDefault(ref dValue, ref dMin, ref dMax);
            numPriorVariance.Value = ((BRASATEC.Analysis.CBC.HB.IEstimationSettings)Project).PriorVariance;
            numPriorVariance.Default = dValue;
            numPriorVariance.Min = dMin;
            numPriorVariance.Max = dMax;
            numPriorVariance.ValueChanged += new EventHandler(numPriorVariance_ValueChanged);

            // Custom prior covariance matrix
            bUseCustomPriorCovDefault = ((BRASATEC.Analysis.CBC.HB.IEstimationSettings)Project).GetUsePriorCovarianceMatrixDefault();
            // The handler is attached before Checked is set, and then called directly, so Project
            // and the enabled states are applied even when Checked already held the stored value.
            ckpCustomPriorCov.CheckedChanged += new EventHandler(ckpCustomPriorCov_CheckedChanged);
            ckpCustomPriorCov.Checked = ((BRASATEC.Analysis.CBC.HB.IEstimationSettings)Project).UsePriorCovarianceMatrix;
            ckpCustomPriorCov_CheckedChanged(this, new EventArgs());

            // Prior covariance matrix
            viewPriorCovMatrix.Initialize(Project.PriorCovarianceMatrixInfo);


            // Alpha Matrix
            enumAlphaTypeDefault = Project.AlphaMatrixInfo.DefaultType;
            viewAlphaMatrix.Initialize(Project.AlphaMatrixInfo);
            // When the demographic file changes, the alpha matrix view redraws to match the new
            // data.
            Project.DemographicData.DemographicFileChanged += delegate(object sender, EventArgs e) { viewAlphaMatrix.RefreshDisplay(); };
        }

        /// <summary>
        /// Defaults are the ones each control was given in Initialize; passing bWarn as false skips
        /// the confirmation prompt.
        /// </summary>
        public void RestoreDefaultSettings(bool bWarn)
        {
            if ((bWarn == true) && (MessageBox.Show("This will restore the default advanced settings.  Do you want to continue?", "Restore Defaults", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)) return;
            numPriorDegreesOfFreedom.Value = numPriorDegreesOfFreedom.Default;
            numPriorVariance.Value = numPriorVariance.Default;
            ckpCustomPriorCov.Checked = bUseCustomPriorCovDefault;
            viewAlphaMatrix.RestoreDefaults(enumAlphaTypeDefault);
        }
        #endregion // Methods

        #region Event Handlers

        /// <summary>
        /// Centres the settings panel in the group. For example, with a group 580 wide, a panel 400
        /// wide and a 17-pixel scroll bar showing: (580 - 400 + 17) / 2 = 98. Negative results
        /// clamp to 0. The alpha group is then placed 5 pixels below the covariance group.
        /// </summary>
        private void groupCovMatrix_SizeChanged(object sender, EventArgs e)
        {
            panelCovMatrix.Left = Math.Max((groupCovMatrix.Width - panelCovMatrix.Width + ScrollBarWidth) / 2, 0);
            groupAlpha.Top = groupCovMatrix.Bottom + 5;
            this.Invalidate();
        }

        private void numPriorDegreesOfFreedom_ValueChanged(object sender, EventArgs e)
        {
            // The control holds a double, so the value is converted to an integer before it is
            // stored.
            Project.PriorDegreesOfFreedom = BRASATEC.Data.SafeConvert.ToInt32(numPriorDegreesOfFreedom.Value, 0);
        }

        private void numPriorVariance_ValueChanged(object sender, EventArgs e)
        {
            Project.PriorVariance = numPriorVariance.Value;
        }

        /// <summary>
        /// A custom covariance matrix and the prior variance are alternatives: checking the box
        /// enables the matrix editor and disables the variance field.
        /// </summary>
        private void ckpCustomPriorCov_CheckedChanged(object sender, EventArgs e)
        {
            Project.UsePriorCovarianceMatrix = ckpCustomPriorCov.Checked;
            viewPriorCovMatrix.Enabled = ckpCustomPriorCov.Checked;
            numPriorVariance.Enabled = !ckpCustomPriorCov.Checked;
        }

        /// <summary>
        /// Changing the group's height raises its SizeChanged event, which moves the alpha group to
        /// follow.
        /// </summary>
        private void ckpCustomPriorCov_HeightChanged(object sender, int iNumPixels)
        {
            groupCovMatrix.Height += iNumPixels;
        }

        private void viewAlphaMatrix_HeightChanged(object sender, int iNumPixels)
        {
            groupAlpha.Height += iNumPixels;
        }
        /// <summary>
        /// Any failure while building covariates is shown to the user in a message box and does not
        /// propagate.
        /// </summary>
        private void viewAlphaMatrix_RefreshCovariates(object sender, EventArgs e)
        {
            try
            {
                Project.BuildCovariatesFromDemographicData();
            }
            catch (Exception err)
            {
                System.Windows.Forms.MessageBox.Show(err.Message, "Error creating covariates", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
            }
        }

        #endregion // Event Handlers
    }
}
