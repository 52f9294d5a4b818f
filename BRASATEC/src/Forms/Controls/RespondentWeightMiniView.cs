/*
 * A one-line control for choosing which demographic variable weights respondents, or none.
 * Initialize must be called first: it stores both data sources, subscribes to
 * DemographicFileChanged and fills the list once, and each later file change rebuilds it. Item 0
 * is NoneText and item n is demographic label n-1, and the selected index is passed to and read
 * from the weighting info unchanged.
 */
using System;
using System.Windows.Forms;

using BRASATEC.Data;
using System.Linq;

namespace BRASATEC.Forms.Controls
{
  public partial class RespondentWeightMiniView : UserControl
  {
    IDemographicData DemographicData { get; set; }
    IRespondentWeightInfo RespondentWeightInfo { get; set; }
    /// <summary>
    /// This text is read only when the list is rebuilt, so a new value shows after the next
    /// demographic file change.
    /// </summary>
    public string NoneText { get; set; }

    public RespondentWeightMiniView()
    {
      InitializeComponent();
      this.NoneText = "Do not weight respondents";
    }

    public void Initialize(IDemographicData demographics, IRespondentWeightInfo respweights)
    {
      this.DemographicData = demographics;
      this.DemographicData.DemographicFileChanged += DemographicFileChanged;
      this.RespondentWeightInfo = respweights;
      this.DemographicFileChanged(this, EventArgs.Empty);
    }

    protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
    {
      // Lock the height to a default value. 
      base.SetBoundsCore(x, y, width, 21, specified);
    }

    private void cbVariable_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Clearing the list selects none, which is not stored.
      if (this.RespondentWeightInfo != null && this.cbVariable.SelectedIndex >= 0) 
        this.RespondentWeightInfo.SetRespondentWeightingVariable(this.cbVariable.SelectedIndex);
    }

    private void DemographicFileChanged(object sender, EventArgs e)
    {
      // Any exception while filling the list leaves it empty, which disables the control below.
      try
      {
        this.cbVariable.Items.Clear();
        if (this.DemographicData.IsDemographicDataAvailable)
        {
          this.cbVariable.Items.Add(this.NoneText);
          this.cbVariable.Items.AddRange(this.DemographicData.DemographicLabels.ToArray());
          int iWeightingVar = this.RespondentWeightInfo.GetRespondentWeightingVariable();
          // A stored index that is negative or past the end of the list falls back to item 0, the
          // none entry.
          if (iWeightingVar >= 0 && iWeightingVar < this.cbVariable.Items.Count) this.cbVariable.SelectedIndex = iWeightingVar;
          else this.cbVariable.SelectedIndex = 0;
        }
      }
      catch { this.cbVariable.Items.Clear(); }

      // With no demographic data the list stays empty, so the control is disabled.
      this.Enabled = (this.cbVariable.Items.Count > 0);
    }
  }
}
