using BRASATEC.Application.Licensing;

namespace CBCHBWin
{
	/// <summary>
	/// The program's side of the project module's unlock handshake: it asks the key helper for
	/// the client keys and checks the module's answer.
	/// </summary>
	public class CBCHBProjectLock : IRequireUnlock
	{
		private UnlockModule module = new UnlockModule();

		public CBCHBProjectLock()
		{
			module.Init();
			module.SetPrimes(ModulePrimes.CBCHBProject_v5);
		}

		public void RequestUnlockA(ref int[] key)
		{
			module.GenerateClientUnlockAKey(ref key);
		}

		public bool ReturnUnlockA(bool bUnlocked, int[] key)
		{
			return bUnlocked && module.VerifyServerUnlockAKey(key);
		}

		public void RequestUnlockB(ref int[] key)
		{
			module.GenerateClientUnlockBKey(ref key);
		}

		/// <summary>
		/// The module ends the handshake here; nothing in the program waits on its answer.
		/// </summary>
		public void ReturnUnlockB(bool bUnlocked)
		{
		}
	}
}
