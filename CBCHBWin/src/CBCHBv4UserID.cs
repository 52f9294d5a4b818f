/*
 * Manages the registered user ID for the CHB product. The constructor builds one COM manager
 * object, used through three interfaces, and a separate verifier, then runs a two-step unlock
 * handshake on each. SetUserIdInfo verifies a line1/line2/serial triple, stores it in the manager
 * and caches it with a size taken from the verifier's nonzero result, while CheckUserIdInfo only
 * verifies. Every property read reloads and re-verifies the stored ID through GetUserIdInfo.
 * ImportFromFile reads either a .userid file or a three-line text file and passes the result to
 * SetUserIdInfo.
 */
using System;
using System.IO;

using CoUserIdVerifyLib;
using CBCHBWin.CBCHBCommon;


namespace CBCHBWin
{
	#region struct SUserIdInfo

	/// <summary>
	/// Plain holder for the three ID parts; values are trimmed both when set and when read.
	/// </summary>
	public struct SUserIDInfo
	{
		private string strLine1;
		private string strLine2;
		private string strSerial;

		public string Line1
		{
			get {return strLine1.Trim();}
			set {strLine1 = value.Trim();}
		}
		public string Line2
		{
			get {return strLine2.Trim();}			
			set {strLine2 = value.Trim();}
		}
		public string Serial
		{
			get	{return strSerial.Trim();}			
			set	{strSerial = value.Trim();}			
		}
	}
	
	#endregion
	
	#region class CBCHBV4UserID
	
	public class CBCHBv4UserID : IUserID
	{		
		//this is necessary to keep compliance with the old CHB stuff
		private const string strLetterPrefix = "CHB";

		/// <summary>
		/// Verifier results are matched against these: a result equal to index 0 maps to ePS_3MB
		/// and one equal to index 1 maps to ePS_4MB.
		/// </summary>
		private readonly uint[] SIZES = {14321, 19661};

		private string strLine1;
		private string strLine2;
		private string strSerial;

		#region members areas

		/// <summary>
		/// Prime table passed to the unlock helper for the verifier handshake; the manager uses its
		/// own table below, and the two are not interchangeable.
		/// </summary>
		private static readonly int[,] CoUserIdVerify_Primes = {{4993, 1823, 9323, 4231},	
																{5801, 8311, 4211, 1327},
																{5501, 1789, 6577, 8069}};

		private static readonly int[,] CoUserIdManager_Primes = {{14633, 6737, 11197, 16691},
																 {10457, 23687, 2251, 22367},
																 {16987, 17203, 15493, 19069}};
		
		/// <summary>
		/// The manager, info and reader fields all point to the same CoUserIdMgrClass instance once
		/// the constructor has run.
		/// </summary>
		private IUserIdMgr			IUserIdMgr;
		private IUserIdInfo			IUserIdInfo;
		private IUserIdFileReader	IUserIdReader;
		private IUserIdVerify		IUserIdVerify;
		private ProductSize enumSize;
		#endregion

		#region properites

		/// <summary>
		/// Each read calls GetUserIdInfo first, so if the manager holds no valid ID the result is
		/// an empty string.
		/// </summary>
		public string Line1
		{
			get		
			{				
				GetUserIdInfo();
				return strLine1.Trim();
			}
		}
		public string Line2
		{				
			get		
			{
				GetUserIdInfo();
				return strLine2.Trim();
			}			
		}
		public string Serial
		{
			get		
			{				
				GetUserIdInfo();
				return strSerial.Trim();
			}			
		}
		/// <summary>
		/// Reads ePS_Error whenever the stored ID is missing or fails verification.
		/// </summary>
		public ProductSize Size
		{				
			get		
			{
				GetUserIdInfo();
				return enumSize;
			}			
		}			
		
		#endregion

