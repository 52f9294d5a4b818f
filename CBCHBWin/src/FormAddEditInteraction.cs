/*
 * A dialog where the user picks two different listed attributes to form an interaction, either new
 * or replacing an existing one. The caller sets Project, and for editing EditMode and EditIndex,
 * before the form loads. It reads Attribute1 and Attribute2 after the dialog closes. On load,
 * CreateAttributeList fills both combo boxes with the same list of non-excluded attributes. It
 * also builds the map that AttToIdx and IdxToAtt use to convert between a project attribute number
 * and a combo position. The selection handlers enable Save only for two distinct choices and show
 * how many interaction terms the pair would produce.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using CBCHBWin.CBCHBProject;
using BRASATEC.Application;
using BRASATEC.Data.ConjointAttributes;

namespace CBCHBWin
{
	public class FormAddEditInteraction : System.Windows.Forms.Form
	{
		//////////////////// String Constants	

		const string strSummary = "The resulting interaction ({0} levels x {1} levels) will create {2} interaction term(s).";

		//////////////////// Controls

		private System.Windows.Forms.Button btSave;
		private System.Windows.Forms.Button btCancel;
		private System.Windows.Forms.ComboBox cbAttribute1;
		private System.Windows.Forms.ComboBox cbAttribute2;
		private System.Windows.Forms.Label lblInteractsWith;
		private System.Windows.Forms.Label lblSummary;
		private System.ComponentModel.IContainer components;

		//////////////////// Members

		// Input
		public CBCHBProject.ICBCHBProject Project { set { IProject = value; } }
		private CBCHBProject.ICBCHBProject IProject;
		public bool EditMode { set { bEditMode = value; } }
		private bool bEditMode = false;
		/// <summary>
		/// Stays -1 unless the caller supplies an index, so edit mode preselects nothing when no
		/// valid interaction index is given.
		/// </summary>
		private int iEditIdx = -1;
		public int EditIndex { set { iEditIdx = value; } }
		
		// Internal data
		private string[] astrVariables;
		/// <summary>
		/// Indexed by project attribute number; each entry holds that attribute's position in the
		/// combo lists, or -1 for an Excluded attribute.
		/// </summary>
		private int[] aiAttributeIndices;

		// Get results
		public int Attribute1 { get { return IdxToAtt(cbAttribute1.SelectedIndex); } }
		/// <summary>
		/// Both getters map the combo position back to a project attribute number, so they are
		/// meaningful only while that combo has a selection.
		/// </summary>
		public int Attribute2 { get { return IdxToAtt(cbAttribute2.SelectedIndex); } }
		
		//////////////////// Code
		
		public FormAddEditInteraction()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.cbAttribute1 = new System.Windows.Forms.ComboBox();
			this.btSave = new System.Windows.Forms.Button();
			this.btCancel = new System.Windows.Forms.Button();
			this.cbAttribute2 = new System.Windows.Forms.ComboBox();
			this.lblInteractsWith = new System.Windows.Forms.Label();
			this.lblSummary = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// cbAttribute1
			// 
			this.cbAttribute1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.cbAttribute1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbAttribute1.Location = new System.Drawing.Point(8, 8);
			this.cbAttribute1.MaxDropDownItems = 50;
			this.cbAttribute1.Name = "cbAttribute1";
			this.cbAttribute1.Size = new System.Drawing.Size(460, 21);
			this.cbAttribute1.TabIndex = 2;
			this.cbAttribute1.SelectedIndexChanged += new System.EventHandler(this.cbAttribute1_SelectedIndexChanged);
			// 
			// btSave
			// 
			this.btSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btSave.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btSave.Location = new System.Drawing.Point(304, 144);
			this.btSave.Name = "btSave";
			this.btSave.Size = new System.Drawing.Size(72, 23);
			this.btSave.TabIndex = 0;
			this.btSave.Text = "Add";
			// 
			// btCancel
			// 
			this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.Location = new System.Drawing.Point(384, 144);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new System.Drawing.Size(72, 23);
			this.btCancel.TabIndex = 1;
			this.btCancel.Text = "Cancel";
			// 
			// cbAttribute2
			// 
			this.cbAttribute2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.cbAttribute2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbAttribute2.Location = new System.Drawing.Point(8, 56);
			this.cbAttribute2.MaxDropDownItems = 50;
			this.cbAttribute2.Name = "cbAttribute2";
			this.cbAttribute2.Size = new System.Drawing.Size(460, 21);
			this.cbAttribute2.TabIndex = 4;
			this.cbAttribute2.SelectedIndexChanged += new System.EventHandler(this.cbAttribute2_SelectedIndexChanged);
			// 
			// lblInteractsWith
			// 
			this.lblInteractsWith.Location = new System.Drawing.Point(16, 36);
			this.lblInteractsWith.Name = "lblInteractsWith";
			this.lblInteractsWith.Size = new System.Drawing.Size(100, 16);
			this.lblInteractsWith.TabIndex = 3;
			this.lblInteractsWith.Text = "interacts with";
			// 
			// lblSummary
			// 
			this.lblSummary.ForeColor = System.Drawing.Color.Blue;
			this.lblSummary.Location = new System.Drawing.Point(8, 88);
			this.lblSummary.Name = "lblSummary";
			this.lblSummary.Size = new System.Drawing.Size(460, 32);
			this.lblSummary.TabIndex = 5;
			this.lblSummary.Text = "The resulting interaction (x levels x y levels) will create xy interaction term(s" +
				").";
			// 
			// FormAddEditInteraction
			// 
			this.AcceptButton = this.btSave;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btCancel;
			this.ClientSize = new System.Drawing.Size(474, 176);
			this.Controls.Add(this.lblSummary);
			this.Controls.Add(this.lblInteractsWith);
			this.Controls.Add(this.cbAttribute2);
			this.Controls.Add(this.btCancel);
			this.Controls.Add(this.btSave);
			this.Controls.Add(this.cbAttribute1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormAddEditInteraction";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Add Interaction";
			this.Load += new System.EventHandler(this.FormAddEditConstraint_Load);
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.FormAddEditInteraction_KeyUp);
			this.ResumeLayout(false);

		}

		//////////////////// Message Handlers
				
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void FormAddEditConstraint_Load(object sender, System.EventArgs e)
		{	
			CreateAttributeList();

			// Load variables
			this.cbAttribute1.Items.AddRange(astrVariables);
			this.cbAttribute2.Items.AddRange(astrVariables);

			// Set UI
			if (!bEditMode)
			{
				this.Text = "Add Interaction";
                this.btSave.Text = "Add";
				// Add mode starts with nothing chosen in the first box, which keeps the second box
				// and Save disabled.
				this.cbAttribute1.SelectedIndex = -1;
			}
			else
			{
				this.Text = "Edit Interaction";
                this.btSave.Text = "Save";			
				// An out-of-range index leaves both boxes unselected rather than throwing.
				if (iEditIdx >= 0 && iEditIdx < IProject.AttributeInfo.InteractionCount)
				{
					int iIndex1 = 0, iIndex2 = 0;
					IProject.AttributeInfo.GetInteraction(iEditIdx, ref iIndex1, ref iIndex2);
					this.cbAttribute1.SelectedIndex = AttToIdx(iIndex1);
					this.cbAttribute2.SelectedIndex = AttToIdx(iIndex2);
				}
			}

			// Called directly because assigning a SelectedIndex that does not change raises no
			// event, and the enabled state and summary text still need setting.
			cbAttribute1_SelectedIndexChanged(this, EventArgs.Empty);
		}	

		private void cbAttribute1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (this.cbAttribute1.SelectedIndex > -1)
			{
				this.cbAttribute2.Enabled = true;
				// Both boxes hold identical item lists, so equal positions mean the same
				// attribute, which cannot interact with itself.
				this.btSave.Enabled = (this.cbAttribute2.SelectedIndex > -1 && this.cbAttribute1.SelectedIndex != this.cbAttribute2.SelectedIndex);
				if (this.btSave.Enabled)
				{
					int iLevels1 = 1;
					// Only PartWorth attributes count their levels; any other coding counts as one
					// level. For example, PartWorth with 3 levels times Linear gives 3 x 1 = 3
					// terms.
					if (IProject.AttributeInfo.GetAttributeCodingMethod(this.Attribute1) == AttributeCodingMethod.PartWorth)
					{
						iLevels1 = IProject.AttributeInfo.GetAttributeLevelCount(this.Attribute1);
					}
					int iLevels2 = 1;
					if (IProject.AttributeInfo.GetAttributeCodingMethod(this.Attribute2) == AttributeCodingMethod.PartWorth)
					{
						iLevels2 = IProject.AttributeInfo.GetAttributeLevelCount(this.Attribute2);
					}                   
					this.lblSummary.Text = string.Format(strSummary, iLevels1, iLevels2, iLevels1 * iLevels2);
				}
				else
				{
					this.lblSummary.Text = string.Empty;
				}
			}
			else
			{
				this.cbAttribute2.Enabled = false;
				this.btSave.Enabled = false;
				this.lblSummary.Text = string.Empty;
			}			
		}

		private void cbAttribute2_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Unlike the first box's handler, this one leaves cbAttribute2 enabled and only
			// recomputes Save and the summary.
			this.btSave.Enabled = (this.cbAttribute1.SelectedIndex > -1 && this.cbAttribute2.SelectedIndex > -1 && this.cbAttribute1.SelectedIndex != this.cbAttribute2.SelectedIndex);
			if (this.btSave.Enabled)
			{
				int iLevels1 = 1;
				if (IProject.AttributeInfo.GetAttributeCodingMethod(this.Attribute1) == AttributeCodingMethod.PartWorth)
				{
					iLevels1 = IProject.AttributeInfo.GetAttributeLevelCount(this.Attribute1);
				}
				int iLevels2 = 1;
				if (IProject.AttributeInfo.GetAttributeCodingMethod(this.Attribute2) == AttributeCodingMethod.PartWorth)
				{
					iLevels2 = IProject.AttributeInfo.GetAttributeLevelCount(this.Attribute2);
				}
				this.lblSummary.Text = string.Format(strSummary, iLevels1, iLevels2, iLevels1 * iLevels2);
			}
			else
			{
				this.lblSummary.Text = string.Empty;
			}
		}
		
		/// <summary>
		/// Converts an attribute index to an attribute number (ID), excluding the attributes
		/// that do not belong in the hierarchical decomposition.
		/// </summary>
		/// <param name="iIdx">The attribute index</param>
		/// <returns>The attribute number (index)</returns>
		private int IdxToAtt(int iIdx)
		{
			int iAtts = IProject.AttributeInfo.AttributeCount;
			for (int i=0; i<iAtts; i++)
			{
				// This is a linear search over all attributes for the one mapped to this position.
				// Excluded attributes map to -1, so they never match a real selection.
				if (AttToIdx(i) == iIdx) return i;
			}
			return -1;
		}
		/// <summary>
		/// Converts an attribute number (ID) to an attribute index, excluding the attributes
		/// that do not belong in the hierarchical decomposition.
		/// </summary>
		private int AttToIdx(int iAtt)
		{
			// An Excluded attribute yields -1, and assigning that as SelectedIndex clears the
			// selection.
			return aiAttributeIndices[iAtt];
		}
		/// <summary>
		/// Retrieves an list of strings of the attributes in the project, and also
		/// creates an array that equates att. nums. (IDs) to attribute indices that do
		/// not include the attributes that do not belong in the hierarchical decomposition.
		/// </summary>
		private void CreateAttributeList()
		{
			int iAttributes = IProject.AttributeInfo.AttributeCount;

			aiAttributeIndices = new int[iAttributes];
			ArrayList aAttributes = new ArrayList();
			int j=0;
			for (int i=0; i<iAttributes; i++)
			{
				string strLabel = IProject.AttributeInfo.GetAttributeLabel(i);
				AttributeCodingMethod iCodingMethod = default(AttributeCodingMethod);
				switch (iCodingMethod = IProject.AttributeInfo.GetAttributeCodingMethod(i))
				{
					case AttributeCodingMethod.PartWorth:
						int iLevels = IProject.AttributeInfo.GetAttributeLevelCount(i);
						aAttributes.Add(String.Format("{0} [{1}, {2} levels]", strLabel, iCodingMethod.ToDescription(), iLevels));
                        // j advances only for listed attributes, so positions stay contiguous. For
                        // example, codings [PartWorth, Excluded, Linear] give indices [0, -1, 1]
                        // and two list entries.
                        aiAttributeIndices[i] = j++;
						break;
					case AttributeCodingMethod.Linear:
					case AttributeCodingMethod.UserSpecified:
						aAttributes.Add(String.Format("{0} [{1}]", strLabel, iCodingMethod.ToDescription()));
                        aiAttributeIndices[i] = j++;
						break;
					case AttributeCodingMethod.Excluded:
						// Excluded attributes get no list entry and so cannot be chosen for an
						// interaction.
						aiAttributeIndices[i] = -1;
						break;
				}
			}
            
			astrVariables = new string[aAttributes.Count];
			// The entries are copied into a string array so the Load handler can pass them to both
			// combo boxes' AddRange.
			aAttributes.CopyTo(astrVariables);
		}

		private void FormAddEditInteraction_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// KeyPreview is set in InitializeComponent, so F1 reaches this handler even when a
			// combo box has focus.
			if (e.KeyCode == Keys.F1)
			{
				CBCHBApplication.ShowHelpTopic("tabPageAttributes");
				e.Handled = true;
			}
		}
	}
}
