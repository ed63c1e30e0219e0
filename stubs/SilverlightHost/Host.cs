// Stand-in for the Silverlight plug-in: given an application's assembly it creates its Application
// subclass, raises Startup on a fresh start, and delivers typed commands as the player's input:
//   key K / down K / up K    press and release, hold, or release key K (a Key name)
//   click N / hover N / leave N    MouseLeftButtonUp, MouseEnter, MouseLeave on the visible element named N
//   run MS    pump the dispatcher for MS milliseconds of real time
//   show    print the screen, one line per visible element
// At the end of input it raises Exit.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace SilverlightHost
{
    public class Host
    {
        Application _app;

        /// <summary>
        /// Starts the application of the assembly on a fresh dispatcher and page, and runs its first
        /// frame.
        /// </summary>
        public static Host Start(Assembly assembly)
        {
            Deployment.Reset();
            Host host = new Host();
            Type appType = assembly.GetTypes().Single(t => t.IsSubclassOf(typeof(Application)));
            Application.Deliver(delegate { host._app = (Application)Activator.CreateInstance(appType); });
            host._app.RaiseStartup();
            host.Run(0);
            return host;
        }

        public UIElement Root
        {
            get { return _app.RootVisual; }
        }

        /// <summary>
        /// Runs one typed command; returns what it prints (the screen, or what was wrong), else null.
        /// </summary>
        public string Execute(string line)
        {
            string[] words = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return null;
            }
            string argument = words.Length == 2 ? words[1] : null;
            switch (words.Length <= 2 ? words[0] : "")
            {
                case "key":
                case "down":
                case "up":
                    Key key;
                    if (argument == null || !Enum.TryParse(argument, out key) || !Enum.IsDefined(typeof(Key), key) || char.IsDigit(argument[0]))
                    {
                        return "unknown key: " + argument;
                    }
                    if (words[0] != "up")
                    {
                        Application.Deliver(delegate { Root.RaiseKeyDown(key); });
                    }
                    if (words[0] != "down")
                    {
                        Application.Deliver(delegate { Root.RaiseKeyUp(key); });
                    }
                    return null;
                case "click":
                case "hover":
                case "leave":
                    UIElement element = argument == null ? null : Find(Root, argument);
                    if (element == null)
                    {
                        return "no visible element named " + argument;
                    }
                    Application.Deliver(words[0] == "click" ? element.RaiseMouseLeftButtonUp : words[0] == "hover" ? (Action)element.RaiseMouseEnter : element.RaiseMouseLeave);
                    return null;
                case "run":
                    int milliseconds;
                    if (argument == null || !int.TryParse(argument, out milliseconds) || milliseconds < 0)
                    {
                        return "run takes milliseconds: " + line;
                    }
                    Run(milliseconds);
                    return null;
                case "show":
                    return argument == null ? Show() : "show takes nothing: " + line;
            }
            return "unknown command: " + line;
        }

        public void Run(int milliseconds)
        {
            Deployment.Current.Dispatcher.Run(milliseconds);
        }

        public void Exit()
        {
            _app.RaiseExit();
        }

        /// <summary>
        /// The visible element with that name, depth first.
        /// </summary>
        public static UIElement Find(UIElement element, string name)
        {
            if (element.Visibility != Visibility.Visible)
            {
                return null;
            }
            FrameworkElement framework = element as FrameworkElement;
            if (framework != null && framework.Name == name)
            {
                return element;
            }
            return element.VisualChildren.Select(child => Find(child, name)).FirstOrDefault(found => found != null);
        }

        /// <summary>
        /// The screen: each visible element indented by depth, with its type, name, position and size
        /// on screen, a TextBlock's text, a RotateTransform's angle, a MediaElement's state.
        /// </summary>
        public string Show()
        {
            StringBuilder screen = new StringBuilder();
            Show(Root, 0, screen);
            return screen.ToString().TrimEnd('\n');
        }

        static void Show(UIElement element, int depth, StringBuilder screen)
        {
            if (element.Visibility != Visibility.Visible)
            {
                return;
            }
            FrameworkElement framework = (FrameworkElement)element;
            Point position = VisualTreeHelper.ScreenPosition(element);
            screen.Append(new string(' ', depth * 2) + element.GetType().Name);
            if (!string.IsNullOrEmpty(framework.Name))
            {
                screen.Append(" " + framework.Name);
            }
            screen.Append(string.Format(CultureInfo.InvariantCulture, " {0:0.#},{1:0.#}", position.X, position.Y));
            if (!double.IsNaN(framework.Width) && !double.IsNaN(framework.Height))
            {
                screen.Append(string.Format(CultureInfo.InvariantCulture, " {0:0.#}x{1:0.#}", framework.Width, framework.Height));
            }
            if (element is TextBlock)
            {
                screen.Append(" \"" + (((TextBlock)element).Text ?? "").Replace("\n", "\\n") + "\"");
            }
            if (element.RenderTransform is RotateTransform)
            {
                screen.Append(string.Format(CultureInfo.InvariantCulture, " angle {0:0.#}", ((RotateTransform)element.RenderTransform).Angle));
            }
            if (element is MediaElement)
            {
                screen.Append(" " + ((MediaElement)element).CurrentState);
            }
            screen.Append('\n');
            foreach (UIElement child in element.VisualChildren)
            {
                Show(child, depth + 1, screen);
            }
        }
    }

    public static class Program
    {
        /// <summary>
        /// SilverlightHost ASSEMBLY: runs the application of that assembly (a name, such as
        /// SpaceRocks, or a path) with commands from standard input.
        /// </summary>
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: SilverlightHost ASSEMBLY");
                return 2;
            }
            try
            {
                Host host = Host.Start(File.Exists(args[0]) ? Assembly.LoadFrom(args[0]) : Assembly.Load(args[0]));
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    string output = host.Execute(line);
                    if (output != null)
                    {
                        Console.WriteLine(output);
                    }
                }
                host.Exit();
                return 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Unhandled exception: " + ex);
                return 1;
            }
        }
    }
}
