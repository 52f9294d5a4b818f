// Stand-in for the key helper (UnlockModule, ModulePrimes) that the project module and the
// program use for their unlock handshakes. It stands in for a licence server: it holds no key
// material, makes no key (every Generate leaves the key as it is) and verifies nothing (every
// Verify returns false), so each handshake ends locked.

/// <summary>
/// The prime sets of the modules. They hold no values here.
/// </summary>
public static class ModulePrimes
{
	public static readonly int[,] CBCHBProject_v5 = new int[0, 0];
	public static readonly int[,] CBCBuild_v5 = new int[0, 0];
	public static readonly int[,] CBCHBEngine_v5 = new int[0, 0];
}

public class UnlockModule
{
	public void Init() { }
	public void SetPrimes(int[,] primes) { }

	public void GenerateClientUnlockAKey(ref int[] key) { }
	public void GenerateClientUnlockBKey(ref int[] key) { }
	public void GenerateServerUnlockAKey(ref int[] key) { }

	public bool VerifyClientUnlockAKey(int[] key) { return false; }
	public bool VerifyClientUnlockBKey(int[] key) { return false; }
	public bool VerifyServerUnlockAKey(int[] key) { return false; }
}