		public CBCHBv4UserID()
		{
			strLine1	= string.Empty;
			strLine2	= string.Empty;
			strSerial	= string.Empty;
			
			/////////////////////////
			//Set primes
			/////////////////////////
			//Unlock manager
			try
			{
				if (IUserIdMgr == null || IUserIdInfo == null || IUserIdReader == null)
				{
					// One COM object implements the manager, info and reader interfaces, so a
					// single instance fills all three fields.
					CoUserIdMgrClass IUserIdMgrClass = new CoUserIdMgrClass();
					IUserIdMgr		= IUserIdMgrClass;
					IUserIdInfo		= IUserIdMgrClass;
					IUserIdReader	= IUserIdMgrClass;
				}

				BRASATECUnlockModuleLib.IUnlockModule IManagerUnlockModule = (IUserIdMgr as BRASATECUnlockModuleLib.IUnlockModule);

				UnlockModule Unlocker = new UnlockModule();
				Unlocker.SetPrimes(CoUserIdManager_Primes);

				int[] InOutBuffer = null;
				// The buffer starts as null and is filled by the client generator; it is passed by
				// ref so UnlockA can overwrite it with the module's reply.
				Unlocker.GenerateClientUnlockAKey(ref InOutBuffer);
								
				if (IManagerUnlockModule.UnlockA(ref InOutBuffer))
				{
					// The module's reply must pass client verification before the B key is
					// generated from that same buffer.
					if (Unlocker.VerifyServerUnlockAKey(InOutBuffer))
					{						
						Unlocker.GenerateClientUnlockBKey(ref InOutBuffer);

						if (!IManagerUnlockModule.UnlockB(ref InOutBuffer))
						{
							throw new Exception("The manager module could not be unlocked.  Please make sure the module is the correct version.  [UnlockB() returned false]");							
						}						
					}
					else
					{
						throw new Exception("The manager module could not be unlocked.  Please make sure the module is the correct version.  [VerifyServerUnlockAKey() returned false]");
					}
				}
				else
				{
					throw new Exception("The manager module could not be unlocked.  Please make sure the module is the correct version.  [UnlockA() returned false]");
				}
			}
			catch (Exception e)
			{
				// Unlock failures are shown to the user, not rethrown, so construction still
				// completes.
				System.Windows.Forms.MessageBox.Show(e.Message, e.Source, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
			}

			//Unlock verifier
			try
			{
				if (IUserIdVerify == null)
				{
					IUserIdVerify = new CoUserIdVerifyClass();
				}

				BRASATECUnlockModuleLib.IUnlockModule IVerifierUnlockModule = (IUserIdVerify as BRASATECUnlockModuleLib.IUnlockModule);

				UnlockModule Unlocker = new UnlockModule();
				Unlocker.SetPrimes(CoUserIdVerify_Primes);

				int[] InOutBuffer = null;
				Unlocker.GenerateClientUnlockAKey(ref InOutBuffer);
				
				if (IVerifierUnlockModule.UnlockA(ref InOutBuffer))
				{
					if (Unlocker.VerifyServerUnlockAKey(InOutBuffer))
					{						
						Unlocker.GenerateClientUnlockBKey(ref InOutBuffer);

						if (!IVerifierUnlockModule.UnlockB(ref InOutBuffer))
						{
							throw new Exception("The verify module could not be unlocked.  Please make sure the module is the correct version.  [UnlockB() returned false]");							
						}
					}
					else
					{
						throw new Exception("The verify module could not be unlocked.  Please make sure the module is the correct version.  [VerifyServerUnlockAKey() returned false]");
					}
				}
				else
				{
					throw new Exception("The verify module could not be unlocked.  Please make sure the module is the correct version.  [UnlockA() returned false]");
				}
			}
			catch (Exception e)
			{
				System.Windows.Forms.MessageBox.Show(e.Message, e.Source, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
			}
		}

		public bool CheckUserIdInfo(string strLine1, string strLine2, string strSerial)
		{					
			// Serials starting with the legacy letter prefix in any case are rewritten to the
			// numeric product code plus a dash, e.g. "chb123" becomes the CHB enum value followed
			// by "-123".
			if (strSerial.ToUpper().StartsWith(strLetterPrefix))
			{
				strSerial = ((uint)ENUM_BRASATEC_PRODUCT.CHB).ToString() + "-" + strSerial.Remove(0, CBCHBv4UserID.strLetterPrefix.Length);
			}

			// A verifier result of zero means the triple is invalid; any nonzero value counts as
			// valid.
			if (IUserIdVerify.VerifyUserId(strLine1, strLine2, strSerial) == 0)
			{				
				return false;
			}

			return true;
		}

		public bool SetUserIdInfo(string strLine1, string strLine2, string strSerial)
		{	
			if (strSerial.ToUpper().StartsWith(strLetterPrefix))
			{
				strSerial = ((uint)ENUM_BRASATEC_PRODUCT.CHB).ToString() + "-" + strSerial.Remove(0, CBCHBv4UserID.strLetterPrefix.Length);
			}

			// The verifier result is kept because its value also selects the product size below.
			int iResult = IUserIdVerify.VerifyUserId(strLine1, strLine2, strSerial);

			if (iResult != 0)
			{
				// The ID is written to the manager before the cache is updated, so on an
				// IOException the cached fields keep their previous values.
				if (!IUserIdMgr.AddUserId(ENUM_BRASATEC_PRODUCT.CHB, strLine1, strLine2, strSerial))
				{
					throw new IOException("Could not write to the User ID manager");
				}

				this.strLine1	= strLine1;
				this.strLine2	= strLine2;
				this.strSerial	= strSerial;

				// Any other nonzero result still returns true and leaves enumSize as it was.
				if (iResult == SIZES[0])
				{					
					enumSize = ProductSize.ePS_3MB;
				}
				else if (iResult == SIZES[1])
				{
					enumSize = ProductSize.ePS_4MB;
				}
			}
			else
			{
				// An invalid triple clears the cache and sets the size to ePS_Error.
				this.strLine1	= string.Empty;
				this.strLine2	= string.Empty;
				this.strSerial	= string.Empty;
				enumSize		= ProductSize.ePS_Error;

				return false;
			}

			return true;
		}

		/// <summary>
		/// Loads the CHB ID from the manager, re-verifies it, and refreshes the cached fields and
		/// size; a missing or invalid ID clears them, and the method returns false.
		/// </summary>
		private bool GetUserIdInfo()
		{
			string strLine1 = string.Empty;
			string strLine2 = string.Empty;
			string strSerial = string.Empty;

			if (!IUserIdMgr.GetUserId(ENUM_BRASATEC_PRODUCT.CHB, ref strLine1, ref strLine2, ref strSerial))
			{
				this.strLine1	= string.Empty;
				this.strLine2	= string.Empty;
				this.strSerial	= string.Empty;
				enumSize		= ProductSize.ePS_Error;

				return false;
			}

			// The stored ID is verified again rather than trusted as read from the manager.
			int iResult = IUserIdVerify.VerifyUserId(strLine1, strLine2, strSerial);

			if (iResult != 0)
			{
				this.strLine1	= strLine1;
				this.strLine2	= strLine2;
				this.strSerial	= strSerial;
				
				if (iResult == SIZES[0])
				{
					enumSize = ProductSize.ePS_3MB;
				}
				else if (iResult == SIZES[1])
				{
					enumSize = ProductSize.ePS_4MB;
				}				
			}
			else
			{
				this.strLine1	= string.Empty;
				this.strLine2	= string.Empty;
				this.strSerial	= string.Empty;
				enumSize		= ProductSize.ePS_Error;

				return false;
			}

			return true;
		}

		public bool ImportFromFile(string strFile)
		{
			string strLine1 = string.Empty;
			string strLine2 = string.Empty;
			string[] strSerials = null;

			ENUM_PRODUCT_PLATFORM enumPlatform;
			ENUM_PRODUCT_CATEGORY enumCategory;
			int iVersionMajor;
			int iVersionMinor;
			
			try
			{
				// The extension check ignores case, so ".USERID" also selects the new file format.
				if (Path.GetExtension(strFile).ToLower() == ".userid")
				{
					//new userid file
					if (IUserIdReader.ReadUserIdFile(strFile, ref strLine1, ref strLine2, ref strSerials))
					{
						// A .userid file may list several serials that share one pair of lines.
						foreach (string strTmp in strSerials)
						{
							enumPlatform	= ENUM_PRODUCT_PLATFORM.ePP_INVALID;
							enumCategory	= ENUM_PRODUCT_CATEGORY.ePC_INVALID;
							iVersionMajor	= 0;
							iVersionMinor	= 0;
						
							// A serial is accepted only if all four lookups succeed and it reports
							// the ePP_CPP platform, the ePC_SSIPROCESSBOX category and version
							// 4.0.
							if (IUserIdInfo.GetPlatform(strTmp, ref enumPlatform) && 
								IUserIdInfo.GetProduct(strTmp, ref enumCategory) && 
								IUserIdInfo.GetMajorVersion(strTmp, ref iVersionMajor) && 
								IUserIdInfo.GetMinorVersion(strTmp, ref iVersionMinor) &&
								enumPlatform	== ENUM_PRODUCT_PLATFORM.ePP_CPP &&
								enumCategory	== ENUM_PRODUCT_CATEGORY.ePC_SSIPROCESSBOX &&
								iVersionMajor	== 4						   &&
								iVersionMinor	== 0)
							{
								// The first matching serial decides the result; later serials are
								// not examined.
								return SetUserIdInfo(strLine1, strLine2, strTmp);
							}
						}
					}

					// Reached when the file cannot be read or no serial matches.
					return false;
				}
				else
				{
					StreamReader objInput = new StreamReader(strFile);
				
					// The legacy format has line1, line2 and serial on the first three lines; each
					// line is trimmed and its first eight characters removed, e.g. "abcdefghXYZ"
					// yields "XYZ".
					string strLine1Imp	= objInput.ReadLine().Trim().Remove(0, 8);
					string strLine2Imp	= objInput.ReadLine().Trim().Remove(0, 8);
					string strSerialImp = objInput.ReadLine().Trim().Remove(0, 8);
				
					objInput.Close();

					return SetUserIdInfo(strLine1Imp, strLine2Imp, strSerialImp);
				}
			}
			catch
			{
				throw;
			}
		}
	}
	
	#endregion
}
