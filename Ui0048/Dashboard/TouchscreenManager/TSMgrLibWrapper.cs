/*
 * Wraps a native touchscreen manager library loaded at run time and exposes each of its exports as
 * a managed method. The default constructor builds the library path from the Program Files folder
 * and the process bitness, stores it in DllPath and loads it. Each wrapper method gets a delegate
 * of the matching nested type from the base class's GetProcAddress and invokes it. Most exports
 * return a uint status whose high bit marks failure, which Succeeded and Failed read; the mode
 * exports return bool. The constructor does not call DllInitialize, while the finalizer calls
 * DllFinalize.
 */
using System;
using System.Runtime.InteropServices;

namespace Dashboard.TouchscreenManager
{
    public class TSMgrLibWrapper : UnManagedDll
    {
        #region constructor
        public TSMgrLibWrapper()
        {
            string path;
            // On a 64-bit OS the install root is the 32-bit Program Files folder even for a 64-bit
            // process; the process bitness only picks the x64 subfolder below it.
            if (Environment.Is64BitOperatingSystem)
            {
                path = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);
            }
            else
            {
                path = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            }
            path += @"\Lorvolin\TSMgr\";
            // Example: a 64-bit process on a 64-bit OS ends with TSMgr\x64\TSMgrLib.dll under
            // Program Files (x86), while a 32-bit process there gets TSMgr\TSMgrLib.dll, so the
            // loaded binary matches the process bitness.
            if (Environment.Is64BitProcess)
            {
                path += @"x64\";
            }
            path += @"TSMgrLib.dll";

            DllPath = path;

            Load(DllPath);
        }

