/*
 * Runs the launcher form as the application's message loop, so SetConfiguration blocks until that
 * form closes or the process exits.
 */
using System.Windows.Forms;
using Talnetec.Core;

namespace Talnetec.Launcher
{
    public class WinForms : IConfigurationProvider
    {
        public void SetConfiguration()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(true);
            launcher.frmLauncher launcher = new launcher.frmLauncher();
            Application.Run(launcher);
        }
    }
}
