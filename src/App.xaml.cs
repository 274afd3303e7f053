/*
 * Sets up the Xamarin.Forms application. The constructor registers MockDataStore with
 * DependencyService and then creates MainPage, and OnStart starts App Center analytics and crash
 * reporting.
 */
using Balls.Services;
using Balls.Views;
using Xamarin.Forms;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;

namespace Balls
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();

            // Registering first means any DependencyService lookup made while MainPage is
            // constructed can already resolve the store.
            DependencyService.Register<MockDataStore>();
            MainPage = new MainPage();
        }

        protected override void OnStart()
        {
            AppCenter.Start("android={android-app-secret};" +
                  "uwp={uwp-app-secret};" +
                  "ios={ios-app-secret};",
                  typeof(Analytics), typeof(Crashes));
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}
