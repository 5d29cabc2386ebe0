/*
 * Declares an empty class that has only a parameterless constructor.
 */
using DashboardInstaller.Common;
using System.Windows.Forms;

namespace DashboardInstaller.Common
{
    class IssFileManager
    {
        public IssFileManager()
        {

        }

    }
}
