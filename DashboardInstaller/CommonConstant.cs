/*
 * Holds the installer's string constants: XML file names, slash-style command-line switches, a
 * setup file name and folder, and a launch verb with dash-style argument strings.
 */
namespace DashboardInstaller
{
    class CommonConstant
    {
        /// <summary>
        /// Bare file names with no directory part.
        /// </summary>
        public const string XML_FILENAME_INFO               = @"info.xml";
        public const string XML_FILE_NAME_MAIN_ITEMS        = @"MainItems.xml";
        public const string XML_FILE_NAME_SUB_ITEMS         = @"SubItems.xml";
        public const string XML_FILE_NAME_UI_SETTINGS       = @"UI.xml";

        /// <summary>
        /// Slash-style switches, kept apart from the dash-style argument strings further down.
        /// </summary>
        public const string ARG_SILENT      = @"/s";
        public const string ARG_REMOVE      = @"/r";     //remove thing
        public const string ARG_MODIFY      = @"/m";     //modify
        public const string ARG_XML         = @"/i";
        public const string ARG_EXPORT      = @"/e";          //export to xml

        public const string FILENAME_SETUP              = @"setup.exe";
        /// <summary>
        /// The trailing backslash lets a file name be appended directly, e.g. "Main\" + "setup.exe"
        /// gives "Main\setup.exe".
        /// </summary>
        public const string FILEPATH_MAIN               = @"Main\";            

        public const string INSTALL_VERB_RUNAS          = @"RunAs";
        public const string INSTALL_ARGUMENTS_SILENT    = @"-s";
        public const string INSTALL_ARGUMENTS_SILENT_UNINST = @"-s -f1";
        public const string FILENAME_SILENT_UNINSTALL   = @"uninst.iss";
        public const string INSTALL_ARGUMENTS_UIITEM    = @"-UiItem";
    }
}
