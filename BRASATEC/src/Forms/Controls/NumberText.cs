using System.Globalization;

namespace BRASATEC.Forms.Controls
{
	/// <summary>
	/// The rules of a number typed in a text field: which keys it takes, and whether its text is a
	/// number within the allowed range, in the current culture.
	/// </summary>
	public static class NumberText
	{
		public static bool IsKeyAllowed(char c, bool bAllowDecimal, bool bAllowNegative)
		{
			NumberFormatInfo format = NumberFormatInfo.CurrentInfo;
			return char.IsControl(c) || char.IsDigit(c)
				|| (bAllowDecimal && format.NumberDecimalSeparator.IndexOf(c) >= 0)
				|| (bAllowNegative && format.NegativeSign.IndexOf(c) >= 0);
		}

		public static bool TryParse(string strText, bool bAllowDecimal, bool bAllowNegative, out double dValue)
		{
			NumberStyles styles = (bAllowDecimal ? NumberStyles.AllowDecimalPoint : NumberStyles.None)
				| (bAllowNegative ? NumberStyles.AllowLeadingSign : NumberStyles.None)
				| NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite;
			return double.TryParse(strText, styles, NumberFormatInfo.CurrentInfo, out dValue);
		}

		public static bool IsValid(string strText, bool bAllowDecimal, bool bAllowNegative, double dMin, double dMax)
		{
			double dValue;
			return TryParse(strText, bAllowDecimal, bAllowNegative, out dValue) && dValue >= dMin && dValue <= dMax;
		}
	}
}
