/*
 * Finds the application folder once per instance and resolves relative settings-file paths against
 * it. The constructor first tries InstallLocation from an uninstall entry in the 32-bit
 * HKEY_LOCAL_MACHINE view, keeping it only if that folder exists. Otherwise it falls back to the
 * folder of the running executable.
 */
using System;
using System.IO;
using Microsoft.Win32;
using System.Diagnostics;

namespace Dashboard
{
    class BaseSettingXML
    {
        private String _AppPath;
        private const string _RegPath = @"Software\Microsoft\Windows\CurrentVersion\Uninstall\{CA459F65-AD2E-4DD7-A669-47C4FF64357F}";
        private const string _RegValue = @"InstallLocation";

        protected BaseSettingXML()
        {
            try
            {
                using (RegistryKey regKey = RegistryKey.OpenBaseKey(
                    RegistryHive.LocalMachine, RegistryView.Registry32).OpenSubKey(_RegPath, false))
                {
                    if (regKey != null)
                    {
                        // A missing value makes GetValue return null, and ToString then throws;
                        // the catch below turns that into the fallback.
                        String strTemp = regKey.GetValue(_RegValue).ToString();
                        if (Directory.Exists(strTemp))
                        {
                            _AppPath = strTemp;
                        }
                    }
                }
            }
            catch (Exception /*e*/)
            {
            }

            if (_AppPath == null)
            {
                String appfile = Process.GetCurrentProcess().MainModule.FileName;
                _AppPath = Path.GetDirectoryName(appfile);
            }
        }

        protected void MakeAbsolutePath(ref string strFile)
        {
            if (_AppPath != null)
            {
                //絶対パスが相対パスかを調べる
                if (!Path.IsPathRooted(strFile))
                {
                    String strTemp = Path.Combine(_AppPath, strFile);
                    // "DefaultSettings.xml" becomes "<AppPath>\DefaultSettings.xml" only if that
                    // folder exists; otherwise the path stays relative.
                    if (Directory.Exists(Path.GetDirectoryName(strTemp)))
                    {
                        strFile = strTemp;
                    }
                }
            }

        }
    }
}
