using System;

namespace Dashboard
{
    public class Ui0042Func
    {
        private const string EXEC_APP_FOLDER_NAME = "Lorvolin\\PDboard\\Control\\Ui0042";
        private const string EXEC_APP_FILE_NAME = "wldiag.exe";
        private const string APP_HELP_FOLDER_NAME = "Lorvolin\\pcmanual\\PDboard";

        /// <summary>
        ///  実行ファイルパスを取得する
        /// </summary>
        /// <returns>実行ファイルパス</returns>
        public static string GetExecAppFilePath()
        {
            // Builds the path under "Program Files" on the system drive. For example, with a
            // system directory of C:\Windows\system32, the path becomes C:\Program
            // Files\Lorvolin\PDboard\Control\Ui0042\wldiag.exe.
            return string.Format("{0}Program Files\\{1}\\{2}",
                System.IO.Path.GetPathRoot(System.Environment.SystemDirectory),
                EXEC_APP_FOLDER_NAME,
                EXEC_APP_FILE_NAME);
        }

        /// <summary>
        /// 実行ファイルの確認
        /// </summary>
        /// <returns>実行ファイルが存在する場合はtrue</returns>
        public static bool IsExistExecAppFile()
        {
            // This result is checked once, at construction, to decide whether the tile is shown at
            // all.
            return System.IO.File.Exists(GetExecAppFilePath());
        }
    }
}
