// Stand-in for the unlock interface of the COM modules (BRASATECUnlockModuleLib). Every module
// that implements it here refuses: UnlockA and UnlockB return false.
namespace BRASATECUnlockModuleLib
{
	public interface IUnlockModule
	{
		bool UnlockA(ref int[] key);
		bool UnlockB(ref int[] key);
	}
}
