namespace BRASATEC.Forms
{
	/// <summary>
	/// A control grew (positive) or shrank (negative) by iNumPixels, so its container can make room.
	/// </summary>
	public delegate void HeightChangedHandler(object sender, int iNumPixels);
}
