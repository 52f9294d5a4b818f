// Stand-in for the COM estimation engine (CoCBCHBEngineLib). It is reached only after the
// project's unlock check, which always refuses here, and it refuses its own unlock too; Estimate
// reports that the engine is locked.
using System;

namespace CoCBCHBEngineLib
{
	public interface IUtilityGraph2
	{
	}

	public interface ICBCHBStatus
	{
		void SetStatusMessage(string bstrMsg);
		bool CheckForCancel();
	}

	public interface ICBCHBEngine
	{
		void Estimate(string strInputFile, IUtilityGraph2 graph, ICBCHBStatus status);
	}

	public class CBCHBEngineClass : ICBCHBEngine, BRASATECUnlockModuleLib.IUnlockModule
	{
		public bool UnlockA(ref int[] key) { return false; }
		public bool UnlockB(ref int[] key) { return false; }

		public void Estimate(string strInputFile, IUtilityGraph2 graph, ICBCHBStatus status)
		{
			throw new InvalidOperationException("The engine module is locked.");
		}
	}
}
