namespace CBCHBWin.CBCHBCommon
{
	/// <summary>
	/// How the engine keeps its work files: automatically, or in memory up to the sizes set in
	/// Preferences > Custom...
	/// </summary>
	public enum MemoryManagementScheme
	{
		AUTOMATIC,
		CUSTOMIZED
	}

	/// <summary>
	/// What the estimation graph shows: plain or exponential averages.
	/// </summary>
	public enum GraphData
	{
		AVERAGES,
		EXPONENTIAL_AVERAGES
	}

	public interface IApplicationSettings : BRASATEC.Application.IApplicationSettings
	{
	}
}
