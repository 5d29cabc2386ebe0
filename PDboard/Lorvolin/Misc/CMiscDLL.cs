using Lorvolin.Public;
using System;
using System.Diagnostics;

namespace Lorvolin.Misc
{
	public class CMiscDLL : IDisposable
	{
		private CPFunction _panaFunc;
		private bool _disposed;

		/// <summary>
		///  __func_vs01 FPBIOSLIB.DLL 的 DLL 認證檢查函式
		///  檢查待認證檔案路徑字串的 DLL 是否合法。
		///  若合法，傳回 true。
		///  若不合法或認證失敗，傳回 false。
		/// </summary>
		/// <param name="filePath">檢查FPBIOSLIB.DLL檔案完整路徑</param>
		public bool VerifySign(
			ref string filePath)
		{
			// This is a static call, so it works without the library object, even after Dispose.
			return CPFunction.__func_vs01(ref filePath);
		}

		public CMiscDLL(byte[] buffer)
		{
			try
			{
				_panaFunc = new CPFunction(buffer);
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.ToString());
				// A bare throw keeps the original stack trace, and the caller gets no instance
				// when the library object cannot be built.
				throw;
			}
		}

		/// <summary>
		/// Desstructor, to finalize the object in the real content
		/// </summary>
		~CMiscDLL()
		{
			Dispose(false);
		}

		/// <summary>
		/// implement from IDispose interface
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			// Cleanup has already run, so the finalizer must not repeat it.
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// true: dispose managed resources
		/// false: no managed resource
		/// </summary>
		/// <param name="disposing"></param>
		protected virtual void Dispose(bool disposing)
		{
			if (!_disposed)
			{
				// The inner object is released on both the explicit and the finalizer path. The
				// null check covers a constructor that threw before assigning it, since the
				// finalizer still runs for that instance.
				if (_panaFunc != null) _panaFunc.Dispose();

				if (disposing)
				{
					// Only an explicit Dispose clears the reference, so any wrapper call made
					// afterwards throws NullReferenceException instead of reaching the released
					// library object.
					_panaFunc = null;
				}

				// Set last, so a second Dispose, or the finalizer after an explicit one, does
				// nothing.
				_disposed = true;
			}
		}

		//[ModuleLoaderUtils BiosCtrlLib::FPBIOSLIB.DLL]---------------------------------------------------------------

		public IntPtr GetMisc()
		{
			return _panaFunc.__func_ffff();
		}

		public MiscError OpenDriver()
		{
			// The library's integer code is cast without validation, so a code that MiscError does
			// not define passes through as its raw number. The same holds for every MiscError
			// method below.
			return (MiscError)_panaFunc.__func_ff01();
		}

		public MiscError CloseDriver()
		{
			return (MiscError)_panaFunc.__func_ff02();
		}

		public MiscError GetModelNumber(MiscModelNoType type, ref string buffer, ulong length )
		{
			return (MiscError)_panaFunc.__func_ff03((int)type, ref buffer, length);
		}

		//[0x01~0x06 // Device Info] 從 FPBIOSLIB.DLL 取出「機型所搭載硬體是否存在」等資訊
		public MiscError GetDeviceEnableDisable(ref byte bErrorRet,
										 ushort wDeviceType,
										 ushort wDeviceId,
										 ref ushort wCMOSValueRet,
										 ref ushort wInfoRet,
										 ref ushort wNextDeviceTypeRet,
										 ref ushort wNextDeviceIdRet)
		{
			return (MiscError)_panaFunc.__func_0111(ref bErrorRet, wDeviceType, wDeviceId, ref wCMOSValueRet,
																 ref wInfoRet, ref wNextDeviceTypeRet, ref wNextDeviceIdRet);
		}

		public MiscError GetNVRAMConfig(ref byte bErrorRet, byte bItem, ref UInt32 dwValueRet)
		{
			return (MiscError)_panaFunc.__func_010c(ref bErrorRet, bItem, ref dwValueRet);
		}

		public MiscError SetNVRAMConfig(ref byte bErrorRet, byte bItem, ref UInt32 dwValueRet)
		{
			return (MiscError)_panaFunc.__func_010d(ref bErrorRet, bItem, ref dwValueRet);
		}

		/// <summary>
		/// 依項目取出目前設定BIOS項目(Setup Menu)的狀態設定
		/// </summary>
		/// <param name="bItem">選項</param>
		public MiscError GetSetupMenuItem(ref byte bErrorRet , byte bItem, ref byte bStetusRet)
		{
			return (MiscError)_panaFunc.__func_010f(ref bErrorRet, bItem, ref bStetusRet);
		}

