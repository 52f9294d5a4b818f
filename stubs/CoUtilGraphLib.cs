// Stand-in for the COM utility graph (CoUtilGraphLib), the window the engine draws its progress
// in. Only the engine draws in it, and the engine is never unlocked here, so it draws nothing.
namespace CoUtilGraphLib
{
	public interface IUtilityGraph2
	{
		void SetParentWindow(int hwnd);
	}

	public class UtilityGraphClass : IUtilityGraph2, CoCBCHBEngineLib.IUtilityGraph2
	{
		public void SetParentWindow(int hwnd)
		{
		}
	}
}
