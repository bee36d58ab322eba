using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PEBrowse64;
using Xunit;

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
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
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

        static readonly List<Form> Created = new List<Form>();

        // A main window as the program starts it: created and loaded.
        public static MainForm LoadedMainForm()
        {
            MainForm form = new MainForm();
            Created.Add(form);
            Call(form, "MainForm_Load", form, EventArgs.Empty);
            return form;
        }

        // Disposes the main windows a test made, whatever became of the test: the tool strips of
        // one left behind would stand in for the next one's main menu
        public static void DisposeMainForms()
        {
            foreach (Form form in Created)
            {
                form.Dispose();
            }
            Created.Clear();
        }

        public static string DataFile(string name)
        {
            return Path.Combine(Path.GetDirectoryName(typeof(Program).Assembly.Location), "data", name);
        }

        // The main window, shown, with a test image loaded as File > Open loads it.
        public static MainForm Browse(string name)
        {
            MainForm form = LoadedMainForm();
            // From the default settings, whatever earlier tests saved
            Field<Settings>(form, "pSettings").SetDefaults();
            Field<Settings>(form, "pSettings").RecentModulesList.Clear();
            form.Show();
            form.Activate();
            Application.DoEvents();
            Assert.True((bool)Call(form, "BrowseModule", DataFile(name)));
            return form;
        }

        // The index node at the end of a path of node texts.
        public static TreeNode Node(MainForm form, params string[] path)
        {
            TreeNodeCollection nodes = Field<TreeView>(form, "MainTreeView").Nodes;
            TreeNode found = null;
            foreach (string text in path)
            {
                found = nodes.Cast<TreeNode>().First(node => node.Text == text);
                nodes = found.Nodes;
            }
            return found;
        }

        // The texts of a node's children
        public static string[] Children(MainForm form, params string[] path)
        {
            return Node(form, path).Nodes.Cast<TreeNode>().Select(node => node.Text).ToArray();
        }

        // Selects a node and opens a view on it with a View menu item, as a user does.
        public static Form OpenView(MainForm form, TreeNode node, string handler)
        {
            Field<TreeView>(form, "MainTreeView").SelectedNode = node;
            Call(form, handler, form, EventArgs.Empty);
            Application.DoEvents();
            return form.MdiChildren.Last();
        }

        public static string[] Lines(Form view, string listBox)
        {
            return Field<ListBox>(view, listBox).Items.Cast<object>().Select(item => item.ToString()).ToArray();
        }

        // Runs an action; each modal dialog it shows is handed to answer, which fills it in and
        // closes it by setting its DialogResult. Message boxes are handed on with their text.
        public static void AnswerDialogs(Action action, Action<Form, string> answer)
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 50;
            timer.Tick += (sender, e) =>
            {
                foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible).ToArray())
                {
                    FieldInfo text = dialog.GetType().GetField("msgbox_text", Any);
                    answer(dialog, text != null ? (string)text.GetValue(dialog) : null);
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                timer.Dispose();
            }
        }

        // The texts of the message boxes an action shows, each answered with answer.
        public static List<string> MessageBoxes(Action action, DialogResult answer)
        {
            List<string> shown = new List<string>();
            AnswerDialogs(action, (dialog, text) =>
            {
                shown.Add(text);
                dialog.DialogResult = answer;
            });
            return shown;
        }
    }
}
