/*
 * Edits a project's prior degrees of freedom, prior variance, custom prior covariance matrix
 * choice and alpha matrix. Assigning Project runs LoadSettings, which copies each value and its
 * default and range from the project into the fields, wires handlers that write each edit back
 * through the project's setters, and hands the matrix info objects to their views. The project's
 * dirty notifications are re-raised as this control's DirtyChanged. Height changes in child views
 * resize the group panels, and group resizes recentre their contents and keep the alpha group just
 * below the covariance group.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using CBCHBWin.CBCHBProject;
using BRASATEC.Data.HierarchicalBayes;
using BRASATEC.Forms.Controls;
using BRASATEC.Forms;
using BRASATEC.Application;

namespace CBCHBWin.Controls
{
  public partial class AdvancedSettingsView : UserControl
  {
    /// <summary>
    /// Set only through Project; LoadSettings and every handler that writes back dereference it.
    /// </summary>
    private ICBCHBProject IProject;
    /// <summary>
    /// Second flag filled by GetUsePriorCovarianceMatrix; RestoreDefaultSettings uses it as the
    /// default checked state of the custom covariance box.
    /// </summary>
    private bool bCustomPriorCov;
    /// <summary>
    /// Alpha matrix type read at load time and passed back to viewAlphaMatrix.RestoreDefaults when
    /// defaults are restored.
    /// </summary>
    private AlphaMatrixTypes enumDefaultAlpha;

    #region Constructors

    public AdvancedSettingsView()
    {
      InitializeComponent();
    }

    #endregion

    [Browsable(false)]
    [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
    public ICBCHBProject Project
    {
      get {return IProject;}
      set
      {
        // Each assignment reloads every control from the new project.
        IProject = value;
        LoadSettings();
      }
    }
    
    /// <summary>
    /// Raised for every change to the project, the edits made in this view included.
    /// </summary>
    public event DirtyEventHandler DirtyChanged;

    public bool PriorCovMatrixClosed
    {
      get {return ckpCustomPriorCov.Closed;}
      set {ckpCustomPriorCov.Closed = value;}
    }

    public bool PriorAlphaClosed
    {
      get {return viewAlphaMatrix.PriorAlphaClosed;}
      set {viewAlphaMatrix.PriorAlphaClosed = value;}
    }

    public bool CovariatesClosed
    {
      get {return viewAlphaMatrix.CovariatesClosed;}
      set {viewAlphaMatrix.CovariatesClosed = value;}
    }

    private int ScrollBarWidth
    {
      // Added into the centring formulas below, so a visible vertical scroll bar shifts centred
      // content right by half its width.
      get {return (this.VerticalScroll.Visible ? SystemInformation.VerticalScrollBarWidth : 0);}
    }

    #region Helper Methods

    /// <summary>
    /// Reads each setting from the project. The value is set before ValueChanged is subscribed
    /// here, so loading does not immediately write back, although the Designer also wires
    /// numPriorVariance.ValueChanged. Each handler is taken off before it is added, so that it
    /// is wired once, however often a project is assigned.
    /// </summary>
    private void LoadSettings()
    {
      int iValue = 0;
      int iDefault = 0;
      int iMin = 0;
      int iMax = 0;
      double dblValue = 0;
      double dblDefault = 0;
      double dblMin = 0;
      double dblMax = 0;
      bool bUsePriorCovMatrix = false;

      IProject.GetPriorDegreesOfFreedom(ref iValue, ref iDefault, ref iMin, ref iMax);
      numPriorDegreesOfFreedom.Value = iValue;
      numPriorDegreesOfFreedom.Default = iDefault;
      numPriorDegreesOfFreedom.Min = iMin;
      numPriorDegreesOfFreedom.Max = iMax;
      numPriorDegreesOfFreedom.ValueChanged -= new EventHandler(numPriorDegreesOfFreedom_ValueChanged);
      numPriorDegreesOfFreedom.ValueChanged += new EventHandler(numPriorDegreesOfFreedom_ValueChanged);

      IProject.GetPriorVariance(ref dblValue, ref dblDefault, ref dblMin, ref dblMax);
      numPriorVariance.Value = dblValue;
      numPriorVariance.Default = dblDefault;
      numPriorVariance.Min = dblMin;
      numPriorVariance.Max = dblMax;
      numPriorVariance.ValueChanged -= new EventHandler(numPriorVariance_ValueChanged);
      numPriorVariance.ValueChanged += new EventHandler(numPriorVariance_ValueChanged);
     
      IProject.GetUsePriorCovarianceMatrix(ref bUsePriorCovMatrix, ref bCustomPriorCov);
      ckpCustomPriorCov.CheckedChanged -= new EventHandler(ckpCustomPriorCov_CheckedChanged);
      ckpCustomPriorCov.CheckedChanged += new EventHandler(ckpCustomPriorCov_CheckedChanged);
      ckpCustomPriorCov.Checked = bUsePriorCovMatrix;
      // The direct call applies the project and enabled-state updates whether or not assigning
      // Checked raised CheckedChanged.
      ckpCustomPriorCov_CheckedChanged(this, EventArgs.Empty);
      viewPriorCovMatrix.PriorCovarianceMatrixInfo = IProject.PriorCovarianceMatrixInfo;

      // Captured before the view receives the info, so the restore default is the type the project
      // had at load.
      IProject.AlphaMatrixInfo.GetAlphaMatrixType(ref enumDefaultAlpha);
      viewAlphaMatrix.AlphaMatrixInfo = IProject.AlphaMatrixInfo;
      IProject.DemographicData.DemographicFileChanged += new EventHandler(DemographicData_DemographicFileChanged);
      IProject.DirtyChanged += new DirtyEventHandler(Project_DirtyChanged);
    }

    private void Project_DirtyChanged(object sender, DirtyEventArgs e)
    {
      // No subscribers means the notification is simply dropped.
      if (DirtyChanged != null)
        DirtyChanged(this, e);
    }


    private void DemographicData_DemographicFileChanged(object sender, EventArgs e)
    {
      viewAlphaMatrix.RefreshDisplay();
    }


    /// <summary>
    /// With bWarn false the confirmation is skipped; answering No leaves every setting untouched.
    /// Defaults are the values LoadSettings copied from the project.
    /// </summary>
    public void RestoreDefaultSettings(bool bWarn)
    {
      if(bWarn)
      {
        if(MessageBox.Show("This will restore the default advanced settings.  Do you want to continue?", "Restore Defaults", 
          MessageBoxButtons.YesNo, 
          MessageBoxIcon.Question) == DialogResult.No)
        {
          return;
        }
      }


      numPriorDegreesOfFreedom.Value = numPriorDegreesOfFreedom.Default;
      numPriorVariance.Value = numPriorVariance.Default;
      ckpCustomPriorCov.Checked = bCustomPriorCov;
      viewAlphaMatrix.RestoreDefaults(enumDefaultAlpha);
    }

    #endregion

    #region Event Handlers

    private void groupCovMatrix_SizeChanged(object sender, EventArgs e)
    {
      // Example: group width 580, panel width 400, no scroll bar gives (580 - 400 + 0) / 2 = 90;
      // Math.Max keeps the panel from going left of zero when the group is narrower than the
      // panel.
      panelCovMatrix.Left = Math.Max((groupCovMatrix.Width - panelCovMatrix.Width + ScrollBarWidth) / 2, 0);
      ckpCustomPriorCov.TitleLeftMargin = panelCovMatrix.Left;
      // Keeps a 5 pixel gap, matching the alpha group's top margin, whenever the covariance group
      // grows or shrinks.
      groupAlpha.Top = groupCovMatrix.Bottom + 5;
      this.Invalidate();
    }

    private void numPriorDegreesOfFreedom_ValueChanged(object sender, EventArgs e)
    {
      // Value is a double; Convert.ToInt32 rounds to the nearest integer, ties to even, so 2.5
      // would become 2.
      IProject.SetPriorDegreesOfFreedom(Convert.ToInt32(numPriorDegreesOfFreedom.Value));
    }

    private void numPriorVariance_ValueChanged(object sender, EventArgs e)
    {
      IProject.SetPriorVariance(this.numPriorVariance.Value);
    }

    private void ckpCustomPriorCov_CheckedChanged(object sender, EventArgs e)
    {
      IProject.SetUsePriorCovarianceMatrix(ckpCustomPriorCov.Checked);
      // The custom matrix and the prior variance field are enabled in opposite states: checking
      // the box enables the matrix view and disables the variance field.
      viewPriorCovMatrix.Enabled = ckpCustomPriorCov.Checked;
      numPriorVariance.Enabled = !ckpCustomPriorCov.Checked;
    }

    private void ckpCustomPriorCov_HeightChanged(object sender, int iNumPixels)
    {
      // iNumPixels is a height delta, negative when the panel shrinks; resizing the group raises
      // groupCovMatrix_SizeChanged, which repositions the alpha group.
      groupCovMatrix.Height += iNumPixels;
    }

    private void groupCovMatrix_OnlineHelpRequested(object sender, EventArgs e)
    {
	    CBCHBApplication.ShowHelpTopic(this, "CovarianceMatrixView");
    }

    private void groupAlpha_SizeChanged(object sender, EventArgs e)
    {
      // Centres the alpha view's title with the same formula used for the covariance panel.
      viewAlphaMatrix.TitleLeftMargin = Math.Max((groupAlpha.Width - viewAlphaMatrix.TitleWidth + ScrollBarWidth) / 2, 0);
    }

    private void viewAlphaMatrix_HeightChanged(object sender, int iNumPixels)
    {
      // Delta from the alpha view; the group grows or shrinks by the same amount so the view stays
      // fully inside it.
      groupAlpha.Height += iNumPixels;
    }

    private void viewAlphaMatrix_RefreshCovariates(object sender, EventArgs e)
    {
      try
      {
        // Any exception is reported in a message box instead of propagating out of the event.
        IProject.BuildCovariatesFromDemographicData();
      }
      catch(System.Exception eExc)
      {
        MessageBox.Show(eExc.Message, "Error creating covariates", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
      }
    }

    private void groupAlpha_OnlineHelpRequested(object sender, EventArgs e)
    {
	    CBCHBApplication.ShowHelpTopic(this, "AlphaMatrixView");
    }

    #endregion
  }
}
