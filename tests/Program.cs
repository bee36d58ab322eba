using System;
using System.Configuration;
using System.Reflection;
using System.Windows.Forms;
using PEBrowse64;

namespace PEBrowse64.Tests
{
    /// <summary>
    /// Reaches the forms' private members the way their event wiring does.
    /// </summary>
    static class Program
    {
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        public static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, Any).GetValue(target);
        }

        public static object Call(object target, string name, params object[] args)
        {
            try
            {
                return target.GetType().GetMethod(name, Any).Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        // As at a restart, the next read of the configuration file sees what was saved: Mono's
        // configuration system keeps the file it read first, so that is dropped.
        public static void RereadConfiguration()
        {
            object system = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            system.GetType().GetField("cfg", Any).SetValue(system, null);
            ConfigurationManager.RefreshSection("appSettings");
        }

        // A main window as the program starts it: created and loaded.
        public static MainForm LoadedMainForm()
        {
            MainForm form = new MainForm();
            Call(form, "MainForm_Load", form, EventArgs.Empty);
            return form;
        }
    }
}
