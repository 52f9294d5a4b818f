using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace BRASATEC.Forms.Controls
{
	/// <summary>
	/// A panel whose title is a check box on a gradient header. The button at the right of the
	/// header closes the panel to its header and opens it again, raising HeightChanged with the
	/// change in height.
	/// </summary>
	public class CheckBoxPanel : Panel
	{
		private const int iHeaderHeight = 19;
		private CheckBox checkBox = new CheckBox();
		private Button btClose = new Button();
		private Color crStart = SystemColors.Control;
		private Color crEnd = SystemColors.ControlLightLight;
		private int iOpenHeight;
		private int iTitleLeftMargin;
		private int iTitleRightPadding;
		private bool bClosed;

		public CheckBoxPanel()
		{
			SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
			checkBox.BackColor = Color.Transparent;
			checkBox.Location = new Point(0, 1);
			checkBox.Size = new Size(200, iHeaderHeight - 2);
			checkBox.CheckedChanged += (s, e) => { if (CheckedChanged != null) CheckedChanged(this, e); };
			btClose.FlatStyle = FlatStyle.Flat;
			btClose.FlatAppearance.BorderSize = 0;
			btClose.Size = new Size(iHeaderHeight, iHeaderHeight);
			btClose.Text = "-";
			btClose.Click += (s, e) => Closed = !Closed;
			Controls.Add(checkBox);
			Controls.Add(btClose);
			LayoutHeader();
		}

		public event EventHandler CheckedChanged;
		public event HeightChangedHandler HeightChanged;

		public bool Checked { get { return checkBox.Checked; } set { checkBox.Checked = value; } }

		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public override string Text { get { return checkBox.Text; } set { checkBox.Text = value; } }

		public Color HeaderStartColor { get { return crStart; } set { crStart = value; Invalidate(); } }
		public Color HeaderEndColor { get { return crEnd; } set { crEnd = value; Invalidate(); } }
		/// <summary>
		/// The width of the check box title.
		/// </summary>
		public int TitleWidth { get { return checkBox.Width; } set { checkBox.Width = value; LayoutHeader(); } }
		/// <summary>
		/// The room kept at the right of the title, where the close button sits.
		/// </summary>
		public int TitleRightPadding { get { return iTitleRightPadding; } set { iTitleRightPadding = value; LayoutHeader(); } }
		public int TitleLeftMargin { get { return iTitleLeftMargin; } set { iTitleLeftMargin = value; LayoutHeader(); } }

		/// <summary>
		/// A closed panel shows only its header.
		/// </summary>
		public bool Closed
		{
			get { return bClosed; }
			set
			{
				if (value == bClosed)
					return;
				bClosed = value;
				int iOldHeight = Height;
				if (bClosed)
				{
					iOpenHeight = Height;
					Height = iHeaderHeight;
				}
				else
					Height = Math.Max(iOpenHeight, iHeaderHeight);
				btClose.Text = bClosed ? "+" : "-";
				if (HeightChanged != null && Height != iOldHeight)
					HeightChanged(this, Height - iOldHeight);
			}
		}

		private void LayoutHeader()
		{
			checkBox.Left = iTitleLeftMargin;
			btClose.Left = Math.Min(Width - btClose.Width, checkBox.Right + iTitleRightPadding - btClose.Width);
		}

		/// <summary>
		/// Laid out again after every resize and scaling of the container.
		/// </summary>
		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);
			LayoutHeader();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Rectangle header = new Rectangle(0, 0, Width, iHeaderHeight);
			using (LinearGradientBrush brush = new LinearGradientBrush(header, crStart, crEnd, LinearGradientMode.Horizontal))
				e.Graphics.FillRectangle(brush, header);
		}
	}
}
