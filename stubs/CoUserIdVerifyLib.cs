// Stand-in for the COM user-id manager and verifier (CoUserIdVerifyLib). Both stand in for a
// licence server and always refuse: the unlocks fail, no user ID is stored or read, and every
// user ID verifies as invalid (0).
namespace CoUserIdVerifyLib
{
	public enum ENUM_BRASATEC_PRODUCT : uint
	{
		CHB = 1
	}

	public enum ENUM_PRODUCT_PLATFORM
	{
		ePP_INVALID,
		ePP_CPP
	}

	public enum ENUM_PRODUCT_CATEGORY
	{
		ePC_INVALID,
		ePC_SSIPROCESSBOX
	}

	public interface IUserIdVerify
	{
		int VerifyUserId(string strLine1, string strLine2, string strSerial);
	}

	public interface IUserIdMgr
	{
		bool AddUserId(ENUM_BRASATEC_PRODUCT product, string strLine1, string strLine2, string strSerial);
		bool GetUserId(ENUM_BRASATEC_PRODUCT product, ref string strLine1, ref string strLine2, ref string strSerial);
	}

	public interface IUserIdFileReader
	{
		bool ReadUserIdFile(string strFile, ref string strLine1, ref string strLine2, ref string[] serials);
	}

	public interface IUserIdInfo
	{
		bool GetPlatform(string strSerial, ref ENUM_PRODUCT_PLATFORM platform);
		bool GetProduct(string strSerial, ref ENUM_PRODUCT_CATEGORY category);
		bool GetMajorVersion(string strSerial, ref int iMajor);
		bool GetMinorVersion(string strSerial, ref int iMinor);
	}

	public class CoUserIdVerifyClass : IUserIdVerify, BRASATECUnlockModuleLib.IUnlockModule
	{
		public bool UnlockA(ref int[] key) { return false; }
		public bool UnlockB(ref int[] key) { return false; }
		public int VerifyUserId(string strLine1, string strLine2, string strSerial) { return 0; }
	}

	public class CoUserIdMgrClass : IUserIdMgr, IUserIdInfo, IUserIdFileReader, BRASATECUnlockModuleLib.IUnlockModule
	{
		public bool UnlockA(ref int[] key) { return false; }
		public bool UnlockB(ref int[] key) { return false; }
		public bool AddUserId(ENUM_BRASATEC_PRODUCT product, string strLine1, string strLine2, string strSerial) { return false; }
		public bool GetUserId(ENUM_BRASATEC_PRODUCT product, ref string strLine1, ref string strLine2, ref string strSerial) { return false; }
		public bool ReadUserIdFile(string strFile, ref string strLine1, ref string strLine2, ref string[] serials) { return false; }
		public bool GetPlatform(string strSerial, ref ENUM_PRODUCT_PLATFORM platform) { return false; }
		public bool GetProduct(string strSerial, ref ENUM_PRODUCT_CATEGORY category) { return false; }
		public bool GetMajorVersion(string strSerial, ref int iMajor) { return false; }
		public bool GetMinorVersion(string strSerial, ref int iMinor) { return false; }
	}
}
