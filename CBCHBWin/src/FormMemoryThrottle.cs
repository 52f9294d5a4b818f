/*
 * Lets the user pick, on three track bars, a byte-size limit below which the data file, the
 * current betas file and the cumulative betas file may be held in memory. Every track bar's Scroll
 * handler rewrites its own label from the bar's value. A 5-second timer refreshes a line showing
 * total and available physical memory, read from /proc/meminfo. Load runs all four handlers once
 * so every label is filled. Callers set the three size properties before showing the dialog and
 * read them back after it closes with OK.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using CBCHBWin.CBCHBCommon;

/////////////////////////////////////////////////////////////////////////////
// FormMemoryThrottle dialog

namespace CBCHBWin
{
    /// <summary>
    /// OK and Cancel close the dialog only through their DialogResult values, so nothing is stored
    /// until the caller reads the properties.
    /// </summary>
    public class FormMemoryThrottle : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Button btCancel;
        private System.Windows.Forms.Button btOK;
        private System.Windows.Forms.Label lblDataFile;
        private System.Windows.Forms.TrackBar trackBarDataFile;
        private System.Windows.Forms.Label lblAvailMem;
        /// <summary>
        /// The timer is created inside components and starts enabled, so it ticks as soon as the
        /// form runs and is disposed together with the form.
        /// </summary>
        private System.Windows.Forms.Timer timerMem;
        private System.Windows.Forms.TrackBar trackBarCurFile;
        private System.Windows.Forms.Label lblCurFile;
        private System.Windows.Forms.TrackBar trackBarCumFile;
        private System.Windows.Forms.Label lblCumFile;
        
        /// <summary>
        /// This container holds the timer, and Dispose releases it.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #region Win32 Access Members

        /// <summary>
        /// Field order and widths must match the native MEMORYSTATUSEX exactly. The struct is laid
        /// out sequentially, so adding, removing or reordering fields shifts every value after
        /// them.
        /// </summary>
        private struct MEMORYSTATUSEX
        {
            public UInt32 dwLength;
            public UInt32 dwMemoryLoad;
            public UInt64 ullTotalPhys;
            public UInt64 ullAvailPhys;
            public UInt64 ullTotalPageFile;
            public UInt64 ullAvailPageFile;
            public UInt64 ullTotalVirtual;
            public UInt64 ullAvailVirtual;
            public UInt64 ullAvailExtendedVirtual;
        }

        // Declare GlobalMemoryStatusEx in a way that can easily
        // be called from C#
        [DllImport("kernel32.dll")]
        private static extern bool GlobalMemoryStatusEx(ref MEMORYSTATUSEX memoryStatus);

        /// <summary>
        /// Fills the total and available physical memory from /proc/meminfo, where
        /// GlobalMemoryStatusEx is not to be had; the values there are in kB.
        /// </summary>
        private static void ReadMemoryStatus(ref MEMORYSTATUSEX memoryStatus)
        {
            foreach (string line in System.IO.File.ReadAllLines("/proc/meminfo"))
            {
                // Splitting on both ':' and ' ' with empty entries removed turns "MemTotal:
                // 16384 kB" into ["MemTotal", "16384", "kB"], so parts[1] is the number alone.
                string[] parts = line.Split(new char[] { ':', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                // Only the two named keys are used, and every other line is skipped. For example,
                // MemTotal 16384 kB gives 16384 × 1024 = 16777216 bytes.
                if (parts[0] == "MemTotal")
                    memoryStatus.ullTotalPhys = UInt64.Parse(parts[1]) * 1024;
                else if (parts[0] == "MemAvailable")
                    memoryStatus.ullAvailPhys = UInt64.Parse(parts[1]) * 1024;
            }
        }

        #endregion

        #region Public Exposed Properties

        /// <summary>
        /// The value is in bytes, from 1 up to 1073741824 (1024MB), moved in 64MB steps. 1 means
        /// the file always stays on disk. The TrackBar setter throws for values outside that range.
        /// </summary>
        public int DataFileSize
        {
            get
            {
                return trackBarDataFile.Value;
            }
            set
            {
                trackBarDataFile.Value = value;
            }
        }

        /// <summary>
        /// This uses the same byte scale as DataFileSize: 1 to 1073741824 in 64MB steps, with 1
        /// shown as "Always keep on disk". A value outside that range makes the setter throw.
        /// </summary>
        public int CurBetasFileSize
        {
            get
            {
                return trackBarCurFile.Value;
            }
            set
            {
                trackBarCurFile.Value = value;
            }
        }


        /// <summary>
        /// This has the same range, steps and meaning of 1 as the other two sizes.
        /// </summary>
        public int CumBetasFileSize
        {
            get
            {
                return trackBarCumFile.Value;
            }
            set
            {
                trackBarCumFile.Value = value;
            }
        }

        #endregion

        #region Constructors, Destructors, and Cleanup
        public FormMemoryThrottle()
        {
            InitializeComponent();
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.btCancel = new System.Windows.Forms.Button();
            this.btOK = new System.Windows.Forms.Button();
            this.lblDataFile = new System.Windows.Forms.Label();
            this.trackBarDataFile = new System.Windows.Forms.TrackBar();
            this.lblAvailMem = new System.Windows.Forms.Label();
            this.timerMem = new System.Windows.Forms.Timer(this.components);
            this.trackBarCurFile = new System.Windows.Forms.TrackBar();
            this.lblCurFile = new System.Windows.Forms.Label();
            this.trackBarCumFile = new System.Windows.Forms.TrackBar();
            this.lblCumFile = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarDataFile)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarCurFile)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarCumFile)).BeginInit();
            this.SuspendLayout();
            // 
            // btCancel
            // 
            this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancel.Location = new System.Drawing.Point(360, 252);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(72, 23);
            this.btCancel.TabIndex = 1;
            this.btCancel.Text = "Cancel";
            // 
            // btOK
            // 
            this.btOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btOK.Location = new System.Drawing.Point(280, 252);
            this.btOK.Name = "btOK";
            this.btOK.Size = new System.Drawing.Size(72, 23);
            this.btOK.TabIndex = 0;
            this.btOK.Text = "OK";
            // 
            // lblDataFile
            // 
            this.lblDataFile.Location = new System.Drawing.Point(8, 8);
            this.lblDataFile.Name = "lblDataFile";
            this.lblDataFile.Size = new System.Drawing.Size(436, 16);
            this.lblDataFile.TabIndex = 3;
            this.lblDataFile.Text = "Data File";
            // 
            // trackBarDataFile
            // 
            this.trackBarDataFile.LargeChange = 67108864;
            this.trackBarDataFile.Location = new System.Drawing.Point(8, 28);
            this.trackBarDataFile.Maximum = 1073741824;
            this.trackBarDataFile.Minimum = 1;
            this.trackBarDataFile.Name = "trackBarDataFile";
            this.trackBarDataFile.Size = new System.Drawing.Size(436, 45);
            this.trackBarDataFile.SmallChange = 67108864;
            this.trackBarDataFile.TabIndex = 4;
            this.trackBarDataFile.TickFrequency = 67108864;
            this.trackBarDataFile.TickStyle = System.Windows.Forms.TickStyle.TopLeft;
            this.trackBarDataFile.Value = 1;
            this.trackBarDataFile.Scroll += new System.EventHandler(this.trackBarDataFile_Scroll);
            // 
            // lblAvailMem
            // 
            this.lblAvailMem.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
            this.lblAvailMem.Location = new System.Drawing.Point(4, 259);
            this.lblAvailMem.Name = "lblAvailMem";
            this.lblAvailMem.Size = new System.Drawing.Size(260, 16);
            this.lblAvailMem.TabIndex = 2;
            this.lblAvailMem.Text = "Available Memory:";
            this.lblAvailMem.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // timerMem
            // 
            this.timerMem.Enabled = true;
            this.timerMem.Interval = 5000;
            this.timerMem.Tick += new System.EventHandler(this.timerMem_Tick);
            // 
            // trackBarCurFile
            // 
            this.trackBarCurFile.LargeChange = 67108864;
            this.trackBarCurFile.Location = new System.Drawing.Point(7, 108);
            this.trackBarCurFile.Maximum = 1073741824;
            this.trackBarCurFile.Minimum = 1;
            this.trackBarCurFile.Name = "trackBarCurFile";
            this.trackBarCurFile.Size = new System.Drawing.Size(436, 45);
            this.trackBarCurFile.SmallChange = 67108864;
            this.trackBarCurFile.TabIndex = 6;
            this.trackBarCurFile.TickFrequency = 67108864;
            this.trackBarCurFile.TickStyle = System.Windows.Forms.TickStyle.TopLeft;
            this.trackBarCurFile.Value = 1;
            this.trackBarCurFile.Scroll += new System.EventHandler(this.trackBarCurFile_Scroll);
            // 
            // lblCurFile
            // 
            this.lblCurFile.Location = new System.Drawing.Point(7, 88);
            this.lblCurFile.Name = "lblCurFile";
            this.lblCurFile.Size = new System.Drawing.Size(436, 16);
            this.lblCurFile.TabIndex = 5;
            this.lblCurFile.Text = "Current Betas File";
            // 
            // trackBarCumFile
            // 
            this.trackBarCumFile.LargeChange = 67108864;
            this.trackBarCumFile.Location = new System.Drawing.Point(8, 188);
            this.trackBarCumFile.Maximum = 1073741824;
            this.trackBarCumFile.Minimum = 1;
            this.trackBarCumFile.Name = "trackBarCumFile";
            this.trackBarCumFile.Size = new System.Drawing.Size(436, 45);
            this.trackBarCumFile.SmallChange = 67108864;
            this.trackBarCumFile.TabIndex = 8;
            this.trackBarCumFile.TickFrequency = 67108864;
            this.trackBarCumFile.TickStyle = System.Windows.Forms.TickStyle.TopLeft;
            this.trackBarCumFile.Value = 1;
            this.trackBarCumFile.Scroll += new System.EventHandler(this.trackBarCumFile_Scroll);
            // 
            // lblCumFile
            // 
            this.lblCumFile.Location = new System.Drawing.Point(8, 168);
            this.lblCumFile.Name = "lblCumFile";
            this.lblCumFile.Size = new System.Drawing.Size(436, 16);
            this.lblCumFile.TabIndex = 7;
            this.lblCumFile.Text = "Cumulative Betas File";
            // 
            // FormMemoryThrottle
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(450, 284);
            this.Controls.Add(this.trackBarCumFile);
            this.Controls.Add(this.lblCumFile);
            this.Controls.Add(this.trackBarCurFile);
            this.Controls.Add(this.lblCurFile);
            this.Controls.Add(this.lblAvailMem);
            this.Controls.Add(this.trackBarDataFile);
            this.Controls.Add(this.lblDataFile);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.btOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormMemoryThrottle";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Custom Memory Management";
            this.Load += new System.EventHandler(this.FormMemoryThrottle_Load);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.FormMemoryThrottle_KeyUp);
            ((System.ComponentModel.ISupportInitialize)(this.trackBarDataFile)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarCurFile)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarCumFile)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Disposing components also disposes the timer, so no further ticks reach labels that have
        /// already been disposed.
        /// </summary>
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

        #endregion

        #region Event handling

        /// <summary>
        /// The handlers are run once here so the labels show the initial values. Otherwise the
        /// memory line would stay blank until the first 5-second tick, and the file labels until
        /// the user scrolls.
        /// </summary>
        private void FormMemoryThrottle_Load(object sender, System.EventArgs e)
        {
            timerMem_Tick(this, EventArgs.Empty);
            trackBarDataFile_Scroll(this, EventArgs.Empty);
            trackBarCurFile_Scroll(this, EventArgs.Empty);
            trackBarCumFile_Scroll(this, EventArgs.Empty);
        }
        private void timerMem_Tick(object sender, System.EventArgs e)
        {
            MEMORYSTATUSEX mem = new MEMORYSTATUSEX();
            // The call reads dwLength as the structure's size in bytes, so it must be set first.
            // Two 4-byte fields plus seven 8-byte fields give 4 + 4 + 7 × 8 = 64.
            mem.dwLength = 64;
            // Only ullTotalPhys and ullAvailPhys are filled, and the other fields stay zero.
            // Integer division truncates the MB figures. For example, 16777216 bytes / 1048576 =
            // 16MB, and 1572864 bytes (1.5MB) shows as 1MB.
            ReadMemoryStatus(ref mem);
            // values in mem are in bytes, we want to display in megabytes:
            lblAvailMem.Text = String.Format("Memory: {0}MB Total, {1}MB Available",
                mem.ullTotalPhys / (1024 * 1024), mem.ullAvailPhys / (1024 * 1024));
        }

        private void trackBarDataFile_Scroll(object sender, System.EventArgs e)
        {
            string msg = "Always keep on disk";
            // Only the minimum of 1 means "keep on disk". Any larger value is shown in whole MB by
            // integer division, e.g. 134217728 / 1048576 = 128MB, and a value under 1MB would read
            // "0MB".
            if (trackBarDataFile.Value > 1)
            {
                msg = string.Format("Try to use memory if less than {0}MB", trackBarDataFile.Value / (1024 * 1024));
            }
            lblDataFile.Text = string.Format("Data File ({0})", msg);
        }

        private void trackBarCurFile_Scroll(object sender, System.EventArgs e)
        {
            string msg = "Always keep on disk";
            // This follows the same rule as the data file bar: only 1 reads as keep on disk, and
            // 67108864 shows as 64MB.
            if (trackBarCurFile.Value > 1)
            {
                msg = string.Format("Try to use memory if less than {0}MB", trackBarCurFile.Value / (1024 * 1024));
            }
            lblCurFile.Text = string.Format("Current Betas File ({0})", msg);
        }

        private void trackBarCumFile_Scroll(object sender, System.EventArgs e)
        {
            string msg = "Always keep on disk";
            // The same threshold and MB conversion apply to the cumulative file.
            if (trackBarCumFile.Value > 1)
            {
                msg = string.Format("Try to use memory if less than {0}MB", trackBarCumFile.Value / (1024 * 1024));
            }
            lblCumFile.Text = string.Format("Cumulative Betas File ({0})", msg);
        }

        private void FormMemoryThrottle_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // KeyPreview is on, so F1 reaches the form even when a track bar has focus.
            if (e.KeyCode == Keys.F1)
            {
                // Unlike FormConstraints, this form asks for a fixed topic name rather than
                // passing itself.
                CBCHBApplication.ShowHelpTopic("Introduction");
                e.Handled = true;
            }
        }

        #endregion
    }
}
