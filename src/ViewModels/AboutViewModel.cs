/*
 * Exposes whether a stored star count exists to be reset, plus a command that clears it, as
 * bindable state for the About page. Refresh reads the application's persisted properties. The
 * reset command removes the key and then refreshes, so PropertyChanged fires only when the flag
 * actually flips.
 */
using System.ComponentModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace Balls.ViewModels
{
    public class AboutViewModel : INotifyPropertyChanged
    {
        private bool isCanReset;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Title { get; } = "About";

        /// <summary>
        /// True while stars are stored, so there is something to reset.
        /// </summary>
        public bool IsCanReset
        {
            get => isCanReset;
            private set
            {
                if (isCanReset == value)
                    return;
                isCanReset = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsCanReset)));
            }
        }

        public ICommand ResetCommand { get; }

        public AboutViewModel()
        {
            ResetCommand = new Command(() =>
            {
                Application.Current.Properties.Remove("starsCount");
                Refresh();
            });
            Refresh();
        }

        public void Refresh()
        {
            // False when the key is absent or the stored count is zero or negative; a stored 3
            // gives true.
            IsCanReset = Application.Current.Properties.TryGetValue("starsCount", out var count) && (int)count > 0;
        }
    }
}
