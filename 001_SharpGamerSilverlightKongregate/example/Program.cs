using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Browser;

namespace SharpGamer.Silverlight.Kongregate.Example
{
    /// <summary>
    /// The library's example: Example [name] [Stat=Value ...]. Loads Kongregate's page API into the
    /// page, signed in as name (none: a guest), and once it has loaded prints what it reports and
    /// submits the stats.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            Dictionary<string, int> stats = new Dictionary<string, int>();
            foreach (string arg in args)
            {
                string[] stat = arg.Split('=');
                if (stat.Length == 2)
                {
                    stats[stat[0]] = int.Parse(stat[1]);
                }
                else
                {
                    HtmlPage.Window.SetProperty("kongregate_username", arg);
                }
            }
            HtmlPage.Window.Eval(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "kongregate_api.js")));

            KongregateAPI kongregate = KongregateAPI.Instance;
            kongregate.LoadCompleted += delegate
            {
                Console.WriteLine("Loaded: " + kongregate.Loaded + ", Connected: " + kongregate.Connected);
                Console.WriteLine("User: " + kongregate.User.Name);
                if (stats.Count == 1)
                {
                    foreach (KeyValuePair<string, int> stat in stats)
                    {
                        kongregate.Stats.Submit(stat.Key, stat.Value);
                    }
                }
                else if (stats.Count > 1)
                {
                    kongregate.Stats.SubmitArray(stats);
                }
            };
            // The plug-in's part: run the page until the API has loaded.
            for (int waited = 0; !kongregate.Loaded && waited < 5000; waited += 100)
            {
                Deployment.Current.Dispatcher.Run(100);
            }
            if (!kongregate.Loaded)
            {
                Console.WriteLine("The Kongregate API did not load.");
                return 1;
            }
            return 0;
        }
    }
}