		/// <summary>
		/// 依項目取出電池設定
		/// </summary>
		public MiscError GetCurrentBatStatus(ref byte bErrorRet, ref byte bSetting, ref byte AvailableRet)
		{
			return (MiscError)_panaFunc.__func_0240(ref bErrorRet, ref bSetting, ref AvailableRet);
		}

		public MiscError GetSupportBatteryType(ref byte bErrorRet, ref UInt16 wBatteryTypeRet)
		{
			return (MiscError)_panaFunc.__func_0293(ref bErrorRet, ref wBatteryTypeRet);
		}

		public MiscError GetETMSettings(ref byte bErrorRet, UInt16 wBigItem, UInt16 wSmallItem, ref UInt16 wSettings1Ret, ref UInt16 wSettings2Ret, ref UInt16 wSettings3Ret, ref UInt16 wSettings4Ret)
		{
			return (MiscError)_panaFunc.__func_0270(ref bErrorRet, wBigItem, wSmallItem, ref wSettings1Ret, ref wSettings2Ret, ref wSettings3Ret, ref wSettings4Ret);
		}

		public MiscError CheckEcType(ref byte bErrorRet, ref byte bECType)
		{
			return (MiscError)_panaFunc.__func_021a(ref bErrorRet, ref bECType);
		}

		// EC H8 command
		public MiscError ExecuteEcH8(ref byte bErrorRet, byte bEXCmd, byte bEXDat1, byte bEXDat2, byte bEXDat3, ref byte bEXCmdRet, ref byte bEXDat1Ret, ref byte bEXDat2Ret, ref byte bEXDat3Ret)
		{
			return (MiscError)_panaFunc.__func_021e(ref bErrorRet, bEXCmd, bEXDat1, bEXDat2, bEXDat3, ref bEXCmdRet, ref bEXDat1Ret, ref bEXDat2Ret, ref bEXDat3Ret);
		}

		//[Registry utilities]

		/// <summary>
		/// 在指定的子機碼新增一個子機碼
		/// </summary>
		/// <param name="lpSubKey">目標子機碼</param>
		/// <returns>成功:true , 失敗:false</returns>
		public bool Reg_CreateKey( ref string lpSubKey)
		{
			return _panaFunc.__func_rr01(ref lpSubKey);
		}

		/// <summary>
		/// 刪除指定的機碼(包含子機碼與屬性值)
		/// </summary>
		/// <param name="lpSubKey">目標子機碼</param>
		/// <returns>成功:true , 失敗:false</returns>
		public bool Reg_DeleteKey(ref string lpSubKey)
		{
			return _panaFunc.__func_rr02(ref lpSubKey);
		}

		/// <summary>
		/// (REG_SZ)設定指定的屬性值
		/// </summary>
		/// <param name="lpSubKey">指定的子機碼</param>
		/// <param name="lpName">屬性名稱</param>
		/// <param name="lpValue">設定值</param>
		/// <returns>成功:true , 失敗:false</returns>
		public bool Reg_SetValue(ref string lpSubKey, ref string lpName, ref string lpValue)
		{
			return _panaFunc.__func_rr03(ref lpSubKey , ref lpName , ref lpValue); 
		}

		/// <summary>
		///  (REG_DWORD)設定指定的屬性值
		/// </summary>
		/// <param name="lpSubKey">指定的子機碼</param>
		/// <param name="lpName">屬性名稱</param>
		/// <param name="dwValue">設定值</param>
		/// <returns>成功:true , 失敗:false</returns>
		public bool Reg_SetValue(ref string lpSubKey, ref string lpName, UInt32 dwValue)
		{
			// The UInt32 overload stores REG_DWORD and the string overload stores REG_SZ. The
			// argument type alone decides which one is written.
			return _panaFunc.__func_rr04(ref lpSubKey, ref lpName, dwValue);
		}

		/// <summary>
		/// (REG_DWORD)取得目標屬性值
		/// </summary>
		/// <param name="lpSubKey">目標子機碼</param>
		/// <param name="lpName">目標屬性</param>
		/// <param name="dwValueRet">取得的屬性值</param>
		/// <returns>成功:true , 失敗:false</returns>
		public bool Reg_GetValue(ref string lpSubKey, ref string lpName, ref UInt32 dwValueRet)
		{
			return _panaFunc.__func_rr05(ref lpSubKey, ref lpName, ref dwValueRet);
		}

		/// <summary>
		/// 刪除目標機碼的屬性
		/// </summary>
		/// <param name="lpSubKey">目標機碼</param>
		/// <param name="lpName">目標屬性</param>
		/// <returns>成功:true , 失敗:false</returns>
		public bool Reg_DeleteValue(ref string lpSubKey, ref string lpName)
		{
			return _panaFunc.__func_rr06(ref lpSubKey, ref lpName);
		}
	}
}
