using System;
using Lorvolin.Misc;

namespace Ui0043
{
	 /// <summary>
	 /// Reads and writes the charge mode through the EC and mirrors it in registry values under
	 /// HKLM. True means standard and false means slow.
	 /// </summary>
	 class BattChgCtrl
	{
		#region Constants
		public static	String	REG_UIITEM_DEFAULT	= "Ui0043\\Default";
		public static	String	REG_UIITEM_CURRENT	= "Ui0043\\Current";
		public static	String	REG_BATCHARGE_MODE		= "BatteryChargeMode";
		#endregion
		// Values for Registory 
		public bool bCurrentBatteryMode = true;
		public bool bDefaultBatteryMode = true;

		/// <summary>
		/// Check if this HW supported this function.
		/// </summary>
		/// <param name="_Misc"></param>
		/// <param name="bBattMode"></param>
		/// <returns></returns>
		public bool IsSupportedBatteryMode(ref CMiscDLL _Misc, ref bool bBattMode)
		{
			byte ecErrorRet = 0;
			byte ecType = 0;
			// Treated as supported only for an EC reporting no error (0) and type 3, and only
			// if the mode can then be read.
			if (MiscError.MISC_SUCCESS != _Misc.CheckEcType(ref ecErrorRet, ref ecType)) { return (false); }
			if ((0 != ecErrorRet) || (3 != ecType)) { return (false); }
			if (GetBatteryMode(ref _Misc, ref bBattMode)) { return (true); }

			return false;
		}
		/// <summary>
		/// check to Reg including a Default selection and Current selection.
		/// </summary>
		public void GetBatteryModeReg()
		{
			String strKey = "Software\\Lorvolin\\PDboard\\" + REG_UIITEM_DEFAULT;
			uint value = 0;
			if (RegGetData(strKey, REG_BATCHARGE_MODE, out value))
			{
				// Missing values, and values other than 0 or 1, leave the field unchanged, so it
				// stays at its initial true.
				if (0 == value)
				{
					bDefaultBatteryMode = false;
				}
				else if (1 == value)
				{
					bDefaultBatteryMode = true;
				}
			}
			strKey = "Software\\Lorvolin\\PDboard\\" + REG_UIITEM_CURRENT;
			if (RegGetData(strKey, REG_BATCHARGE_MODE, out value))
			{
				if (0 == value)
				{
					bCurrentBatteryMode = false;
				}
				else if (1 == value)
				{
					bCurrentBatteryMode = true;
				}
			}

		}
		public bool GetBatteryMode( ref CMiscDLL _Misc, ref bool bBatteryMode)
		{
			byte errorRet = 0x00;
			// 0x18 << 3 is 0xC0 (192). As a constant that fits in a byte, it needs no cast.
			byte ecCommand = 0x18 << 3;		// 3bit left shift 
			byte paramID = 0x8c;
			byte paramCount = 0x00;
			byte paramValue = 0x00;
			byte cmdRet = 0x00;
			byte batteryMode = 0x00;
			byte reserved1 = 0x00;
			byte reserved2 = 0x00;
			// A read succeeds only when errorRet and cmdRet both come back zero. The mode is then in
			// batteryMode, where zero means slow and anything else means standard.
			if (MiscError.MISC_SUCCESS != _Misc.ExecuteEcH8(ref errorRet, ecCommand, paramID, paramCount, paramValue, ref cmdRet, ref batteryMode, ref reserved1, ref reserved2) ) { return (false); }
			// ec get battery mode.
			if( (errorRet == 0x00 ) && ( cmdRet == 0x00 ))
			{	
				//return success
				if( batteryMode == 0x00)
				{
					bBatteryMode = false;
				}
				else
				{
					bBatteryMode = true;
				}
				return true;
			}
			return (false);
		}

		public bool SetBatteryMode(ref CMiscDLL _Misc, bool bBatteryMode)
		{
			byte errorRet = 0x00;
			byte ecCommand = 0x18 << 3; // 3bit left shift 
			byte paramID = 0x8c;
			byte paramCount = 0x01;
			// The mode is sent as 1 for standard and 0 for slow, the same values stored in the
			// registry.
			byte paramValue = ( bBatteryMode == true ) ? (byte)0x01:(byte)0x00;
			byte cmdRet = 0x00;
			byte reserved1 = 0x00;
			byte reserved2 = 0x00;
			byte reserved3 = 0x00;

			if (MiscError.MISC_SUCCESS != _Misc.ExecuteEcH8(ref errorRet, ecCommand, paramID, paramCount, paramValue, ref cmdRet, ref reserved1, ref reserved2, ref reserved3)) { return (false); }
			// ec set battery mode.
			if ((errorRet == 0x00) && (cmdRet == 0x00))
			{
				//return success
				//write to current registory
				String strRegKey = "Software\\Lorvolin\\PDboard\\" + REG_UIITEM_CURRENT ;
				String strRegData = REG_BATCHARGE_MODE;
				
				uint	uiRegValue	= (true == bBatteryMode) ? 1u: 0u;
				
				// The Current value is written only after the EC accepts the change, so a failed
				// call leaves the registry as it was.
				_Misc.Reg_SetValue(ref strRegKey, ref strRegData, uiRegValue);
				return true;
			}
			return (false);
		}
		private bool RegGetData(string regKey, string regData, out uint value)
		{
			try
			{
				// Opens the 64-bit view of HKLM, so a 32-bit process reads the same keys as a
				// 64-bit one.
				Microsoft.Win32.RegistryKey cRegistryKey = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry64).OpenSubKey(regKey, false);

				if (cRegistryKey != null)
				{
					object CheckValue = cRegistryKey.GetValue(regData);
					// The value is converted through its string form. A non-numeric or negative
					// value throws, is caught, and gives false with value 0.
					if ((CheckValue != null) && (CheckValue.ToString() != ""))
					{
						value = Convert.ToUInt32(CheckValue.ToString());
						cRegistryKey.Close();
						return true;
					}
					cRegistryKey.Close();
					value = 0;
					return false;
				}
			}
			catch (System.Exception)
			{

			}
			value = 0;
			return false;
		}
	}
}
