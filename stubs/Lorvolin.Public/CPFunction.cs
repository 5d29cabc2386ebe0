// STAND-IN for the vendor BIOS/EC library Lorvolin.Public.CPFunction and its driver (a device).
// The real library talks to the machine's firmware through a driver; this stand-in lets the
// program run without them. It keeps nothing of the buffer it is handed and never decodes it.
// Driver open and close succeed; the model id and name come from the environment variables
// PDBOARD_MODEL_ID and PDBOARD_MODEL_NAME; NVRAM, setup-menu and EC values are kept in memory,
// so a value set is read back; the battery type, the ETM settings and the 0240 setting are fixed
// answers of zero (none supported), and the EC type is fixed; the registry calls act on HKLM's
// 64-bit view.
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;

namespace Lorvolin.Public
{
	public class CPFunction : IDisposable
	{
		private const int SUCCESS = 0;

		// The EC type that the emulated controller reports, with no error.
		private const byte EC_TYPE = 3;

		private readonly Dictionary<byte, UInt32> _NVRAM = new Dictionary<byte, UInt32>();
		private readonly Dictionary<byte, byte> _SetupMenu = new Dictionary<byte, byte>();
		private readonly Dictionary<int, byte> _EC = new Dictionary<int, byte>();

		public CPFunction(byte[] buffer)
		{
		}

		public void Dispose()
		{
		}

		/// <summary>Stands in for the signature check: a file that exists passes.</summary>
		public static bool __func_vs01(ref string filePath)
		{
			return File.Exists(filePath);
		}

		public IntPtr __func_ffff()
		{
			return IntPtr.Zero;
		}

		public int __func_ff01()
		{
			return SUCCESS;
		}

		public int __func_ff02()
		{
			return SUCCESS;
		}

		/// <summary>Model number: type 0 is the model id, type 1 the model name.</summary>
		public int __func_ff03(int type, ref string buffer, ulong length)
		{
			string value = Environment.GetEnvironmentVariable(type == 0 ? "PDBOARD_MODEL_ID" : "PDBOARD_MODEL_NAME") ?? "";
			buffer = value.Length > (int)length ? value.Substring(0, (int)length) : value;
			return SUCCESS;
		}

		public int __func_0111(ref byte bErrorRet, ushort wDeviceType, ushort wDeviceId, ref ushort wCMOSValueRet,
			ref ushort wInfoRet, ref ushort wNextDeviceTypeRet, ref ushort wNextDeviceIdRet)
		{
			bErrorRet = 0;
			wCMOSValueRet = 0;
			wInfoRet = 0;
			wNextDeviceTypeRet = 0;
			wNextDeviceIdRet = 0;
			return SUCCESS;
		}

		public int __func_010c(ref byte bErrorRet, byte bItem, ref UInt32 dwValueRet)
		{
			bErrorRet = 0;
			_NVRAM.TryGetValue(bItem, out dwValueRet);
			return SUCCESS;
		}

		public int __func_010d(ref byte bErrorRet, byte bItem, ref UInt32 dwValueRet)
		{
			bErrorRet = 0;
			_NVRAM[bItem] = dwValueRet;
			return SUCCESS;
		}

		public int __func_010f(ref byte bErrorRet, byte bItem, ref byte bStetusRet)
		{
			bErrorRet = 0;
			_SetupMenu.TryGetValue(bItem, out bStetusRet);
			return SUCCESS;
		}

		public int __func_0240(ref byte bErrorRet, ref byte bSetting, ref byte AvailableRet)
		{
			bErrorRet = 0;
			bSetting = 0;
			AvailableRet = 0;
			return SUCCESS;
		}

		public int __func_0293(ref byte bErrorRet, ref UInt16 wBatteryTypeRet)
		{
			bErrorRet = 0;
			wBatteryTypeRet = 0;
			return SUCCESS;
		}

		/// <summary>ETM settings: the emulated machine supports none.</summary>
		public int __func_0270(ref byte bErrorRet, UInt16 wBigItem, UInt16 wSmallItem, ref UInt16 wSettings1Ret,
			ref UInt16 wSettings2Ret, ref UInt16 wSettings3Ret, ref UInt16 wSettings4Ret)
		{
			bErrorRet = 0;
			wSettings1Ret = 0;
			wSettings2Ret = 0;
			wSettings3Ret = 0;
			wSettings4Ret = 0;
			return SUCCESS;
		}

		public int __func_021a(ref byte bErrorRet, ref byte bECType)
		{
			bErrorRet = 0;
			bECType = EC_TYPE;
			return SUCCESS;
		}

		/// <summary>
		/// EC command: the command and first data byte name a value; a non-zero count in the second
		/// data byte writes the third data byte to it. The value is returned in the first data
		/// byte, with a zero status in the command byte.
		/// </summary>
		public int __func_021e(ref byte bErrorRet, byte bEXCmd, byte bEXDat1, byte bEXDat2, byte bEXDat3,
			ref byte bEXCmdRet, ref byte bEXDat1Ret, ref byte bEXDat2Ret, ref byte bEXDat3Ret)
		{
			int key = (bEXCmd << 8) | bEXDat1;
			if (bEXDat2 != 0)
			{
				_EC[key] = bEXDat3;
			}
			bErrorRet = 0;
			bEXCmdRet = 0;
			_EC.TryGetValue(key, out bEXDat1Ret);
			bEXDat2Ret = 0;
			bEXDat3Ret = 0;
			return SUCCESS;
		}

		private static RegistryKey LocalMachine()
		{
			return RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
		}

		public bool __func_rr01(ref string lpSubKey)
		{
			try
			{
				using (RegistryKey key = LocalMachine().CreateSubKey(lpSubKey))
				{
					return key != null;
				}
			}
			catch (Exception)
			{
				return false;
			}
		}

		public bool __func_rr02(ref string lpSubKey)
		{
			try
			{
				LocalMachine().DeleteSubKeyTree(lpSubKey);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		public bool __func_rr03(ref string lpSubKey, ref string lpName, ref string lpValue)
		{
			return SetValue(lpSubKey, lpName, lpValue, RegistryValueKind.String);
		}

		public bool __func_rr04(ref string lpSubKey, ref string lpName, UInt32 dwValue)
		{
			return SetValue(lpSubKey, lpName, unchecked((int)dwValue), RegistryValueKind.DWord);
		}

		public bool __func_rr05(ref string lpSubKey, ref string lpName, ref UInt32 dwValueRet)
		{
			try
			{
				using (RegistryKey key = LocalMachine().OpenSubKey(lpSubKey, false))
				{
					object value = key?.GetValue(lpName);
					if (!(value is int))
					{
						return false;
					}
					dwValueRet = unchecked((UInt32)(int)value);
					return true;
				}
			}
			catch (Exception)
			{
				return false;
			}
		}

		public bool __func_rr06(ref string lpSubKey, ref string lpName)
		{
			try
			{
				using (RegistryKey key = LocalMachine().OpenSubKey(lpSubKey, true))
				{
					if (key == null)
					{
						return false;
					}
					key.DeleteValue(lpName);
					return true;
				}
			}
			catch (Exception)
			{
				return false;
			}
		}

		private static bool SetValue(string subKey, string name, object value, RegistryValueKind kind)
		{
			try
			{
				using (RegistryKey key = LocalMachine().CreateSubKey(subKey))
				{
					key.SetValue(name, value, kind);
					return true;
				}
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}
