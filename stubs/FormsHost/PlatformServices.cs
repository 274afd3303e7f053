// Stand-in for the phone platform that hosts the Xamarin.Forms app: the services Xamarin.Forms
// asks of a platform, a fixed screen, and the system resources.
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace FormsHost
{
    public sealed class PlatformServices : IPlatformServices
    {
        private readonly UiThread _ui;

        public PlatformServices(UiThread ui)
        {
            _ui = ui;
        }

        public bool IsInvokeRequired => !_ui.IsCurrent;

        public string RuntimePlatform => "FormsHost";

        /// <summary>
        /// Always Light, where a device reports the user's theme setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => _ui.Post(_ => action(), null);

        public Ticker CreateTicker() => new HostTicker(_ui);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
                return Convert.ToHexString(md5.ComputeHash(Encoding.UTF8.GetBytes(input)));
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 12;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                default: return 14;
            }
        }

        /// <summary>
        /// Every name gives Color.Default, so no platform color name resolves.
        /// </summary>
        public Color GetNamedColor(string name) => Color.Default;

        /// <summary>
        /// Network access, app file storage, opening links and quitting all throw
        /// NotSupportedException here; a device carries them out.
        /// </summary>
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) =>
            throw new NotSupportedException("the host has no network");

        public IIsolatedStorageFile GetUserStoreForApplication() =>
            throw new NotSupportedException("the host keeps no files for the app");

        public void OpenUriAction(Uri uri) => throw new NotSupportedException("the host opens no links");

        public void QuitApplication() => throw new NotSupportedException("the host ends at the end of its input");

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => _ui.Post(__ =>
            {
                if (!callback())
                    timer.Dispose();
            }, null), null, interval, interval);
        }

        /// <summary>
        /// Text takes half its font size a character, wrapped to the width it is given.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            string text = null;
            double fontSize = 14;
            if (view is Label label)
            {
                text = label.FormattedText?.ToString() ?? label.Text;
                fontSize = label.FontSize;
            }
            else if (view is Xamarin.Forms.Button button)
            {
                text = button.Text;
                fontSize = button.FontSize;
            }
            if (string.IsNullOrEmpty(text))
                return new SizeRequest(new Size(0, 0));

            // Text is measured by character count alone, not by real glyphs: 10 characters at size
            // 14 are 70 wide, so in 40 units they take 2 lines, 2 × 14 × 1.2 = 33.6 high.
            var width = text.Length * fontSize / 2;
            var lines = double.IsInfinity(widthConstraint) ? 1 : Math.Max(1, Math.Ceiling(width / widthConstraint));
            return new SizeRequest(new Size(Math.Min(width, widthConstraint), lines * fontSize * 1.2));
        }
    }

    /// <summary>
    /// The phone's screen: 400 x 700 units at two pixels a unit.
    /// </summary>
    public sealed class ScreenInfo : DeviceInfo
    {
        public const double Width = 400, Height = 700, Scale = 2;

        public override Size PixelScreenSize => new Size(Width * Scale, Height * Scale);

        public override Size ScaledScreenSize => new Size(Width, Height);

        public override double ScalingFactor => Scale;
    }

    public sealed class SystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    /// <summary>
    /// Frames for Xamarin.Forms' own animations, about sixty a second, on the UI thread.
    /// </summary>
    internal sealed class HostTicker : Ticker
    {
        private readonly UiThread _ui;
        private Timer _timer;

        public HostTicker(UiThread ui)
        {
            _ui = ui;
        }

        protected override void EnableTimer()
        {
            _timer = new Timer(_ => _ui.Post(__ => SendSignals(), null), null, 16, 16);
        }

        protected override void DisableTimer()
        {
            _timer?.Dispose();
            _timer = null;
        }
    }
}
