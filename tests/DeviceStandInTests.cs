// Drives a small Forms page through the device stand-in (stubs/Device): its platform, UI thread and text screen.
using System;
using System.Collections.Generic;
using System.IO;
using iTimeKeep.DeviceStandIn;
using Xamarin.Forms;
using Xunit;

namespace iTimeKeep.Tests
{
    /// <summary>
    /// Tests the device platform on a plain Forms app with no app services, to check what the text
    /// screen shows and how it carries out commands.
    /// </summary>
    public class DeviceStandInTests
    {
        [Fact]
        public void TextScreenShowsTypedTextPushedPageAndAnsweredAlert()
        {
            // Every run uses the same folder under the temp path.
            DevicePlatform.Init(Path.Combine(Path.GetTempPath(), "itimekeep-device-tests"));
            var appeared = new List<string>();
            // Run takes a factory, so the platform creates the application itself after
            // initializing.
            Application CreateApp()
            {
                var status = new Label { Text = "Welcome" };
                var name = new Entry { Placeholder = "Your name" };
                var next = new Button { Text = "Next" };
                var alert = new Button { Text = "Alert" };
                var page = new ContentPage
                {
                    Title = "First",
                    Content = new StackLayout { Children = { status, name, next, alert, new ListView { ItemsSource = new[] { "Apple", "Banana", "Cherry" } } } }
                };
                page.Appearing += (s, e) => appeared.Add("First");
                name.TextChanged += (s, e) => status.Text = "Hello " + e.NewTextValue;
                // The second page's text is built when Next is clicked, from the entry's text at
                // that moment.
                next.Clicked += (s, e) => page.Navigation.PushAsync(new ContentPage { Title = "Second", Content = new Label { Text = "You typed " + name.Text } });
                alert.Clicked += async (s, e) =>
                {
                    var ok = await page.DisplayAlert("Sure?", "Really?", "OK", "Cancel");
                    // This runs after the awaited alert, so IsInvokeRequired shows whether the
                    // handler resumed on the UI thread.
                    status.Text = $"Answer {ok}, on UI thread {!Device.IsInvokeRequired}";
                };
                return new Application { MainPage = new NavigationPage(page) };
            }

            var output = new StringWriter();
            DevicePlatform.Run(CreateApp, new StringReader("type 1 hello\ntap Next\nback\ntap Alert\nanswer OK\nquit\n"), output);

            // The six commands make seven parts: [1] after type, [2] after tap Next, [3] after
            // back, [4] after tap Alert, [5] after answer OK, [6] after quit.
            var screens = output.ToString().Split("> ");
            Assert.Equal(7, screens.Length); // the first screen, then "> command" and the screen after each command
            Assert.Contains("== First [ContentPage] ==", screens[0]);
            Assert.Contains("[1] entry \"\" (Your name)", screens[0]);
            Assert.Contains("[5] row: Banana", screens[0]);
            Assert.Contains("Hello hello", screens[1]);
            Assert.Contains("[1] entry \"hello\" (Your name)", screens[1]);
            Assert.Contains("== Second [ContentPage] ==", screens[2]);
            Assert.Contains("You typed hello", screens[2]);
            Assert.Contains("-- alert: Sure? --", screens[4]);
            Assert.Contains("[1] OK  [2] Cancel", screens[4]);
            Assert.Contains("Answer True, on UI thread True", screens[5]);
            Assert.Equal(new[] { "First", "First" }, appeared); // at start and again after `back`
        }
    }
}
