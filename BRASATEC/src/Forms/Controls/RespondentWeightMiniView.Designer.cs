namespace BRASATEC.Forms.Controls
{
  partial class RespondentWeightMiniView
  {
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    private void InitializeComponent()
    {
      this.lblVariable = new System.Windows.Forms.Label();
      this.cbVariable = new System.Windows.Forms.ComboBox();
      this.SuspendLayout();
      // 
      // lblVariable
      // 
      this.lblVariable.AutoSize = true;
      this.lblVariable.Location = new System.Drawing.Point(3, 3);
      this.lblVariable.Name = "lblVariable";
      this.lblVariable.Size = new System.Drawing.Size(95, 13);
      this.lblVariable.TabIndex = 0;
      this.lblVariable.Text = "Weighting variable";
      // 
      // cbVariable
      // 
      this.cbVariable.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.cbVariable.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbVariable.FormattingEnabled = true;
      this.cbVariable.Location = new System.Drawing.Point(104, 0);
      this.cbVariable.Name = "cbVariable";
      this.cbVariable.Size = new System.Drawing.Size(296, 21);
      this.cbVariable.TabIndex = 1;
      this.cbVariable.SelectedIndexChanged += new System.EventHandler(this.cbVariable_SelectedIndexChanged);
      // 
      // RespondentWeightMiniView
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
      this.Controls.Add(this.cbVariable);
      this.Controls.Add(this.lblVariable);
      this.Name = "RespondentWeightMiniView";
      this.Size = new System.Drawing.Size(400, 21);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion

    private System.Windows.Forms.Label lblVariable;
    private System.Windows.Forms.ComboBox cbVariable;
  }
}
