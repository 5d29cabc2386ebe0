/*
 * Wraps the native HModeDll library so managed code can call its hold-mode functions. The
 * parameterless constructor builds the library path from the OS and process bitness and loads it
 * through the base class. Each public method then resolves its export with the base class's
 * GetProcAddress, using a nested delegate type as the signature, and passes the arguments and
 * native result straight through. Settings travel as sequential structs passed by reference, so
 * the native side reads or fills them in place. Callbacks are registered by handing managed
 * delegates to the DLL, and the finalizer calls DllFinalize as a last cleanup step.
 */
using System;
using System.Runtime.InteropServices;

namespace Dashboard.HModeDll
{
    public class HModeDllWrapper : UnManagedDll
    {
        /// <summary>
        /// HModeDll.dll 関数ポインタ定義
        /// </summary>
        private class Functions
        {
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate uint Initialize();

            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate uint Finalize();

            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate uint IsHoldMode(ref bool enable);

            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate uint GetHoldModeSupportFunction(ref HoldModeFunction function);

            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate uint GetHoldModeDefaultSettings(ref HoldModeSettings settings);

            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate uint GetHoldModeSettings(ref HoldModeSettings settings);

            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate uint SetHoldModeSettings(ref HoldModeSettings settings);

            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate uint GetHoldModeUserSettings(ref HoldModeUserSettings settings);

            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate uint SetHoldModeUserSettings(ref HoldModeUserSettings settings);

            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate uint RegistHModeSettingChange(HModeSettingChangeHandler handler);

            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate uint UnregistHModeSettingChange(HModeSettingChangeHandler handler);

            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate uint RegistTSMgrSettingChange(TSMgrSettingChangeHandler handler);

            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate uint UnregistTSMgrSettingChange(TSMgrSettingChangeHandler handler);

            /// <summary>
            /// Unlike the uint-returning exports above, the mode functions return bool, which
            /// marshals as a 4-byte Win32 BOOL by default.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate bool GetRequestMode(ref uint mode);

            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate bool SetRequestMode(uint mode);

            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate bool GetLastMode(ref uint mode);

            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate bool GetDefaultMode(ref uint mode);

            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate bool GetSupportMode(ref uint mode);
        }

        //コールバック用デリゲート
        public delegate void HModeSettingChangeHandler();
        /// <summary>
        /// Instances passed to the Regist methods become native function pointers, so the caller
        /// must keep each instance referenced while it is registered, because the pointer alone
        /// does not stop the garbage collector from reclaiming the delegate.
        /// </summary>
        public delegate void TSMgrSettingChangeHandler();

        public class FailedException : Exception
        {
            public FailedException() : base() { }
            public FailedException(string message) : base(message) { }
            public FailedException(string message, Exception inner) : base(message, inner) { }
        }

        /// <summary>
        /// Derives from FailedException, so a catch for FailedException also receives this
        /// exception.
        /// </summary>
        public class ExclusionException : FailedException
        {
            public ExclusionException() : base() { }
            public ExclusionException(string message) : base(message) { }
            public ExclusionException(string message, Exception inner) : base(message, inner) { }
        }

        /// <summary>
        /// HoldModeFunction構造体
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct HoldModeFunction
        {
            /// <summary>
            /// Field order and count must match the native struct because layout is sequential, and
            /// each bool marshals as a 4-byte BOOL by default, so the native side sees eight 4-byte
            /// flags.
            /// </summary>
            public bool fHoldMode;				// HoldModeディスプレイオフの対応 / 未対応
            public bool fTouchScreen;			//タッチスクリーンディスプレイオフの対応 / 未対応
            public bool fKeyboard;				//キーボードディスプレイオフの対応 / 未対応
            public bool fTouchPad;				//タッチパッドディスプレイオフの対応 / 未対応
            public bool fAutoUnlock;			// 自動解除の対応 / 未対応
            public bool fHoldNotify;			//解除通知の対応 / 未対応
            public bool fAutoHOLDEnable;        // 省電力時ディスプレイオフの対応 / 未対応
            public bool fTouchScreenDisable;    // タブレットタッチ操作ロックの対応 / 未対応
        }
        /// <summary>
        /// HoldModeSettings構造体
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct HoldModeSettings
        {
            /// <summary>
            /// Holds enabled states rather than support flags and has seven fields, with no
            /// fHoldNotify, which lives in HoldModeUserSettings, so this struct is not
            /// interchangeable with HoldModeFunction despite the shared names.
            /// </summary>
            public bool fHoldMode;				// HoldModeディスプレイオフの有効 / 無効
            public bool fTouchScreen;			// タッチスクリーンディスプレイオフの有効 / 無効
            public bool fKeyboard;				// キーボードディスプレイオフの有効 / 無効
            public bool fTouchPad;				// タッチパッドディスプレイオフの有効 / 無効
            public bool fAutoUnlock;			// 自動解除 有効 / 無効
            public bool fAutoHOLDEnable;        // 省電力時ディスプレイオフ 有効 / 無効
            public bool fTouchScreenDisable;    // タブレットタッチ操作ロック 有効 / 無効
        }

        /// <summary>
        /// HoldModeUserSettings構造体
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct HoldModeUserSettings
        {
            /// <summary>
            /// A single-flag struct read and written only by the user-settings functions, kept
            /// apart from the hold-mode settings.
            /// </summary>
            public bool fHoldNotify;			//解除通知 有効 / 無効
        }

