using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Dashboard
{
    /// <summary>
    /// Base class of the UI items' native library wrappers. Load throws when the library cannot be
    /// loaded, so a wrapper whose constructor loads fails to construct; each export is looked up by
    /// the name of the delegate type that describes it.
    /// </summary>
    public class UnManagedDll
    {
        private IntPtr moduleHandle;

        [DllImport("kernel32.dll", EntryPoint = "LoadLibraryW", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr LoadLibraryW(string dllToLoad);

        [DllImport("kernel32.dll", EntryPoint = "GetProcAddress", CharSet = CharSet.Ansi)]
        private static extern IntPtr GetProcAddress(IntPtr hModule, string procedureName);

        [DllImport("kernel32.dll", EntryPoint = "FreeLibrary")]
        private static extern bool FreeLibrary(IntPtr hModule);

        public UnManagedDll() { }

        public UnManagedDll(string path)
        {
            DllPath = path;
            Load(path);
        }

        ~UnManagedDll()
        {
            if (moduleHandle != IntPtr.Zero)
            {
                FreeLibrary(moduleHandle);
            }
        }

        /// <summary>
        /// The path of the library that was (or was to be) loaded.
        /// </summary>
        public string DllPath { get; set; }

        public void Load(string lpFileName)
        {
            moduleHandle = LoadLibraryW(lpFileName);
            if (moduleHandle == IntPtr.Zero)
            {
                throw new Win32Exception(Marshal.GetLastWin32Error(), lpFileName);
            }
        }

        /// <summary>
        /// The export named like the delegate type T, as a T.
        /// </summary>
        protected T GetProcAddress<T>() where T : class
        {
            IntPtr address = GetProcAddress(moduleHandle, typeof(T).Name);
            if (address == IntPtr.Zero)
            {
                throw new EntryPointNotFoundException(typeof(T).Name);
            }
            return Marshal.GetDelegateForFunctionPointer(address, typeof(T)) as T;
        }
    }
}
