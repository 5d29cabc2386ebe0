/*
 * Loads a native Windows library and calls its exported functions through managed delegates. Load
 * stores the module handle, GetProcDelegate looks up exports in that module, and Dispose frees it;
 * all three share the one handle field.
 */
using System;
using System.Runtime.InteropServices;

namespace Ui0004
{
    public class UnManagedDll : IDisposable
    {
        private IntPtr moduleHandle;

        [DllImport("kernel32.dll", EntryPoint = "LoadLibraryW", CharSet = CharSet.Unicode)]
        public static extern IntPtr LoadLibraryW(string dllToLoad);

        /// <summary>
        /// Ansi because GetProcAddress takes export names only as narrow strings.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetProcAddress", CharSet = CharSet.Ansi)]
        public static extern IntPtr GetProcAddress(IntPtr hModule, string procedureName);

        [DllImport("kernel32.dll", EntryPoint = "FreeLibrary", CharSet = CharSet.Unicode)]
        public static extern bool FreeLibrary(IntPtr hModule);

        public UnManagedDll() { }

        public bool Load(string lpFileName)
        {
            // Calling Load again frees the module loaded before.
            if (moduleHandle != IntPtr.Zero)
            {
                FreeLibrary(moduleHandle);
            }
            // On failure LoadLibraryW returns zero, which is stored, so the object then holds no
            // module.
            moduleHandle = LoadLibraryW(lpFileName);
            if(moduleHandle != IntPtr.Zero)
            {
                return true;
            }
            return false;
        }

        public IntPtr ModuleHandle
        {
            get { return moduleHandle; }
        }

        public T GetProcDelegate<T>(string method) where T : class
        {
            var address = GetProcAddress(moduleHandle, method);
            // T should be a delegate type matching the export's signature.
            return Marshal.GetDelegateForFunctionPointer(address, typeof(T)) as T;
        }

        public void Dispose()
        {
            FreeLibrary(moduleHandle);
            // Clearing the handle lets a later Load skip freeing a module already released.
            moduleHandle = IntPtr.Zero;
        }
    }
}
