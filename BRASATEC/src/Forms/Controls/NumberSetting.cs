/*
 * Shows a label beside a text box that takes a number in the current culture. Keys are filtered as
 * they are typed and each text change is parsed. A parsed number that differs from the stored one
 * becomes Value and raises ValueChanged, while text that does not parse leaves Value as it was.
 * After each change of text, Min, Max, ErrorColor or TextColor, ShowValidity recolours the text
 * box and sets or clears its tool tip.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace BRASATEC.Forms.Controls
{
	/// <summary>
	/// A labelled number field. A value outside Min and Max is kept and shown in ErrorColor with
	/// OutOfRangeText as its tool tip; ValueChanged follows every edit that gives a number.
	/// </summary>
	public class NumberSetting : UserControl
	{
		public enum NumberFieldAlignment
		{
			Left,
			Right
		}

		private Label label = new Label();
		private TextBox textBox = new TextBox();
		private ToolTip toolTip = new ToolTip();
		private NumberFieldAlignment enumAlign = NumberFieldAlignment.Right;
		private Color crText = SystemColors.ControlText;
		private Color crError = Color.Red;
		/// <summary>
		/// Min and Max both start at 0, so until they are set any number but 0 shows in ErrorColor.
		/// </summary>
		private double dValue, dMin, dMax;
		/// <summary>
		/// True only while the Value setter writes the text, so textBox_TextChanged does not treat
		/// that write as typing; the setter raises ValueChanged itself.
		/// </summary>
		private bool bSetting;

		public NumberSetting()
		{
			OutOfRangeText = "This value must be between {0} and {1}.";
			label.TextAlign = ContentAlignment.MiddleRight;
			textBox.TextAlign = HorizontalAlignment.Right;
			textBox.Width = 80;
			// Control characters pass, so backspace works and Ctrl+V can paste text that skips
			// this filter; the parse in textBox_TextChanged is the check that remains.
			textBox.KeyPress += (s, e) => e.Handled = !NumberText.IsKeyAllowed(e.KeyChar, AllowDecimal, AllowNegative);
			textBox.TextChanged += textBox_TextChanged;
			Controls.Add(label);
			Controls.Add(textBox);
			LayoutFields();
		}

		public event EventHandler ValueChanged;

		public bool AllowDecimal { get; set; }
		public bool AllowNegative { get; set; }
		public double Default { get; set; }
		public double Min { get { return dMin; } set { dMin = value; ShowValidity(); } }
		public double Max { get { return dMax; } set { dMax = value; ShowValidity(); } }
		public string GlobalizationTag { get; set; }
		public string OutOfRangeText { get; set; }
		public Color ErrorColor { get { return crError; } set { crError = value; ShowValidity(); } }
		public Color TextColor { get { return crText; } set { crText = value; label.ForeColor = value; ShowValidity(); } }
		public ContentAlignment TextAlign { get { return label.TextAlign; } set { label.TextAlign = value; } }
		public int NumberFieldWidth { get { return textBox.Width; } set { textBox.Width = value; LayoutFields(); } }
		public NumberFieldAlignment NumberFieldAlign { get { return enumAlign; } set { enumAlign = value; LayoutFields(); } }

		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public override string Text { get { return label.Text; } set { label.Text = value; } }

		public double Value
		{
			get { return dValue; }
			set
			{
				bSetting = true;
				textBox.Text = value.ToString(CultureInfo.CurrentCulture);
				bSetting = false;
				// Setting the same value again rewrites the text but raises no event.
				if (value != dValue)
				{
					dValue = value;
					if (ValueChanged != null) ValueChanged(this, EventArgs.Empty);
				}
				ShowValidity();
			}
		}

		public bool IsValid { get { return NumberText.IsValid(textBox.Text, AllowDecimal, AllowNegative, dMin, dMax); } }

		private void textBox_TextChanged(object sender, EventArgs e)
		{
			double dTyped;
			// Example, with negatives allowed: typing "-" then "5" first gives "-", which does not
			// parse, so Value stays; "-5" then parses and raises ValueChanged.
			if (!bSetting && NumberText.TryParse(textBox.Text, AllowDecimal, AllowNegative, out dTyped) && dTyped != dValue)
			{
				dValue = dTyped;
				if (ValueChanged != null) ValueChanged(this, EventArgs.Empty);
			}
			ShowValidity();
		}

		private void ShowValidity()
		{
			bool bValid = IsValid;
			textBox.ForeColor = bValid ? crText : crError;
			// With Min 1 and Max 10 the default text reads "This value must be between 1 and 10.";
			// the empty string given for a valid value removes the tip.
			toolTip.SetToolTip(textBox, bValid ? string.Empty : string.Format(OutOfRangeText ?? string.Empty, dMin, dMax));
		}

		private void LayoutFields()
		{
			// Example: Width 200 and a field 80 wide leave the label 116 wide; aligned Right the
			// field sits at x 120, aligned Left the label starts at x 84.
			int iLabelWidth = Math.Max(Width - textBox.Width - 4, 0);
			label.Bounds = new Rectangle(enumAlign == NumberFieldAlignment.Right ? 0 : textBox.Width + 4, 0, iLabelWidth, Height);
			textBox.Location = new Point(enumAlign == NumberFieldAlignment.Right ? iLabelWidth + 4 : 0, 0);
		}

		/// <summary>
		/// Laid out again after every resize and scaling of the container.
		/// </summary>
		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);
			LayoutFields();
		}
	}
}
