/*
 * Paints a title strip in the panel's top padding. The strip is a horizontal gradient from
 * StartColor to EndColor, with the text in bold and a question mark in a square at the right end.
 * A click inside that square raises OnlineHelpRequested. The strip, the text and the square all
 * take their height from Padding.Top.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace BRASATEC.Forms.Controls
{
	/// <summary>
	/// A panel with a title bar in its top padding: the text on a gradient, and a help button
	/// that raises OnlineHelpRequested.
	/// </summary>
	public class GroupPanel : Panel
	{
		private Color crStart = SystemColors.Control;
		private Color crEnd = SystemColors.ControlLightLight;

		public GroupPanel()
		{
			// ResizeRedraw repaints the whole strip when the width changes, since the gradient and
			// the help square are placed from Width.
			SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
			Padding = new Padding(0, 20, 0, 0);
		}

		public event EventHandler OnlineHelpRequested;

		public Color StartColor { get { return crStart; } set { crStart = value; Invalidate(); } }
		public Color EndColor { get { return crEnd; } set { crEnd = value; Invalidate(); } }

		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public override string Text { get { return base.Text; } set { base.Text = value; Invalidate(); } }

		/// <summary>
		/// The height is at least 1 because LinearGradientBrush rejects a rectangle with no height,
		/// which a top padding of 0 would give.
		/// </summary>
		private Rectangle TitleBounds { get { return new Rectangle(0, 0, Width, Math.Max(Padding.Top, 1)); } }
		/// <summary>
		/// Example: Width 200 and Padding.Top 20 put the square from x 180 to 200, and the text
		/// rectangle in OnPaint runs from x 4 and is 176 wide, so it stops at 180.
		/// </summary>
		private Rectangle HelpBounds { get { return new Rectangle(Width - Padding.Top, 0, Padding.Top, Padding.Top); } }

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			using (LinearGradientBrush brush = new LinearGradientBrush(TitleBounds, crStart, crEnd, LinearGradientMode.Horizontal))
				e.Graphics.FillRectangle(brush, TitleBounds);
			using (Font font = new Font(Font, FontStyle.Bold))
			{
				TextRenderer.DrawText(e.Graphics, Text, font, new Rectangle(4, 0, Width - Padding.Top - 4, Padding.Top), ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
				TextRenderer.DrawText(e.Graphics, "?", font, HelpBounds, SystemColors.HotTrack, TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter);
			}
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			// Clicks outside the square only reach the base handler, and with no subscriber a
			// click inside it does nothing.
			if (HelpBounds.Contains(e.Location) && OnlineHelpRequested != null)
				OnlineHelpRequested(this, EventArgs.Empty);
		}
	}
}
