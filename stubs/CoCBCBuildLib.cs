// Stand-in for the COM build server (CoCBCBuildLib). It is reached only after the project's
// unlock check, which always refuses here, and it refuses its own unlock too; every build call
// reports that the server is locked.
using System;

namespace CoCBCBuildLib
{
	public enum ENUM_ENGINE_SIGNATURE
	{
		CBCHB_V5_0_0
	}

	public enum ENUM_RESULT_STATUS
	{
		OK,
		WARNING,
		ABORT
	}

	public interface ICBCBuild3
	{
		void AddAttribute(string strLabel, short coding, short rankOrder);
		void AddAttributeLevel(int iAttribute, string strLabel, double dValue);
		void AddInteraction(int iAttribute1, int iAttribute2);
		void SetNoneOption(short none, bool bEstimateNone);
		void SetTaskWeight(double dWeight);
		void SetVariableCoding(short coding);
		void SetIncludeCovariates(bool bInclude);
		void SetEngineInfo(ENUM_ENGINE_SIGNATURE signature, ref byte[] buffer);
		void StartBuild(string strFile);
		bool PrepRespondent(string strID, double dWeight, ref double[] demographics, int iTasks, ref string strError);
		bool PrepTask(int iConcepts, int iAttributes, short none, ref double[] data, ref double[] responses, short dualNone, ref string strError);
		bool AddRespondent(ref string strError);
		ENUM_RESULT_STATUS EndBuild(bool bFinish, ref int iTotal, ref int iAdded, ref string strMessage);
	}

	public class CBCBuild2Class : ICBCBuild3, BRASATECUnlockModuleLib.IUnlockModule
	{
		public bool UnlockA(ref int[] key) { return false; }
		public bool UnlockB(ref int[] key) { return false; }

		static Exception Locked() { return new InvalidOperationException("The build module is locked."); }

		public void AddAttribute(string strLabel, short coding, short rankOrder) { throw Locked(); }
		public void AddAttributeLevel(int iAttribute, string strLabel, double dValue) { throw Locked(); }
		public void AddInteraction(int iAttribute1, int iAttribute2) { throw Locked(); }
		public void SetNoneOption(short none, bool bEstimateNone) { throw Locked(); }
		public void SetTaskWeight(double dWeight) { throw Locked(); }
		public void SetVariableCoding(short coding) { throw Locked(); }
		public void SetIncludeCovariates(bool bInclude) { throw Locked(); }
		public void SetEngineInfo(ENUM_ENGINE_SIGNATURE signature, ref byte[] buffer) { throw Locked(); }
		public void StartBuild(string strFile) { throw Locked(); }
		public bool PrepRespondent(string strID, double dWeight, ref double[] demographics, int iTasks, ref string strError) { throw Locked(); }
		public bool PrepTask(int iConcepts, int iAttributes, short none, ref double[] data, ref double[] responses, short dualNone, ref string strError) { throw Locked(); }
		public bool AddRespondent(ref string strError) { throw Locked(); }
		public ENUM_RESULT_STATUS EndBuild(bool bFinish, ref int iTotal, ref int iAdded, ref string strMessage) { throw Locked(); }
	}
}
