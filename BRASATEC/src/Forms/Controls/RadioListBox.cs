/*
 * Owner-draws each item as a radio button glyph followed by its text. An item is checked when it
 * is the selected one, and items are greyed when the list is disabled. A change of selection
 * repaints the whole list so that the old check clears.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace BRASATEC.Forms.Controls
{
	/// <summary>
	/// A list box whose items are drawn as radio buttons; the selected item is the checked one.
	/// </summary>
	public class RadioListBox : ListBox
	{
		public RadioListBox()
		{
			DrawMode = DrawMode.OwnerDrawFixed;
			ItemHeight = 18;
			BorderStyle = BorderStyle.None;
		}

		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			// The background is filled before the index check, so a call with no valid index, such
			// as -1 on an empty list, still paints the blank area.
			e.Graphics.FillRectangle(SystemBrushes.Window, e.Bounds);
			if (e.Index < 0 || e.Index >= Items.Count)
				return;
			bool bChecked = e.Index == SelectedIndex;
			RadioButtonState state = !Enabled ? (bChecked ? RadioButtonState.CheckedDisabled : RadioButtonState.UncheckedDisabled)
				: (bChecked ? RadioButtonState.CheckedNormal : RadioButtonState.UncheckedNormal);
			RadioButtonRenderer.DrawRadioButton(e.Graphics, new Point(e.Bounds.Left + 2, e.Bounds.Top + 2), state);
			// The text starts 18 px in, past the glyph drawn 2 px from the item's corner.
			TextRenderer.DrawText(e.Graphics, GetItemText(Items[e.Index]), Font,
				new Rectangle(e.Bounds.Left + 18, e.Bounds.Top, e.Bounds.Width - 18, e.Bounds.Height),
				Enabled ? ForeColor : SystemColors.GrayText, TextFormatFlags.VerticalCenter);
		}

		protected override void OnSelectedIndexChanged(System.EventArgs e)
		{
			Invalidate();
			base.OnSelectedIndexChanged(e);
		}
	}
}