        //コンストラクタ
        public HModeDllWrapper()
        {
            string programFilesPath;
            // Worked cases: on a 64-bit OS the base folder is Program Files (x86) whatever the
            // process bitness, and on a 32-bit OS the plain Program Files folder is used.
            if (Environment.Is64BitOperatingSystem)
            {
                programFilesPath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);
            }
            else
            {
                programFilesPath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            }
            programFilesPath += @"\Lorvolin\TSMgr\";
            // A 64-bit process gets ...\TSMgr\x64\HModeDll.dll while a 32-bit process gets
            // ...\TSMgr\HModeDll.dll, matching the DLL build to the process because a process can
            // load only native libraries of its own bitness.
            if (Environment.Is64BitProcess)
            {
                programFilesPath += @"x64\";
            }

            programFilesPath += @"HModeDll.dll";

            DllPath = programFilesPath;
            Load(DllPath);
        }

        // デストラクタ
        ~HModeDllWrapper()
        {
            // Any exception is swallowed because one escaping a finalizer would end the process,
            // and this call runs on the finalizer thread at an unspecified time.
            try
            {
                DllFinalize();
            }
            catch (Exception)
            {
            }
        }

        //コンストラクタ
        public HModeDllWrapper(string dllPath) : base(dllPath)
        {
        }

        // DLL初期化処理
        public uint DllInitialize()
        {
            // The native status code is returned as is, with no check of its value here, so
            // callers must inspect it themselves.
            return GetProcAddress<Functions.Initialize>().Invoke();
        }

        // DLL終了処理
        public uint DllFinalize()
        {
            return GetProcAddress<Functions.Finalize>().Invoke();
        }
        
        // HoldMode動作中の取得
        public uint IsHoldMode(ref bool enable)
        {
            // enable is passed by reference so the DLL writes the current hold-mode state into the
            // caller's variable, while the returned uint is the call's status.
            return GetProcAddress<Functions.IsHoldMode>().Invoke(ref enable);
        }

        // HoldMode機能対応状況取得
        public uint GetHoldModeSupportFunction(ref HoldModeFunction function)
        {
            // The DLL fills function in place with the feature support flags.
            return GetProcAddress<Functions.GetHoldModeSupportFunction>().Invoke(ref function);
        }

        // HoldMode初期設定値取得
        public uint GetHoldModeDefaultSettings(ref HoldModeSettings settings)
        {
            // Defaults and current settings share one struct type, so the defaults read here can
            // be passed straight to SetHoldModeSettings.
            return GetProcAddress<Functions.GetHoldModeDefaultSettings>().Invoke(ref settings);
        }

        // HoldMode設定値取得
        public uint GetHoldModeSettings(ref HoldModeSettings settings)
        {
            return GetProcAddress<Functions.GetHoldModeSettings>().Invoke(ref settings);
        }

        // HoldMode設定
        public uint SetHoldModeSettings(ref HoldModeSettings settings)
        {
            // Passed by reference even though it is an input, so the native side receives a
            // pointer to the caller's struct.
            return GetProcAddress<Functions.SetHoldModeSettings>().Invoke(ref settings);
        }

        // HoldModeユーザ設定値取得
        public uint GetHoldModeUserSettings(ref HoldModeUserSettings settings)
        {
            return GetProcAddress<Functions.GetHoldModeUserSettings>().Invoke(ref settings);
        }

        // HoldModeユーザ設定
        public uint SetHoldModeUserSettings(ref HoldModeUserSettings settings)
        {
            return GetProcAddress<Functions.SetHoldModeUserSettings>().Invoke(ref settings);
        }

        // [変更通知]HoldMode設定変更コールバックの追加登録
        public uint RegistHModeSettingChange(HModeSettingChangeHandler handler)
        {
            return GetProcAddress<Functions.RegistHModeSettingChange>().Invoke(handler);
        }

        // HoldMode設定変更コールバックの削除登録
        public uint UnregistHModeSettingChange(HModeSettingChangeHandler handler)
        {
            return GetProcAddress<Functions.UnregistHModeSettingChange>().Invoke(handler);
        }

        // [変更通知]TSMgr設定変更コールバックの追加登録
        public uint RegistTSMgrSettingChange(TSMgrSettingChangeHandler handler)
        {
            // Follows the same pattern as the hold-mode callbacks but for a separate TSMgr
            // notification, and its own delegate type keeps the two kinds of handler from being
            // swapped at compile time.
            return GetProcAddress<Functions.RegistTSMgrSettingChange>().Invoke(handler);
        }

        // TSMgr設定変更コールバックの削除登録
        public uint UnregistTSMgrSettingChange(TSMgrSettingChangeHandler handler)
        {
            return GetProcAddress<Functions.UnregistTSMgrSettingChange>().Invoke(handler);
        }

        /// <summary>
        /// mode receives a value written by the DLL, and the bool result reports the call's outcome
        /// rather than the mode itself.
        /// </summary>
        public bool GetRequestMode(ref uint mode)
        {
            return GetProcAddress<Functions.GetRequestMode>().Invoke(ref mode);
        }

        public bool SetRequestMode(uint mode)
        {
            // mode is passed by value, making this the only mode function that sends a value
            // instead of receiving one.
            return GetProcAddress<Functions.SetRequestMode>().Invoke(mode);
        }

        public bool GetLastMode(ref uint mode)
        {
            return GetProcAddress<Functions.GetLastMode>().Invoke(ref mode);
        }

        public bool GetDefaultMode(ref uint mode)
        {
            // The default, last and supported modes each fill a caller-supplied uint by reference,
            // the same way GetRequestMode does.
            return GetProcAddress<Functions.GetDefaultMode>().Invoke(ref mode);
        }

        public bool GetSupportMode(ref uint mode)
        {
            return GetProcAddress<Functions.GetSupportMode>().Invoke(ref mode);
        }
    }
}
