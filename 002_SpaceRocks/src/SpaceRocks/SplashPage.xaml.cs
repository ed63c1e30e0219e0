/*
 * Start screen: clicking an image hands off to App to open the game in one of two modes, the
 * controls page or the credits page, passing this page along. The two volume icons trade
 * visibility on each click while toggling the shared music player's pause state.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace SpaceRocks
{
  public partial class SplashPage : UserControl
  {
    public SplashPage(bool firstLoad)
    {
      InitializeComponent();

      // Seperate CTOR used to do the following:
      if( App.musicPlayer.Playing || firstLoad)
      {
        volOn.Visibility = System.Windows.Visibility.Visible;
        volOff.Visibility = System.Windows.Visibility.Collapsed;
      }
      else
      {
        volOn.Visibility = System.Windows.Visibility.Collapsed;
        volOff.Visibility = System.Windows.Visibility.Visible;
      }
    }

    private void startgame1img_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
      App.ShowGame(false, this);
    }

    private void startgame2img_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
      App.ShowGame(true, this);
    }

    private void controlsimg_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
      App.ShowControlsPage(this);
    }

    private void creditsimg_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
      App.ShowCreditsPage(this);
    }

    /// <summary>
    /// TogglePause flips the state rather than setting it, so the icons stay in step only while
    /// each click pairs with exactly one toggle.
    /// </summary>
    private void volOn_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
      App.musicPlayer.TogglePause();

      volOn.Visibility = System.Windows.Visibility.Collapsed;
      volOff.Visibility = System.Windows.Visibility.Visible;
    }

    private void volOff_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
      App.musicPlayer.TogglePause();

      volOff.Visibility = System.Windows.Visibility.Collapsed;
      volOn.Visibility = System.Windows.Visibility.Visible;
    }
  }
}
