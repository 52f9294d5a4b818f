/*
 * Declares a setting that picks normal or exponential-average graph data.
 */
namespace BRASATEC.Data.HierarchicalBayes
{
	public enum GraphData
	{
		Normal = 0,
		ExponentialAverages = 1
    }

	public interface IGraphData
	{
		GraphData GraphData { get; set; }
	}
}
