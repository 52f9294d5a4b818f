namespace CBCHBWin
{
    partial class FormAddConstraint
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.btSave = new System.Windows.Forms.Button();
            this.btCancel = new System.Windows.Forms.Button();
            this.listBoxSelectAttribute = new System.Windows.Forms.ListBox();
            this.lblSelectAttribute = new System.Windows.Forms.Label();
            this.lblSelectOption = new System.Windows.Forms.Label();
            this.listBoxSelectOption = new System.Windows.Forms.ListBox();
            this.listBoxSelectLevel2 = new System.Windows.Forms.ListBox();
            this.lblSummary = new System.Windows.Forms.Label();
            this.toolTipText = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // btSave
            // 
            this.btSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btSave.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btSave.Location = new System.Drawing.Point(488, 308);
            this.btSave.Name = "btSave";
            this.btSave.Size = new System.Drawing.Size(72, 23);
            this.btSave.TabIndex = 0;
            this.btSave.Text = "Add";
            this.btSave.Click += new System.EventHandler(this.btSave_Click);
            // 
            // btCancel
            // 
            this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancel.Location = new System.Drawing.Point(568, 308);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(72, 23);
            this.btCancel.TabIndex = 1;
            this.btCancel.Text = "Cancel";
            // 
            // listBoxSelectAttribute
            // 
            this.listBoxSelectAttribute.HorizontalScrollbar = true;
            this.listBoxSelectAttribute.Location = new System.Drawing.Point(8, 24);
            this.listBoxSelectAttribute.Name = "listBoxSelectAttribute";
            this.listBoxSelectAttribute.Size = new System.Drawing.Size(212, 264);
            this.listBoxSelectAttribute.TabIndex = 4;
            this.listBoxSelectAttribute.SelectedIndexChanged += new System.EventHandler(this.listBoxSelectAttribute_SelectedIndexChanged);
            // 
            // lblSelectAttribute
            // 
            this.lblSelectAttribute.Location = new System.Drawing.Point(8, 8);
            this.lblSelectAttribute.Name = "lblSelectAttribute";
            this.lblSelectAttribute.Size = new System.Drawing.Size(160, 16);
            this.lblSelectAttribute.TabIndex = 2;
            this.lblSelectAttribute.Text = "Select Attribute";
            // 
            // lblSelectOption
            // 
            this.lblSelectOption.Location = new System.Drawing.Point(224, 8);
            this.lblSelectOption.Name = "lblSelectOption";
            this.lblSelectOption.Size = new System.Drawing.Size(160, 16);
            this.lblSelectOption.TabIndex = 3;
            this.lblSelectOption.Text = "Options";
            // 
            // listBoxSelectOption
            // 
            this.listBoxSelectOption.Enabled = false;
            this.listBoxSelectOption.HorizontalScrollbar = true;
            this.listBoxSelectOption.Items.AddRange(new object[] {
                                                                     "No attribute is selected"});
            this.listBoxSelectOption.Location = new System.Drawing.Point(224, 24);
            this.listBoxSelectOption.Name = "listBoxSelectOption";
            this.listBoxSelectOption.Size = new System.Drawing.Size(212, 264);
            this.listBoxSelectOption.TabIndex = 5;
            this.listBoxSelectOption.SelectedIndexChanged += new System.EventHandler(this.listBoxSelectOption_SelectedIndexChanged);
            // 
            // listBoxSelectLevel2
            // 
            this.listBoxSelectLevel2.Enabled = false;
            this.listBoxSelectLevel2.HorizontalScrollbar = true;
            this.listBoxSelectLevel2.Items.AddRange(new object[] {
                                                                     "Not available for current option"});
            this.listBoxSelectLevel2.Location = new System.Drawing.Point(440, 24);
            this.listBoxSelectLevel2.Name = "listBoxSelectLevel2";
            this.listBoxSelectLevel2.Size = new System.Drawing.Size(212, 264);
            this.listBoxSelectLevel2.TabIndex = 6;
            this.listBoxSelectLevel2.SelectedIndexChanged += new System.EventHandler(this.listBoxSelectLevel2_SelectedIndexChanged);
            // 
            // lblSummary
            // 
            this.lblSummary.ForeColor = System.Drawing.Color.Blue;
            this.lblSummary.Location = new System.Drawing.Point(8, 296);
            this.lblSummary.Name = "lblSummary";
            this.lblSummary.Size = new System.Drawing.Size(344, 40);
            this.lblSummary.TabIndex = 7;
            this.lblSummary.Text = "This will create xx constraints for this attribute.  This test must be very long" +
                " so that we can test the length of text that can fit into this label control.";
            // 
            // FormAddConstraint
            // 
            this.AcceptButton = this.btSave;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.btCancel;
            this.ClientSize = new System.Drawing.Size(658, 340);
            this.Controls.Add(this.lblSummary);
            this.Controls.Add(this.listBoxSelectLevel2);
            this.Controls.Add(this.listBoxSelectOption);
            this.Controls.Add(this.lblSelectOption);
            this.Controls.Add(this.lblSelectAttribute);
            this.Controls.Add(this.listBoxSelectAttribute);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.btSave);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormAddConstraint";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Add Constraint";
            this.Load += new System.EventHandler(this.FormAddEditConstraint_Load);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.FormAddConstraint_KeyUp);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
