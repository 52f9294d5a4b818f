namespace BRASATEC.Forms.Controls.CBC.HB
{
    partial class AdvancedSettingsView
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupAlpha = new BRASATEC.Forms.Controls.GroupPanel();
            this.viewAlphaMatrix = new BRASATEC.Forms.Controls.AlphaMatrixView();
            this.groupCovMatrix = new BRASATEC.Forms.Controls.GroupPanel();
            this.ckpCustomPriorCov = new BRASATEC.Forms.Controls.CheckBoxPanel();
            this.viewPriorCovMatrix = new BRASATEC.Forms.Controls.PriorCovarianceMatrixView();
            this.panelCovMatrix = new System.Windows.Forms.Panel();
            this.numPriorDegreesOfFreedom = new BRASATEC.Forms.Controls.NumberSetting();
            this.numPriorVariance = new BRASATEC.Forms.Controls.NumberSetting();
            this.groupAlpha.SuspendLayout();
            this.groupCovMatrix.SuspendLayout();
            this.ckpCustomPriorCov.SuspendLayout();
            this.panelCovMatrix.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupAlpha
            // 
            this.groupAlpha.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.groupAlpha.BackColor = System.Drawing.SystemColors.Window;
            this.groupAlpha.Controls.Add(this.viewAlphaMatrix);
            this.groupAlpha.EndColor = System.Drawing.SystemColors.ControlLightLight;
            this.groupAlpha.Location = new System.Drawing.Point(0, 505);
            this.groupAlpha.Margin = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.groupAlpha.Name = "groupAlpha";
            this.groupAlpha.Padding = new System.Windows.Forms.Padding(0, 20, 0, 0);
            this.groupAlpha.Size = new System.Drawing.Size(580, 870);
            this.groupAlpha.StartColor = System.Drawing.SystemColors.Control;
            this.groupAlpha.TabIndex = 1;
            this.groupAlpha.TabStop = false;
            this.groupAlpha.Text = "Alpha Matrix";
            // 
            // viewAlphaMatrix
            // 
            this.viewAlphaMatrix.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.viewAlphaMatrix.CovariatesClosed = false;
            this.viewAlphaMatrix.Location = new System.Drawing.Point(0, 20);
            this.viewAlphaMatrix.Margin = new System.Windows.Forms.Padding(0);
            this.viewAlphaMatrix.Name = "viewAlphaMatrix";
            this.viewAlphaMatrix.PriorAlphaClosed = false;
            this.viewAlphaMatrix.Size = new System.Drawing.Size(580, 850);
            this.viewAlphaMatrix.TabIndex = 0;
            this.viewAlphaMatrix.HeightChanged += new BRASATEC.Forms.HeightChangedHandler(this.viewAlphaMatrix_HeightChanged);
            this.viewAlphaMatrix.RefreshCovariates += new System.EventHandler(this.viewAlphaMatrix_RefreshCovariates);
            // 
            // groupCovMatrix
            // 
            this.groupCovMatrix.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.groupCovMatrix.BackColor = System.Drawing.SystemColors.Window;
            this.groupCovMatrix.Controls.Add(this.ckpCustomPriorCov);
            this.groupCovMatrix.Controls.Add(this.panelCovMatrix);
            this.groupCovMatrix.EndColor = System.Drawing.SystemColors.ControlLightLight;
            this.groupCovMatrix.Location = new System.Drawing.Point(0, 0);
            this.groupCovMatrix.Margin = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.groupCovMatrix.Name = "groupCovMatrix";
            this.groupCovMatrix.Padding = new System.Windows.Forms.Padding(0, 20, 0, 0);
            this.groupCovMatrix.Size = new System.Drawing.Size(580, 500);
            this.groupCovMatrix.StartColor = System.Drawing.SystemColors.Control;
            this.groupCovMatrix.TabIndex = 0;
            this.groupCovMatrix.TabStop = false;
            this.groupCovMatrix.Text = "Covariance Matrix";
            this.groupCovMatrix.SizeChanged += new System.EventHandler(this.groupCovMatrix_SizeChanged);
            // 
            // ckpCustomPriorCov
            // 
            this.ckpCustomPriorCov.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.ckpCustomPriorCov.BackColor = System.Drawing.SystemColors.Window;
            this.ckpCustomPriorCov.ButtonAlignment = System.Windows.Forms.VisualStyles.ContentAlignment.Center;
            this.ckpCustomPriorCov.CloseGlyphAlignment = System.Windows.Forms.VisualStyles.ContentAlignment.Center;
            this.ckpCustomPriorCov.Controls.Add(this.viewPriorCovMatrix);
            this.ckpCustomPriorCov.HeaderEndColor = System.Drawing.SystemColors.ControlLightLight;
            this.ckpCustomPriorCov.HeaderStartColor = System.Drawing.SystemColors.Control;
            this.ckpCustomPriorCov.HeaderTextAlignment = System.Windows.Forms.VisualStyles.ContentAlignment.Left;
            this.ckpCustomPriorCov.Location = new System.Drawing.Point(0, 78);
            this.ckpCustomPriorCov.Name = "ckpCustomPriorCov";
            this.ckpCustomPriorCov.Size = new System.Drawing.Size(580, 422);
            this.ckpCustomPriorCov.TabIndex = 1;
            this.ckpCustomPriorCov.TabStop = false;
            this.ckpCustomPriorCov.Text = "Use a custom prior covariance matrix";
            this.ckpCustomPriorCov.HeightChanged += new BRASATEC.Forms.HeightChangedHandler(this.ckpCustomPriorCov_HeightChanged);
            // 
            // viewPriorCovMatrix
            // 
            this.viewPriorCovMatrix.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.viewPriorCovMatrix.IsSymmetric = true;
            this.viewPriorCovMatrix.Location = new System.Drawing.Point(0, 19);
            this.viewPriorCovMatrix.Name = "viewPriorCovMatrix";
            this.viewPriorCovMatrix.Size = new System.Drawing.Size(580, 403);
            this.viewPriorCovMatrix.TabIndex = 0;
            this.viewPriorCovMatrix.Text = "Prior Covariance Matrix";
            this.viewPriorCovMatrix.VariableText = "Parameters";
            // 
            // panelCovMatrix
            // 
            this.panelCovMatrix.Controls.Add(this.numPriorDegreesOfFreedom);
            this.panelCovMatrix.Controls.Add(this.numPriorVariance);
            this.panelCovMatrix.Location = new System.Drawing.Point(0, 20);
            this.panelCovMatrix.Name = "panelCovMatrix";
            this.panelCovMatrix.Padding = new System.Windows.Forms.Padding(3);
            this.panelCovMatrix.Size = new System.Drawing.Size(400, 57);
            this.panelCovMatrix.TabIndex = 0;
            // 
            // numPriorDegreesOfFreedom
            // 
            this.numPriorDegreesOfFreedom.AllowDecimal = false;
            this.numPriorDegreesOfFreedom.AllowNegative = false;
            this.numPriorDegreesOfFreedom.Default = 2D;
            this.numPriorDegreesOfFreedom.ErrorColor = System.Drawing.Color.Red;
            this.numPriorDegreesOfFreedom.Location = new System.Drawing.Point(6, 6);
            this.numPriorDegreesOfFreedom.Max = 0D;
            this.numPriorDegreesOfFreedom.Min = 0D;
            this.numPriorDegreesOfFreedom.Name = "numPriorDegreesOfFreedom";
            this.numPriorDegreesOfFreedom.NumberFieldAlign = BRASATEC.Forms.Controls.NumberSetting.NumberFieldAlignment.Right;
            this.numPriorDegreesOfFreedom.NumberFieldWidth = 80;
            this.numPriorDegreesOfFreedom.OutOfRangeText = "This value must be between {0} and {1}.";
            this.numPriorDegreesOfFreedom.Size = new System.Drawing.Size(388, 20);
            this.numPriorDegreesOfFreedom.TabIndex = 0;
            this.numPriorDegreesOfFreedom.Text = "Prior degrees of freedom";
            this.numPriorDegreesOfFreedom.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.numPriorDegreesOfFreedom.TextColor = System.Drawing.SystemColors.ControlText;
            this.numPriorDegreesOfFreedom.Value = 0D;
            // 
            // numPriorVariance
            // 
            this.numPriorVariance.AllowDecimal = true;
            this.numPriorVariance.AllowNegative = false;
            this.numPriorVariance.Default = 2D;
            this.numPriorVariance.ErrorColor = System.Drawing.Color.Red;
            this.numPriorVariance.Location = new System.Drawing.Point(6, 32);
            this.numPriorVariance.Max = 0D;
            this.numPriorVariance.Min = 0D;
            this.numPriorVariance.Name = "numPriorVariance";
            this.numPriorVariance.NumberFieldAlign = BRASATEC.Forms.Controls.NumberSetting.NumberFieldAlignment.Right;
            this.numPriorVariance.NumberFieldWidth = 80;
            this.numPriorVariance.OutOfRangeText = "This value must be between {0} and {1}.";
            this.numPriorVariance.Size = new System.Drawing.Size(388, 20);
            this.numPriorVariance.TabIndex = 1;
            this.numPriorVariance.Text = "Prior variance";
            this.numPriorVariance.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.numPriorVariance.TextColor = System.Drawing.SystemColors.ControlText;
            this.numPriorVariance.Value = 2D;
            this.numPriorVariance.ValueChanged += new System.EventHandler(this.numPriorVariance_ValueChanged);
            // 
            // AdvancedSettingsView
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.AutoScroll = true;
            this.Controls.Add(this.groupCovMatrix);
            this.Controls.Add(this.groupAlpha);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "AdvancedSettingsView";
            this.Size = new System.Drawing.Size(580, 1375);
            this.groupAlpha.ResumeLayout(false);
            this.groupCovMatrix.ResumeLayout(false);
            this.ckpCustomPriorCov.ResumeLayout(false);
            this.panelCovMatrix.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private BRASATEC.Forms.Controls.NumberSetting numPriorDegreesOfFreedom;
        private BRASATEC.Forms.Controls.NumberSetting numPriorVariance;
        private BRASATEC.Forms.Controls.GroupPanel groupCovMatrix;
        private System.Windows.Forms.Panel panelCovMatrix;
        private BRASATEC.Forms.Controls.GroupPanel groupAlpha;
        private BRASATEC.Forms.Controls.PriorCovarianceMatrixView viewPriorCovMatrix;
        private BRASATEC.Forms.Controls.CheckBoxPanel ckpCustomPriorCov;
        private BRASATEC.Forms.Controls.AlphaMatrixView viewAlphaMatrix;
    }
}
