using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ZENLEREX.Win.Common;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace ZENLEREX.Tests
{
    /// <summary>
    /// Drives the program's forms as a user would: each test starts on its own copy of the data file;
    /// modal dialogs and message boxes are answered by a WinForms timer.
    /// </summary>
    internal static class Ui
    {
        public static readonly List<string> Messages = new List<string>();
        private static Queue<Func<Form, bool>> Steps = new Queue<Func<Form, bool>>();
        private static Exception Failure;

        /// <summary>A fresh copy of the seed data behind the server replacement, for this user.</summary>
        public static string Start(string user = "U01")
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) f.Dispose();
            string file = Path.Combine(Path.GetTempPath(), "ZENLEREX" + Guid.NewGuid().ToString("N") + ".xml");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ZENLEREXData.xml"), file);
            StaticVariable.OperationUserCode = user;
            StaticVariable.sZENLEREXWebService = new ZENLEREX.WebService.ZENLEREXWebService(file);
            Messages.Clear();
            Steps.Clear();
            return file;
        }

        public static object Field(object o, string name)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (f != null) return f.GetValue(o);
            }
            throw new ArgumentException(name);
        }

        public static void Call(object o, string method, params object[] args)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length && x.DeclaringType == t);
                if (m != null) { m.Invoke(o, args); return; }
            }
            throw new ArgumentException(method);
        }

        /// <summary>Clicks the toolbar button with this tag.</summary>
        public static void Click(Form form, string tag)
        {
            ToolBar bar = (ToolBar)Field(form, "toolBarBase");
            ToolBarButton button = bar.Buttons.Cast<ToolBarButton>().First(b => (string)b.Tag == tag);
            Assert(button.Enabled && button.Visible, tag + " is not enabled");
            Act(() => Call(bar, "OnButtonClick", new ToolBarButtonClickEventArgs(button)));
        }

        /// <summary>Runs a user action; the answers to the dialogs it opens must all have been given.</summary>
        public static void Act(Action action)
        {
            Failure = null;
            Timer watchdog = new Timer { Interval = 3000 };
            watchdog.Tick += delegate
            {
                Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.Modal);
                if (top == null || Steps.Count > 0) return;
                Failure = new Exception("unexpected dialog " + top.GetType().Name + ": " + (top.GetType().Name == "MessageBoxForm" ? Field(top, "msgbox_text") : top.Text));
                top.Close();
            };
            watchdog.Start();
            try { action(); }
            finally { watchdog.Dispose(); }
            if (Failure != null) throw new Exception("a dialog step failed", Failure);
            Assert(Steps.Count == 0, Steps.Count + " dialog steps were not reached; messages: " + string.Join(" | ", Messages));
        }

        public static ToolBarButton Button(Form form, string tag)
        {
            return ((ToolBar)Field(form, "toolBarBase")).Buttons.Cast<ToolBarButton>().First(b => (string)b.Tag == tag);
        }

        public static void Press(Form form, Keys key)
        {
            Act(() => Call(form, "OnKeyDown", new KeyEventArgs(key)));
        }

        /// <summary>Types into a text input and leaves it.</summary>
        public static void Type(Control input, string text)
        {
            TextBox box = (TextBox)Field(input, "Box");
            Call(box, "OnEnter", EventArgs.Empty);
            box.Text = text;
            Call(box, "OnLeave", EventArgs.Empty);
        }

        /// <summary>Edits a grid cell as the user does: the value, then the end of the edit.</summary>
        public static void Edit(ZENLEREX.Win.UserControl.GridInput grid, int row, string col, object value)
        {
            grid[row, col] = value;
            DataGridView view = (DataGridView)Field(grid, "View");
            view.CurrentCell = view[grid.Cols[col].Index, row - grid.Rows.Fixed];
            Call(view, "OnCellEndEdit", new DataGridViewCellEventArgs(grid.Cols[col].Index, row - grid.Rows.Fixed));
        }

        public static void ClickButton(Form form, string field)
        {
            ((Button)Field(form, field)).PerformClick();
        }

        /// <summary>
        /// Answers the forms that open modally, in order: each step gets the newest open form and
        /// returns true when it has dealt with it. A message box is recorded and closed with its
        /// first button's result unless a step takes it.
        /// </summary>
        public static void Answer(params Func<Form, bool>[] steps)
        {
            Queue<Func<Form, bool>> queue = Steps = new Queue<Func<Form, bool>>(steps);
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                if (queue.Count == 0) { timer.Stop(); timer.Dispose(); return; }
                Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.Modal);
                try
                {
                    if (top != null && queue.Peek()(top)) queue.Dequeue();
                }
                catch (Exception e)
                {
                    Failure = e;
                    queue.Clear();
                    top.Close();
                }
            };
            timer.Start();
        }

        /// <summary>A step that closes a message box with this result, recording its text.</summary>
        public static Func<Form, bool> Message(DialogResult result = DialogResult.OK)
        {
            return f =>
            {
                if (f.GetType().Name != "MessageBoxForm") return false;
                Messages.Add((string)Field(f, "msgbox_text"));
                f.DialogResult = result;
                return true;
            };
        }

        /// <summary>A step that acts on a dialog of type T and then closes it.</summary>
        public static Func<Form, bool> On<T>(Action<T> act) where T : Form
        {
            return f =>
            {
                if (!(f is T)) return false;
                act((T)f);
                if (f.Visible) f.Close();
                return true;
            };
        }

        private static void Assert(bool ok, string what)
        {
            if (!ok) throw new InvalidOperationException(what);
        }
    }
}
