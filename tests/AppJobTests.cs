using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using iTimeKeep.Start;
using iTimeKeep.Stubs.Server;
using Xunit;

namespace iTimeKeep.Tests
{
    /// <summary>
    /// What the job tests share: a server stand-in for each test, new devices, Alex's sign-in, and
    /// the app run by the start's host in this process, fed a script of steps on the text screen.
    /// </summary>
    public abstract class AppJobTests : IAsyncLifetime
    {
        /// <summary>The user signs in with the password, sets the PIN 1234 and answers "NOT NOW" to notifications.</summary>
        protected static string[] SignInAs(string user, string password) => new[] { "type 1 " + user, "tap Continue", "type 2 " + password, "tap Log in",
            "tap 1", "tap 2", "tap 3", "tap 4", "tap 1", "tap 2", "tap 3", "tap 4", "tap OK", "tap NOT NOW" };

        /// <summary>Alex's sign-in.</summary>
        protected static readonly string[] SignIn = SignInAs("alex.morgan@lawfirm.example", "Timekeeper#1");

        protected ServerStandIn _server;

        /// <summary>What the server stand-in logged during the test (calls, mails, tickets).</summary>
        protected readonly List<string> ServerLog = new List<string>();

        public virtual Task InitializeAsync()
        {
            _server = ServerStandIn.Start(0);
            ServerStandIn.Log = line => { lock (ServerLog) ServerLog.Add(line); }; // the server answers on several threads
            return Task.CompletedTask;
        }

        public virtual Task DisposeAsync()
        {
            ServerStandIn.Log = null;
            return _server.StopAsync();
        }

        protected static string NewDevice() => Path.Combine(Path.GetTempPath(), "itk-device-" + Guid.NewGuid().ToString("N"));

        /// <summary>Runs the app on the device until the steps end and returns the whole screen text. A step is a
        /// command, a string[] of commands, an Action done away from the phone before the next command, or a Func
        /// that gives its command when the screen reads it.</summary>
        protected string Run(string device, IEnumerable<object> steps, string link = null)
        {
            var output = new StringWriter();
            AppHost.Run(_server.BaseUrl, device, new Script(steps), output, link);
            return output.ToString();
        }

        /// <summary>The start program in a process of its own (a new start of the app on that device), fed the steps as
        /// Run takes them but for Actions; returns what it printed.</summary>
        protected string Start(string device, params object[] steps)
        {
            var start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
            foreach (var a in new[] { Path.Combine(AppContext.BaseDirectory, "iTimeKeep.Start.dll"), "--server", _server.BaseUrl, "--storage", device })
                start.ArgumentList.Add(a);
            using var app = Process.Start(start);
            app.ErrorDataReceived += (s, e) => { };
            app.BeginErrorReadLine();
            var output = app.StandardOutput.ReadToEndAsync();
            foreach (var step in Flat(steps).Append("quit"))
            {
                app.StandardInput.WriteLine(step is Func<string> f ? f() : (string)step);
                app.StandardInput.Flush();
            }
            app.StandardInput.Close();
            if (!app.WaitForExit(90000)) app.Kill(true);
            return output.Result;
        }

        static IEnumerable<object> Flat(IEnumerable<object> steps) => steps.SelectMany(s => s is string[] a ? a : new[] { s });

        sealed class Script : TextReader
        {
            readonly Queue<object> _steps;
            public Script(IEnumerable<object> steps) => _steps = new Queue<object>(Flat(steps).Append("quit"));
            public override string ReadLine()
            {
                while (_steps.Count > 0 && _steps.Peek() is Action action) { _steps.Dequeue(); action(); }
                if (_steps.Count == 0) return null;
                var step = _steps.Dequeue();
                return step is Func<string> f ? f() : (string)step;
            }
        }

        /// <summary>What the screen printed from the last time the command was given to the end.</summary>
        protected static string Last(string screen, string command = "look") => screen.Substring(screen.LastIndexOf("> " + command, StringComparison.Ordinal));

        /// <summary>The screen printed after the n-th (from the end) "look".</summary>
        protected static string Look(string screen, int fromEnd = 1)
        {
            var at = screen.Length;
            for (var i = 0; i < fromEnd; i++) at = screen.LastIndexOf("> look", at - 1, StringComparison.Ordinal);
            var next = screen.IndexOf("\n> ", at + 1, StringComparison.Ordinal);
            return next < 0 ? screen.Substring(at) : screen.Substring(at, next - at);
        }
    }
}
