/*
 * Finds two helper executables under the Program Files folder and runs them with a command-line
 * switch to read or change a notification setting, returning the process exit code as the value.
 * Each public Get or Set method pairs the fan or dust executable with one of the -default,
 * -current, -enable or -disable switches and passes them to ExecApp. A true return means the
 * process finished within the wait and exited with a code other than CMD_RESULT_FAILED. Only in
 * that case is the ref result written.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace Dashboard
{
    public class Ui0050Func
    {
        private const string EXEC_APP_FOLDER_NAME = @"Lorvolin\WrnNotif";
        private const string EXEC_APP_FILE_NAME_FAN = "WrnNotif.exe";
        private const string EXEC_APP_FILE_NAME_DUST = "FClogPop.exe";

        /// <summary>
        /// Upper bound on each helper run. A process still running after this is treated as a
        /// failed call.
        /// </summary>
        private const int EXEC_APP_WAIT = 10000; //[ms]

        private const string CMD_GET_DEFAULT = "-default";
        private const string CMD_GET_CURRENT = "-current";
        private const string CMD_SET_ENABLE = "-enable";
        private const string CMD_SET_DISABLE = "-disable";

        public const int CMD_RESULT_SUCCEED = 0;
        public const int CMD_RESULT_FAILED = -1;

        /// <summary>
        /// UserControlUI reads a -current exit code equal to NOTIFY_VALUE_SHOW as enabled and any
        /// other code as disabled.
        /// </summary>
        public const int NOTIFY_VALUE_SHOW = 1;
        public const int NOTIFY_VALUE_HIDE = 0;

        public const int DEFAULT_VAL_NOTIFY_FAN = 1;
        public const int DEFAULT_VAL_NOTIFY_DUST = 1;

        /// <summary>
        /// Environment resolves ProgramFiles according to process bitness. A 32-bit process on
        /// 64-bit Windows therefore looks under the x86 Program Files folder.
        /// </summary>
        private static String ExecAppFolder
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles),
                                    EXEC_APP_FOLDER_NAME);
            }
        }

        public static string ExecAppFilePath_Fan
        {
            get
            {
                return Path.Combine(ExecAppFolder,
                                    EXEC_APP_FILE_NAME_FAN);
            }
        }

        public static string ExecAppFilePath_Dust
        {
            get
            {
                return Path.Combine(ExecAppFolder,
                                    EXEC_APP_FILE_NAME_DUST);
            }
        }

        public static bool IsExistExecApp_Fan()
        {
            return File.Exists(ExecAppFilePath_Fan);
        }

        public static bool IsExistExecApp_Dust()
        {
            return File.Exists(ExecAppFilePath_Dust);
        }

        /// <summary>
        /// nResult is left unchanged on every false path: a timeout, exit code -1, or any exception
        /// such as Start failing on a missing file. Callers therefore preset it before calling. For
        /// example, exit code 1 returns true with nResult 1, while exit code -1 returns false with
        /// nResult as it was.
        /// </summary>
        private static bool ExecApp(string strExecFileName, string strCmd, ref int nResult)
        {
            try
            {
                using (Process execProcess = new Process())
                {
                    execProcess.StartInfo.FileName = strExecFileName;
                    execProcess.StartInfo.Arguments = strCmd;

                    execProcess.Start();

                    execProcess.WaitForExit(EXEC_APP_WAIT);

                    // WaitForExit returns after at most 10 s. If the process is still running at
                    // that point, the call fails.
                    if (execProcess.HasExited == false)
                    {//process timeout
                        return false;
                    }

                    if (execProcess.ExitCode == CMD_RESULT_FAILED)
                    {
                        return false;
                    }

                    nResult = execProcess.ExitCode;
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        public static bool GetCurrentNotifyFan(ref int nResult)
        {
            return ExecApp(ExecAppFilePath_Fan, CMD_GET_CURRENT, ref nResult);
        }

        public static bool GetDefaultNotifyFan(ref int nResult)
        {
            return ExecApp(ExecAppFilePath_Fan, CMD_GET_DEFAULT, ref nResult);
        }

        /// <summary>
        /// true selects -enable and false selects -disable. The same mapping applies to the dust
        /// setter below.
        /// </summary>
        public static bool SetCurrentNotifyFan(bool bValue, ref int nResult)
        {
            return ExecApp(ExecAppFilePath_Fan, (bValue) ? CMD_SET_ENABLE : CMD_SET_DISABLE, ref nResult);
        }

        public static bool GetCurrentNotifyDust(ref int nResult)
        {
            return ExecApp(ExecAppFilePath_Dust, CMD_GET_CURRENT, ref nResult);
        }

        public static bool GetDefaultNotifyDust(ref int nResult)
        {
            return ExecApp(ExecAppFilePath_Dust, CMD_GET_DEFAULT, ref nResult);
        }

        public static bool SetCurrentNotifyDust(bool bValue, ref int nResult)
        {
            return ExecApp(ExecAppFilePath_Dust, (bValue) ? CMD_SET_ENABLE : CMD_SET_DISABLE, ref nResult);
        }
    }
}
