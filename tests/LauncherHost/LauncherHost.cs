/*
 * Loads a launcher the way the Player's Main does, for the tests. Run on its own
 * ("LauncherHost DEMODIR LAUNCHER.dll CONTROL") it clicks CONTROL on the launcher's form once the
 * form shows, so a test can see how the process ends.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Talnetec.Core;

public static class LauncherHost
{
    /// <summary>Puts the built launcher into demoDir/dll/, names it in the configuration and
    /// returns the last type of it that implements IConfigurationProvider.</summary>
    public static IConfigurationProvider Load(string demoDir, string launcher)
    {
        Kak.DemoDir = demoDir;
        Directory.CreateDirectory(demoDir + "dll");
        File.Copy(Path.Combine(Path.GetDirectoryName(typeof(LauncherHost).Assembly.Location), "..", launcher), demoDir + "dll/" + launcher);
        Configuration.Load();
        Configuration.get().Launcher = "dll/" + launcher;
        IConfigurationProvider p = null;
        foreach (Type t in Util.LoadAssembly(Configuration.get().Launcher).GetTypes())
            if (t.GetInterface("Talnetec.Core.IConfigurationProvider") != null)
                p = (IConfigurationProvider)Activator.CreateInstance(t);
        return p;
    }

    /// <summary>Once the first form shows, lets choose act on it, then clicks its control.</summary>
    public static void ClickWhenShown(string control, Action<Form> choose)
    {
        EventHandler idle = null;
        idle = delegate
        {
            Application.Idle -= idle;
            Form form = Application.OpenForms[0];
            choose(form);
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(form.Controls[control], new object[] { EventArgs.Empty });
        };
        Application.Idle += idle;
    }

    static int Main(string[] args)
    {
        IConfigurationProvider p = Load(args[0], args[1]);
        ClickWhenShown(args[2], form => { });
        p.SetConfiguration();
        return 0;
    }
}
