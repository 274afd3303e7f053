// Stand-in for the phone platform that hosts the Xamarin.Forms app: it starts the real App,
// shows its pages, delivers touches, answers alerts and carries out the commands of a user.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Balls;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using TouchTracking;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace FormsHost
{
    public sealed class Host : IDisposable
    {
        private const int DragSteps = 10;

        private readonly TextWriter _output;
        private readonly UiThread _ui;
        private long _touchId;

        public App App { get; private set; }

        /// <summary>
        /// The page on the screen: the flyout's detail's current page.
        /// </summary>
        public Page ShownPage { get; private set; }

        private Host(TextWriter output)
        {
            _output = TextWriter.Synchronized(output);
            _ui = new UiThread(e => _output.WriteLine($"error: {e.Message}"));
        }

        public static Host Start(TextWriter output)
        {
            var host = new Host(output);
            host._ui.Invoke(host.StartApp);
            return host;
        }

        private void StartApp()
        {
            Device.PlatformServices = new PlatformServices(_ui);
            Device.Info = new ScreenInfo();
            // The idiom is always Phone and the screen always the fixed ScreenInfo size, whereas a
            // device reports its own.
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, OnAlert);

            App = new App();
            App.SendStart();
            ShowCurrentPage();
        }

        public void Dispose()
        {
            _ui.Invoke(() => MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName));
            _ui.Stop();
        }

        /// <summary>
        /// Runs the work on the UI thread, between the app's own work, and gives back its result.
        /// </summary>
        public T Invoke<T>(Func<T> work)
        {
            T result = default;
            _ui.Invoke(() => result = work());
            return result;
        }

        private void OnAlert(Page page, AlertArguments args)
        {
            // Every alert is answered at once with false, the value Xamarin.Forms uses for the
            // cancel button, while a phone waits for the user; a two-button alert therefore always
            // reads as cancelled.
            _output.WriteLine($"alert: {args.Title}: {args.Message}");
            // Presses the alert's button.
            args.SetResult(false);
        }

        /// <summary>
        /// Carries out one command line; what can't be done is printed, and the host goes on.
        /// </summary>
        public void Execute(string line)
        {
            var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return;
            var rest = words.Length > 1 ? words[1].Trim() : "";
            try
            {
                switch (words[0])
                {
                    case "tap":
                        var at = Numbers(rest, 2);
                        Touch(TouchActionType.Pressed, at[0], at[1]);
                        Touch(TouchActionType.Released, at[0], at[1]);
                        break;
                    case "drag":
                        var p = Numbers(rest, 4);
                        Touch(TouchActionType.Pressed, p[0], p[1]);
                        for (int i = 1; i <= DragSteps; i++)
                            Touch(TouchActionType.Moved, p[0] + (p[2] - p[0]) * i / DragSteps, p[1] + (p[3] - p[1]) * i / DragSteps);
                        Touch(TouchActionType.Released, p[2], p[3]);
                        break;
                    case "menu":
                        _ui.Invoke(() => PickMenuItem(rest));
                        break;
                    case "toolbar":
                        _ui.Invoke(() => PressToolbarItem(rest));
                        break;
                    case "button":
                        _ui.Invoke(() => PressButton(rest));
                        break;
                    case "wait":
                        Thread.Sleep((int)Numbers(rest, 1)[0]);
                        break;
                    case "show":
                        _ui.Invoke(Show);
                        break;
                    case "shot":
                        _ui.Invoke(() => Shot(rest));
                        break;
                    default:
                        throw new CommandException($"unknown command '{words[0]}'");
                }
                _ui.Invoke(ShowCurrentPage);
            }
            catch (CommandException e)
            {
                _output.WriteLine($"{words[0]}: {e.Message}");
            }
            catch (Exception e)
            {
                _output.WriteLine($"error: {e.Message}");
            }
        }

        private static double[] Numbers(string text, int count)
        {
            var words = text.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var numbers = new double[words.Length];
            if (words.Length != count || !words.Select((w, i) => double.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out numbers[i])).All(ok => ok))
                throw new CommandException($"takes {count} number(s)");
            return numbers;
        }

        private void ShowCurrentPage()
        {
            Page page = App.MainPage is FlyoutPage flyout ? flyout.Detail : App.MainPage;
            if (page is NavigationPage navigation)
                page = navigation.CurrentPage;

            // Sets the flag that platform renderers set on a device, since no renderers attach
            // elements here.
            foreach (var element in Descendants(page).OfType<VisualElement>())
                element.IsPlatformEnabled = true;
            if (page == ShownPage)
                return;

            ShownPage?.SendDisappearing();
            ShownPage = page;
            page.Layout(new Rectangle(0, 0, ScreenInfo.Width, ScreenInfo.Height));
            page.SendAppearing();
        }

        private static IEnumerable<Element> Descendants(Element element)
        {
            yield return element;
            foreach (var child in ((IElementController)element).LogicalChildren)
                foreach (var descendant in Descendants(child))
                    yield return descendant;
        }

        private static bool IsShown(Element element)
        {
            for (var e = element; e != null; e = e.Parent)
                if (e is VisualElement visual && !visual.IsVisible)
                    return false;
            return true;
        }

        /// <summary>
        /// Plays the platform effect "XamarinDocs.TouchEffect": the point comes in canvas pixels and
        /// goes on in view units.
        /// </summary>
        private void Touch(TouchActionType type, double x, double y)
        {
            _ui.Invoke(() =>
            {
                // Touches go to the first element that carries a TouchEffect, not to the element
                // under the point as on a device; the point is only divided by the screen scale.
                var element = Descendants(ShownPage).OfType<VisualElement>().FirstOrDefault(v => v.Effects.OfType<TouchEffect>().Any())
                    ?? throw new CommandException("the shown page takes no touch");
                if (type == TouchActionType.Pressed)
                    _touchId++;
                var location = new Point(x / ScreenInfo.Scale, y / ScreenInfo.Scale);
                var args = new TouchActionEventArgs(_touchId, type, location, type != TouchActionType.Released);
                element.Effects.OfType<TouchEffect>().First().OnTouchAction(element, args);
            });
        }

        private void PickMenuItem(string title)
        {
            var flyout = App.MainPage as FlyoutPage ?? throw new CommandException("the app has no flyout menu");
            var list = Descendants(flyout.Flyout).OfType<ListView>().FirstOrDefault() ?? throw new CommandException("the menu has no list");
            var cells = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            for (int i = 0; i < cells.Count; i++)
            {
                if (cells[i] is ViewCell cell && Descendants(cell.View).OfType<Label>().Any(l => l.Text == title))
                {
                    flyout.IsPresented = true;
                    list.NotifyRowTapped(i, cell);
                    return;
                }
            }
            throw new CommandException($"no menu item '{title}'");
        }

        private void PressToolbarItem(string text)
        {
            var item = ShownPage.ToolbarItems.FirstOrDefault(t => t.Text == text) ?? throw new CommandException($"no toolbar item '{text}'");
            ((IMenuItemController)item).Activate();
        }

        private void PressButton(string text)
        {
            var button = Descendants(ShownPage).OfType<Xamarin.Forms.Button>().FirstOrDefault(b => b.Text == text && IsShown(b))
                ?? throw new CommandException($"no visible button '{text}'");
            if (!button.IsEnabled)
                throw new CommandException($"button '{text}' is disabled");
            ((IButtonController)button).SendClicked();
        }

        private void Show()
        {
            _output.WriteLine($"title: {ShownPage.Title}");
            foreach (var item in ShownPage.ToolbarItems)
                _output.WriteLine($"toolbar: {item.Text}");
            foreach (var element in Descendants(ShownPage).Where(IsShown))
            {
                if (element is Label label)
                    _output.WriteLine($"label: {label.FormattedText?.ToString() ?? label.Text}");
                else if (element is Xamarin.Forms.Button button)
                    _output.WriteLine($"button: {button.Text}");
            }
        }

        private void Shot(string file)
        {
            var canvas = Descendants(ShownPage).OfType<SKCanvasView>().FirstOrDefault() ?? throw new CommandException("the shown page has no canvas");
            var frame = canvas.LastFrame ?? throw new CommandException("the canvas has not painted yet");
            try
            {
                using (var data = frame.Encode(SKEncodedImageFormat.Png, 100))
                using (var stream = File.Create(file))
                    data.SaveTo(stream);
            }
            catch (IOException e)
            {
                throw new CommandException(e.Message);
            }
            catch (UnauthorizedAccessException e)
            {
                throw new CommandException(e.Message);
            }
        }

        private sealed class CommandException : Exception
        {
            public CommandException(string message) : base(message)
            {
            }
        }
    }
}
