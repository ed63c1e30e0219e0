/*
 * Credits screen whose mouse handlers either return to the shared splash page or open external web
 * pages in a new browser window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;

using System.Windows.Browser;

namespace TrollAsteroidsGame
{
    public partial class CreditsPage : UserControl
    {
        public CreditsPage()
        {
            InitializeComponent();
        }

        private void backimg_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            SpaceRocks.App.ShowSplashPage(this, false);
        }

        private void wubductedButton_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The "_blank" target opens the page in a new browser window, so the game page stays
            // loaded.
            HtmlPage.Window.Navigate(new Uri("http://musician.example"), "_blank");
        }

        private void harryTextBlock_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Same pattern as above, with a different destination.
            HtmlPage.Window.Navigate(new Uri("http://www.kongregate.com/accounts/ExamplePlayer"), "_blank");
        }
    }
}
