using System;
using System.Collections.Generic;
using System.Linq;
using BRASATEC.Data;

namespace BRASATEC.Forms.Controls
{
	/// <summary>
	/// List of radio choices for the respondent weighting variable. Item 0 is the no-weighting
	/// entry and item i is demographic label i-1, so the selected index is passed to the weight
	/// info unchanged.
	/// </summary>
	public class RespondentWeightView : RadioListBox
	{
		#region Public Properties

		/// <summary>
		/// Shown as item 0. Set it before Initialize, because items already built keep the old
		/// text.
		/// </summary>
		public string NoneText { get; set; }

		#endregion

		#region Private Properties

		IDemographicData DemographicData { get; set; }
		IRespondentWeightInfo RespondentWeightInfo { get; set; }

		#endregion

		public RespondentWeightView()
		{
			this.NoneText = "Do not weight respondents";
		}

		/// <summary>
		/// Subscribes to DemographicFileChanged on every call, so calling this twice on the same
		/// data source runs the rebuild twice per change.
		/// </summary>
		public void Initialize(IDemographicData demographics, IRespondentWeightInfo respweights)
		{
			try
			{
				this.DemographicData = demographics; this.DemographicData.DemographicFileChanged += this.DemographicFileChanged;
				this.RespondentWeightInfo = respweights;

				// Clearing can raise OnSelectedIndexChanged while RespondentWeightInfo is already
				// set; with no item selected it stores nothing.
				this.Items.Clear();
				if (this.DemographicData.IsDemographicDataAvailable)
				{
					this.Items.Add(this.NoneText);
					this.Items.AddRange(this.DemographicData.DemographicLabels.ToArray());
					int iRespWeightVar = this.RespondentWeightInfo.GetRespondentWeightingVariable();
					// A stored index that falls outside the rebuilt list, for example after a file
					// with fewer labels, falls back to item 0, no weighting.
					if (iRespWeightVar >= 0 && iRespWeightVar < this.Items.Count)
						this.SelectedIndex = iRespWeightVar;
					else
						this.SelectedIndex = 0;
				}
			}
			catch
			{
				// Any failure while reading labels or weights leaves the list empty, and the
				// control is then disabled.
				this.Items.Clear();
			}

			// Stays disabled when no demographic data is available, since no items were added.
			this.Enabled = (this.Items.Count > 0);
		}

		#region Event Handlers

		/// <summary>
		/// Every selection of an item, including those made by Initialize or a file change, is
		/// stored at once as the weighting variable. Clearing the list selects none and is not
		/// stored, so a new file keeps the chosen variable.
		/// </summary>
		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			if (this.RespondentWeightInfo != null && this.SelectedIndex >= 0)
				this.RespondentWeightInfo.SetRespondentWeightingVariable(this.SelectedIndex);
			base.OnSelectedIndexChanged(e);
		}

		/// <summary>
		/// Rebuilds the list in the same way as Initialize so it matches the newly loaded
		/// demographic file.
		/// </summary>
		private void DemographicFileChanged(object sender, EventArgs e)
		{
			try
			{
				this.Items.Clear();
				if (this.DemographicData.IsDemographicDataAvailable)
				{
					this.Items.Add(this.NoneText);
					this.Items.AddRange(this.DemographicData.DemographicLabels.ToArray());
					int iRespWeightVar = this.RespondentWeightInfo.GetRespondentWeightingVariable();
					if (iRespWeightVar >= 0 && iRespWeightVar < this.Items.Count)
						this.SelectedIndex = iRespWeightVar;
					else
						this.SelectedIndex = 0;
				}
			}
			catch
			{
				this.Items.Clear();
			}

			this.Enabled = (this.Items.Count > 0);
		}

		#endregion
	}
}
