using System;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Diagnostics;
using TrollAsteroidsGame;

namespace SpaceRocks {
  public partial class App : Application {
    /// <summary>
    /// Main application
    /// </summary>
    public static App myApp;

    /// <summary>
    /// The background music player.
    /// </summary>
    public static CrummyMusicPlayer musicPlayer;

    /// <summary>
    /// Root canvas that holds the pages of this app
    /// </summary>
    public Canvas root = new Canvas();

    /// <summary>
    /// Entry point to the app
    /// </summary>
    public App() {
      // The handlers are attached before InitializeComponent, so Startup will find them in place.
      this.Startup += this.Application_Startup;
      this.Exit += this.Application_Exit;
      this.UnhandledException += this.Application_UnhandledException;

      InitializeComponent();
            
      // Give this app a Singleton
      myApp = this;

      // Since app runs before page, pass it the canvas to inject into, rather than making it global
      musicPlayer = new CrummyMusicPlayer(root);

    }

    /// <summary>
    /// Sets up the root canvas, hooks the keyboard state and shows the splash page.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Application_Startup(object sender, StartupEventArgs e) {
      //the root canvas gets its size here, once the application has started
      root.Width = 800;
      // The whole game uses a fixed 800 by 600 area.
      root.Height = 600;

      // RootVisual is set only once. Page changes swap the children of root instead.
      RootVisual = root;
      KeyState.HookEvents(root);

      //display the first page
      ShowSplashPage(null, true);

    }
    /// <summary>
    /// Shows the splash page.
    /// </summary>
    /// <param name="from"></param>
    /// <param name="firstLoad"></param>
    public static void ShowSplashPage(UIElement from, bool firstLoad) {
      SplashPage startPage = new SplashPage(firstLoad);
      SwitchPage(from, startPage);
    }


    /// <summary>
    /// Close these UI elements and reload the new UI elements.
    /// </summary>
    /// <param name="from">control to expunge</param>
    /// <param name="to">control to embed</param>
    private static void SwitchPage(UIElement from, UIElement to) {
      // The old page goes before the new one is added, so the music element added in the
      // constructor stays below every page.
      myApp.root.Children.Remove(from);
      myApp.root.Children.Add(to);
    }


    /// <summary>
    /// Shows the game page, for one or two players.
    /// </summary>
    /// <param name="is2player"></param>
    /// <param name="from"></param>
    public static void ShowGame(bool is2player, UIElement from) {
      // The page is built first so the key handler is bound to this game instance.
      Page game = new Page(is2player);
      // When we show the game we ALSO hook in handlng for keyboard here.
      myApp.root.KeyDown += new System.Windows.Input.KeyEventHandler(game.Page_KeyDown);

      SwitchPage(from, game);
    }

    /// <summary>
    /// Shows the controls page.
    /// </summary>
    /// <param name="from"></param>
    public static void ShowControlsPage(UIElement from) {
      ControlsPage page = new ControlsPage();
      SwitchPage(from, page);
    }
    /// <summary>
    /// Shows the credits page.
    /// </summary>
    /// <param name="from"></param>
    public static void ShowCreditsPage(UIElement from) {
      CreditsPage page = new CreditsPage();
      SwitchPage(from, page);
    }
    /// <summary>
    /// Called when app exits
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Application_Exit(object sender, EventArgs e) {

    }
    /// <summary>
    /// Reports unhandled errors to the hosting page when not debugging.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e) {
      // If the app is not running under the debugger, try to capture the exception and
      // report it to the hosting HTML page.
      if (!Debugger.IsAttached) {

        // NOTE: This will allow the application to continue running after an exception has been thrown
        // but not handled. 
        e.Handled = true;
        // Reporting is queued on the dispatcher, so it runs after this handler has marked the
        // error handled.
        Deployment.Current.Dispatcher.BeginInvoke(delegate() { ReportErrorToDOM(e); });
      }
    }

    private void ReportErrorToDOM(ApplicationUnhandledExceptionEventArgs e) {
      try {
        string errorMsg = e.ExceptionObject.Message + e.ExceptionObject.StackTrace;
        // This makes the text fit inside a double-quoted script string. Backslashes are doubled
        // first so the ones added later stay single. Double quotes become single quotes. Every
        // line break, including U+2028 and U+2029, becomes a literal \n.
        errorMsg = errorMsg.Replace("\\", "\\\\").Replace('"', '\'').Replace("\r\n", "\\n").Replace("\n", "\\n").Replace("\r", "\\n").Replace("\u2028", "\\n").Replace("\u2029", "\\n");

        // Errors from the report are swallowed, so reporting one failure cannot raise another.
        HtmlPage.Window.Eval("throw new Error(\"Unhandled Error in Silverlight 2 Application " + errorMsg + "\");");
      } catch (Exception) {
      }
    }


  }
}
