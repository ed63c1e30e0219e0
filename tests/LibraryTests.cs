/*
 * Runs the Kongregate example program against a freshly reset page and checks its printed lines,
 * the Loaded state, the player name and the stats recorded on the page's kongregateAPI object.
 * Every test starts from a new deployment and a cleared singleton, so no state carries between
 * tests.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Browser;
using SharpGamer.Silverlight.Kongregate;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The library's jobs, through its example on a fresh page with the Kongregate stand-in.
    /// </summary>
    public class LibraryTests
    {
        public LibraryTests()
        {
            Deployment.Reset();
            // Clearing the private static instance field makes KongregateAPI.Instance build a new
            // object for this test's page.
            typeof(KongregateAPI).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        }

        static string Example(params string[] args)
        {
            // Main must return 0; the result is what GameTests.Printed collects while it runs.
            return GameTests.Printed(delegate { Assert.Equal(0, SharpGamer.Silverlight.Kongregate.Example.Program.Main(args)); });
        }

        static object Submitted(string stat)
        {
            // JavaScript numbers come back as doubles, hence 120.0 and 7.0 below.
            return HtmlPage.Window.Eval("kongregateAPI.getAPI().stats.submitted." + stat);
        }

        [Fact]
        public void LoadsAndRaisesLoadCompleted()
        {
            Assert.StartsWith("Loaded: True, Connected: False\n", Example());
            Assert.True(KongregateAPI.Instance.Loaded);
        }

        [Fact]
        public void NameIsGuestOrTheSignedInPlayer()
        {
            Assert.Contains("User: Guest\n", Example());
            // Set after loading, yet User.Name still reports it.
            HtmlPage.Window.SetProperty("kongregate_username", "tester");
            Assert.Equal("tester", KongregateAPI.Instance.User.Name);
        }

        [Fact]
        public void SubmitsOneStat()
        {
            Assert.EndsWith("User: tester\nkongregate stats.submit Score 120\n", Example("tester", "Score=120"));
            Assert.Equal(120.0, Submitted("Score"));
        }

        [Fact]
        public void SubmitArraySubmitsEveryStat()
        {
            Assert.EndsWith("kongregate stats.submit Score 120\nkongregate stats.submit Kills 7\n", Example("Score=120", "Kills=7"));
            Assert.Equal(7.0, Submitted("Kills"));
        }

        [Fact]
        public void StatsAndUserThrowBeforeLoading()
        {
            // The script alone leaves the API unloaded, so Stats and User throw until the
            // dispatcher runs.
            HtmlPage.Window.Eval(File.ReadAllText("kongregate_api.js"));
            KongregateAPI kongregate = KongregateAPI.Instance;
            Assert.False(kongregate.Loaded);
            Assert.Throws<InvalidOperationException>(delegate { return kongregate.Stats; });
            Assert.Throws<InvalidOperationException>(delegate { return kongregate.User; });
            Deployment.Current.Dispatcher.Run(100);
            Assert.NotNull(kongregate.Stats);
        }
    }
}
