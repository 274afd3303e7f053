/*
 * Code-behind for the about page; it refreshes its bound view model each time the page appears and
 * sends the play button to the puzzle screen.
 */
using System;
using System.ComponentModel;
using Balls.ViewModels;
using Balls.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Balls.Views
{
	[DesignTimeVisible(false)]
	public partial class AboutPage : ContentPage
	{
		private readonly AboutViewModel _vm;

		public AboutPage ()
		{
			InitializeComponent ();

			// The field holds the binding context so OnAppearing can refresh it.
			BindingContext = _vm = new AboutViewModel ();
		}

		protected override void OnAppearing ()
		{
			_vm.Refresh ();

			base.OnAppearing ();
		}

		private void Play_Clicked (object sender, EventArgs e)
		{
			// The cast throws if the application's main page isn't a MainPage.
			var main = (MainPage) Application.Current.MainPage;
			main.Navigate (MenuItemType.Puzzle);
		}
	}
}
