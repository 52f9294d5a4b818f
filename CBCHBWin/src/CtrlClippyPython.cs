/*
 * A picture fills this control with a yellow caption over it, and while the control is visible a
 * timer moves the caption to the next line of a fixed list every four seconds. Showing the control
 * restarts the list and the timer, and hiding it stops the timer.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace CBCHBWin
{
	public class CtrlClippyPython : System.Windows.Forms.UserControl
	{
		private PictureBox pictureBox1;
		private Label label1;
		private Timer timer1;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Index in astrLines of the caption last shown; it stays between 0 and Length-1.
		/// </summary>
		private int iIndex;

		private string[] astrLines = 
		{
			"It looks like your trying to do multivariate Logit?",
			"You should add lots of constraints for good results",
			"Make sure to exclude all but a few respondents",
			"Try using -1 as the number of iterations",
			"You should never save you're projects",
			"Some people wonder why Microsoft fired me",
			"I say it was all the internal politics",
			"Office people hate me, but XP people love that search dog",
			"Einstein was cool though, throwing fireworks and such",
			"Why not try a holiday in Sweden this year?",
			"See the lovely lakes",
			"The wonderful telephone system",
			"And many interesting furry animals",
			"Including the majestic moose",
			"A moose once bit my sister..."
		};

		public CtrlClippyPython()
		{
			// windows form designer support
			InitializeComponent();
		}

		/// <summary>
		/// clean up any resources being used
		/// </summary>
		protected override void Dispose ( bool disposing )
		{
			// The timer was created with components, so disposing components disposes the timer
			// too.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = 
				new System.Resources.ResourceManager(typeof(CtrlClippyPython));
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.label1 = new System.Windows.Forms.Label();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// pictureBox1
			// 
			this.pictureBox1.BackColor = System.Drawing.SystemColors.AppWorkspace;
			this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(0, 0);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(193, 169);
			this.pictureBox1.TabIndex = 0;
			this.pictureBox1.TabStop = false;
			// 
			// label1
			// 
			this.label1.BackColor = System.Drawing.Color.LightYellow;
			this.label1.Location = new System.Drawing.Point(12, 12);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(168, 44);
			this.label1.TabIndex = 1;
			this.label1.Text = "It looks like your trying to do multivariate Logit?";
			// 
			// timer1
			// 
			this.timer1.Enabled = false;
			this.timer1.Interval = 4000;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// CtrlClippyPython
			// 
			this.BackColor = System.Drawing.SystemColors.AppWorkspace;
			this.Controls.Add(this.label1);
			this.Controls.Add(this.pictureBox1);
			this.Name = "CtrlClippyPython";
			this.Size = new System.Drawing.Size(193, 169);
			this.VisibleChanged += new EventHandler(this.CtrlClippyPython_VisibleChanged);
			this.ResumeLayout(false);

		}
		// END of InitializeComponent

		private void timer1_Tick(object sender, System.EventArgs e)
		{
			// Pre-increment, then modulo, wraps the index: with 15 lines, index 14 becomes 15 % 15
			// = 0.
			this.iIndex = ++this.iIndex % astrLines.Length;
			this.label1.Text = astrLines[this.iIndex];
		}

		private void CtrlClippyPython_VisibleChanged(object sender, System.EventArgs e)
		{
			if ( this.Visible )
			{
				// The label is not rewritten here, so the old caption stays until the first tick,
				// which shows index 1.
				this.iIndex = 0;
				this.timer1.Enabled = true;
			}
			else
			{
				this.timer1.Enabled = false;
			}
		}
	}
}
