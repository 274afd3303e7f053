/*
 * Switches the flyout's detail area among the pages picked from the menu, building each page on
 * its first visit and reusing it afterwards. The Puzzle page is whatever detail
 * InitializeComponent set up, so the constructor records it. Demo and About are created on demand
 * in Navigate, which then closes the flyout.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Balls.Models;
using Xamarin.Forms;

namespace Balls.Views
{
    [DesignTimeVisible(false)]
    public partial class MainPage : FlyoutPage
    {
        // Each page is made once and kept, so a game in progress survives a visit to another page.
        private readonly Dictionary<MenuItemType, NavigationPage> _pages = new Dictionary<MenuItemType, NavigationPage>();

        public MainPage()
        {
            InitializeComponent();

            // The cast requires the initial detail to be a NavigationPage, or construction throws.
            _pages.Add(MenuItemType.Puzzle, (NavigationPage)Detail);
        }

        public void Navigate(MenuItemType id)
        {
            if (!_pages.ContainsKey(id))
            {
                switch (id)
                {
                    case MenuItemType.Demo:
                        _pages.Add(id, new NavigationPage(new DemoGamePage()));
                        break;
                    case MenuItemType.About:
                        _pages.Add(id, new NavigationPage(new AboutPage()));
                        break;
                }
            }

            Detail = _pages[id];
            // Closes the flyout so the chosen page is what the user sees.
            IsPresented = false;
        }
    }
}
