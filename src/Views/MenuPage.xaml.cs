/*
 * Fills the flyout menu with three entries and hands a tapped entry's id to the main page's
 * Navigate.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Balls.Models;
using Xamarin.Forms;

namespace Balls.Views
{
    [DesignTimeVisible(false)]
    public partial class MenuPage : ContentPage
    {
        public MenuPage()
        {
            InitializeComponent();

            ListViewMenu.ItemsSource = new List<HomeMenuItem>
            {
                new HomeMenuItem { Id = MenuItemType.Puzzle, Title = "Puzzle" },
                new HomeMenuItem { Id = MenuItemType.Demo, Title = "Demo" },
                new HomeMenuItem { Id = MenuItemType.About, Title = "About" }
            };
        }

        /// <summary>
        /// The cast requires the application's MainPage to be a MainPage; any other root page
        /// throws here.
        /// </summary>
        private void ListViewMenu_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            ((MainPage)Application.Current.MainPage).Navigate(((HomeMenuItem)e.Item).Id);
        }
    }
}