        /// <summary>
        /// Exceptions are swallowed because an exception escaping a finalizer terminates the
        /// process, and this runs on the finalizer thread at an unpredictable time.
        /// </summary>
        ~TSMgrLibWrapper()
        {
            try
            {
                DllFinalize();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Uses the caller's path as given, with no Program Files or bitness lookup, and hands it
        /// straight to the base constructor.
        /// </summary>
        public TSMgrLibWrapper(string dllPath)
            : base(dllPath)
        {
        }
        #endregion

        #region Common function

        /// <summary>
        /// Each delegate type gives one native export's signature; Cdecl makes the marshaler use
        /// the caller-cleans-stack convention, and a mismatch with the export would corrupt the
        /// stack.
        /// </summary>
        private class Functions
        {
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate uint Initialize();

            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate uint Finalize();

            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate uint RegistTSMgrSettingChange(TSMgrSettingChangeHandler handler);

            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate uint UnregistTSMgrSettingChange(TSMgrSettingChangeHandler handler);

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

            /// <summary>
            /// From here on the exports report their answer through a ref bool parameter and return
            /// a uint status code, unlike the mode exports above.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate uint IsAvailableTouchPanel(ref bool available);

            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate uint IsEnableTouchPanel(ref bool enable);

            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate uint EnableTouchPanel(bool enable);

            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate uint IsDisableWithDisplay(ref bool enable);

            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate uint DisableWithDisplay(bool enable);

            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate uint GetDefaultDisableWithDisplay(ref bool enable);

            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate uint IsDisableWithDock(ref bool enable);

            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate uint DisableWithDock(bool enable);

            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate uint GetDefaultDisableWithDock(ref bool enable);
        }

        public uint DllInitialize()
        {
            return GetProcAddress<Functions.Initialize>()();
        }

        public uint DllFinalize()
        {
            return GetProcAddress<Functions.Finalize>()();
        }

        /// <summary>
        /// The native side keeps a function pointer to the handler, so the caller must keep the
        /// delegate referenced until it is unregistered; otherwise the garbage collector can free
        /// it while native code still holds the pointer.
        /// </summary>
        public uint RegistTSMgrSettingChange(TSMgrSettingChangeHandler handler)
        {
            return GetProcAddress<Functions.RegistTSMgrSettingChange>()(handler);
        }

        public uint UnregistTSMgrSettingChange(TSMgrSettingChangeHandler handler)
        {
            return GetProcAddress<Functions.UnregistTSMgrSettingChange>()(handler);
        }

        public const uint TSMGRLIB_SUCCESS = 0x00000000; // This value is for reference, do not use for comparison directly.
        public const uint TSMGRLIB_FAILURE = 0x80000000; // This value is for reference, do not use for comparison directly.
        /// <summary>
        /// Specific failure codes keep the high bit of TSMGRLIB_FAILURE and add a small value, so
        /// 0x80000001 through 0x80000003 all count as failures under Failed.
        /// </summary>
        public const uint TSMGRLIB_EXCLUSION = TSMGRLIB_FAILURE | 0x01;
        public const uint TSMGRLIB_NOTIMPLEMENT = TSMGRLIB_FAILURE | 0x02;
        public const uint TSMGRLIB_NOTSUPPORTED = TSMGRLIB_FAILURE | 0x03;

        #region exception class

        public class FailedException : Exception
        {
            public FailedException()
            {
            }

            public FailedException(string message) : base(message)
            {
            }

            public FailedException(string message, Exception inner) : base(message, inner)
            {
            }
        }

        /// <summary>
        /// Derives from FailedException, so a catch of FailedException also catches exclusion
        /// failures.
        /// </summary>
        public class ExclusionException : FailedException
        {
            public ExclusionException()
            {
            }

            public ExclusionException(string message) : base(message)
            {
            }

            public ExclusionException(string message, Exception inner) : base(message, inner)
            {
            }
        }

        #endregion

        /// <summary>
        /// The mode exports return bool directly, so their result is not a status code and must not
        /// be passed to Succeeded or Failed.
        /// </summary>
        public bool GetRequestMode(ref uint mode)
        {
            return GetProcAddress<Functions.GetRequestMode>()(ref mode);
        }

        public bool SetRequestMode(uint mode)
        {
            return GetProcAddress<Functions.SetRequestMode>()(mode);
        }

        public bool GetLastMode(ref uint mode)
        {
            return GetProcAddress<Functions.GetLastMode>()(ref mode);
        }

        public bool GetDefaultMode(ref uint mode)
        {
            return GetProcAddress<Functions.GetDefaultMode>()(ref mode);
        }

        // support mode
        public bool GetSupportMode(ref uint mode)
        {
            return GetProcAddress<Functions.GetSupportMode>()(ref mode);
        }

        // touch panel
        public uint IsAvailableTouchPanel(ref bool available)
        {
            return GetProcAddress<Functions.IsAvailableTouchPanel>()(ref available);
        }

        public uint IsEnableTouchPanel(ref bool enable)
        {
            return GetProcAddress<Functions.IsEnableTouchPanel>()(ref enable);
        }

        public uint EnableTouchPanel(bool enable)
        {
            return GetProcAddress<Functions.EnableTouchPanel>()(enable);
        }

        public uint IsDisableWithDisplay(ref bool enable)
        {
            return GetProcAddress<Functions.IsDisableWithDisplay>()(ref enable);
        }

        public uint DisableWithDisplay(bool enable)
        {
            return GetProcAddress<Functions.DisableWithDisplay>()(enable);
        }

        public uint GetDefaultDisableWithDisplay(ref bool enable)
        {
            return GetProcAddress<Functions.GetDefaultDisableWithDisplay>()(ref enable);
        }

        public uint IsDisableWithDock(ref bool enable)
        {
            return GetProcAddress<Functions.IsDisableWithDock>()(ref enable);
        }

        public uint DisableWithDock(bool enable)
        {
            return GetProcAddress<Functions.DisableWithDock>()(enable);
        }

        public uint GetDefaultDisableWithDock(ref bool enable)
        {
            return GetProcAddress<Functions.GetDefaultDisableWithDock>()(ref enable);
        }

        // TSMgrLib delegate
        public delegate void TSMgrSettingChangeHandler();

        // utility
        public static bool Succeeded(uint retCode)
        {
            // Only the high bit is tested, so any code with it clear counts as success: for
            // example 0x00000001 succeeds and 0x80000002 fails.
            return (retCode & TSMGRLIB_FAILURE) == 0;
        }

        public static bool Failed(uint retCode)
        {
            return (retCode & TSMGRLIB_FAILURE) != 0;
        }
        
        #endregion
    }
}
