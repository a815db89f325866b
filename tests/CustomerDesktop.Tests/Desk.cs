using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CUSTOMER;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CustomerDesktop.Tests
{
    /// <summary>
    /// The SQL Server stand-in on the port App.config names, with QUICKN made anew from the
    /// program's schema.
    /// </summary>
    public sealed class Quickn : IDisposable
    {
        readonly Process _server;

        public Quickn()
        {
            // Connections pooled for an earlier server are gone with it.
            System.Data.SqlClient.SqlConnection.ClearAllPools();
            string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../.."));
            string data = Path.Combine(Path.GetTempPath(), "quickn-" + Guid.NewGuid().ToString("N"));
            _server = Process.Start(new ProcessStartInfo("dotnet", $"\"{root}/stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll\" --port 14331 --data \"{data}\" --schema QUICKN=\"{root}/Customer/db/quickn.sql\"") { UseShellExecute = false, RedirectStandardOutput = true });
            for (var until = DateTime.Now.AddSeconds(30); ; Thread.Sleep(200))
            {
                try { using (new TcpClient("127.0.0.1", 14331)) break; }
                catch (SocketException) { if (DateTime.Now > until) throw; }
            }
        }

        public void Dispose()
        {
            _server.Kill();
            _server.WaitForExit();
        }
    }

    /// <summary>
    /// What the user does: the form shown as the program shows it, its wired handlers raised
    /// through the controls, message boxes answered with their first button (OK or Yes), and
    /// other dialogs answered by the test.
    /// </summary>
    public sealed class Desk : IDisposable
    {
        readonly System.Windows.Forms.Timer _watch = new System.Windows.Forms.Timer { Interval = 50 };
        readonly HashSet<Form> _answered = new HashSet<Form>();

        public FrmMain Form { get; }
        public List<string> Messages { get; } = new List<string>();
        public Action<Form> OnDialog { get; set; }

        public static void SavedLogin(string email, string password)
        {
            using (var key = Registry.CurrentUser.CreateSubKey("MetroCust"))
            {
                key.SetValue("EMAIL", email);
                key.SetValue("HPNO", password);
            }
        }

        public Desk()
        {
            // The program is written for a Korean system: its dates are read year first.
            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("ko-KR");
            // Started from its folder, where brand.txt names the branch.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            // A new start of the program: its static start counter begins at zero.
            typeof(FrmMain).GetField("count", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, 0);
            _watch.Tick += (s, e) => Answer();
            _watch.Start();
            Form = new FrmMain();
            Form.Show();
            Application.DoEvents();
        }

        void Answer()
        {
            // A dialog shown again (a file dialog keeps its form) is a new question.
            _answered.RemoveWhere(f => !f.Visible);
            foreach (Form open in Application.OpenForms.Cast<Form>().ToList())
            {
                if (open == Form || !open.Visible || _answered.Contains(open))
                    continue;
                _answered.Add(open);
                if (open.GetType().Name == "MessageBoxForm")
                {
                    Messages.Add(string.Join(" ", open.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                        .Where(f => f.FieldType == typeof(string)).Select(f => f.GetValue(open) as string).Where(t => !string.IsNullOrEmpty(t))));
                    var buttons = Controls(open).OfType<Button>().OrderBy(b => b.Left).ToList();
                    string Label(Button b) => b.Text.Replace("&", "");
                    (buttons.FirstOrDefault(b => Label(b) == "OK" || Label(b) == "Yes")
                        ?? buttons.FirstOrDefault(b => Label(b) == "Cancel") ?? buttons.First()).PerformClick();
                }
                else if (OnDialog != null)
                {
                    // A dialog the test does not answer is closed, rather than left waiting.
                    var stuck = new System.Windows.Forms.Timer { Interval = 10000 };
                    stuck.Tick += (s, e) => { stuck.Stop(); if (open.Visible) open.Close(); };
                    stuck.Start();
                    // Answered after this tick, so message boxes the dialog raises get answered too.
                    var answer = OnDialog;
                    open.BeginInvoke(new Action(() => answer(open)));
                }
            }
        }

        public static IEnumerable<Control> Controls(Control parent) => parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Controls(c)));

        public T Get<T>(string name) => (T)typeof(FrmMain).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(Form);

        public string this[string name]
        {
            get => Get<Control>(name).Text;
            set => Get<Control>(name).Text = value;
        }

        public static T Of<T>(Form form, string name) => (T)form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(form);

        public static void Raise(Control control, string method, object args) =>
            typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { args.GetType() }, null).Invoke(control, new[] { args });

        public void Click(string name) => Raise(Get<Control>(name), "OnClick", EventArgs.Empty);

        public void Enter(string name) => Raise(Get<Control>(name), "OnKeyPress", new KeyPressEventArgs((char)13));

        public void Dispose()
        {
            _watch.Stop();
            Form.Dispose();
        }
    }
}
