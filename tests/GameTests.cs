/*
 * Drives the game end to end through the Host, as a player would, by typing commands and reading
 * the printed screen or the game page's private fields by reflection. Each test begins with a
 * fresh Host.Start, so it starts on the splash page with a new Deployment. Helpers park rocks,
 * place ships and set private counters such as lives and score, so that hits, crashes and rare
 * states happen at known spots without waiting. Tests run one at a time because the host's
 * Deployment and Application.Current are static, and Printed swaps Console.Out.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using SilverlightHost;
using SpaceRocks;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The game's jobs, run as the plug-in stand-in runs them: typed commands through the host.
    /// </summary>
    public class GameTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so this initializer gives every test its own
        /// fresh start on the splash page.
        /// </summary>
        Host host = Host.Start(typeof(App).Assembly);

        /// <summary>
        /// Only commands that print nothing may go through here: any text returned, whether an
        /// error message or the screen, fails the test.
        /// </summary>
        void Do(params string[] commands)
        {
            foreach (string command in commands)
            {
                Assert.Null(host.Execute(command));
            }
        }

        /// <summary>
        /// What the action prints to standard output.
        /// </summary>
        internal static string Printed(Action action)
        {
            StringWriter output = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                // Restored in finally so that a failing action does not leave later tests writing
                // into this buffer.
                Console.SetOut(console);
            }
            return output.ToString();
        }

        string Show()
        {
            return host.Execute("show");
        }

        Page Game()
        {
            // Single fails unless exactly one child of the root canvas is a Page, so this is only
            // valid once a game has been started.
            return ((Canvas)host.Root).Children.OfType<Page>().Single();
        }

        static object Field(object o, string name)
        {
            // GetField gives null for a name that does not exist, so a renamed field shows up here
            // as a NullReferenceException rather than a clear failure.
            return o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
        }

        static void SetField(object o, string name, object value)
        {
            o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(o, value);
        }

        SpaceShip Ship(string field)
        {
            return (SpaceShip)Field(Game(), field);
        }

        List<Asteroid> Rocks()
        {
            return (List<Asteroid>)Field(Game(), "_asteroids");
        }

        string Text(string name)
        {
            return ((TextBlock)Host.Find(host.Root, name)).Text;
        }

        /// <summary>
        /// Starts a game from the splash page and parks its rocks in a column right of the ships,
        /// heading up, away from the ships, their drift to the left and their shots.
        /// </summary>
        void Start(string startButton)
        {
            // run 0 pumps the dispatcher without letting time pass, and then every rock is given
            // angle 0 and X 500.
            Do("click " + startButton, "run 0");
            foreach (Asteroid rock in Rocks())
            {
                rock.Angle = 0;
                rock.X = 500;
            }
        }

        /// <summary>
        /// Puts the ship at a fixed spot, clear of the parked rocks and left of player 1's, and a rock
        /// just ahead of its gun, heading the same way, and fires one shot at it.
        /// </summary>
        Asteroid ShootRock(SpaceShip ship, string fireKey)
        {
            ship.X = 200;
            ship.Y = 283;
            Asteroid rock = Rocks()[0];
            rock.Angle = 0;
            // Centres the rock on X ship.X + 21, the middle of the ship's 42-wide sprite; for
            // example, a 40-wide rock gets X 201 when the ship is at 200.
            rock.X = ship.X + 21 - rock.Width / 2;
            // The rock's bottom edge sits 20 above the ship's top; a 40-tall rock with the ship at
            // Y 283 gets Y 223.
            rock.Y = ship.Y - rock.Height - 20;
            // The key is held for 100 ms to fire, and the next 400 ms let the shot reach the rock.
            // Callers first run 3100 ms because the firing test shows that no shot leaves before
            // about three seconds.
            Do("down " + fireKey, "run 100", "up " + fireKey, "run 400");
            return rock;
        }

        void Crash(SpaceShip ship)
        {
            Asteroid rock = Rocks()[0];
            // Moves the first rock onto the ship's spot; the crash only registers on a later run.
            rock.X = ship.X;
            rock.Y = ship.Y;
        }

        [Fact]
        public void StartShowsSplashWithMusicPlaying()
        {
            string screen = Show();
            // The two leading spaces mean one level below the root, since Show indents two spaces
            // per depth.
            Assert.Contains("  MediaElement 0,0 Playing", screen);
            Assert.Contains("SplashPage", screen);
            Assert.Contains("Image volOn", screen);
            Assert.DoesNotContain("volOff", screen);
        }

        [Fact]
        public void MusicToggleOnSplashAndGamePages()
        {
            Do("click volOn");
            Assert.Contains("MediaElement 0,0 Paused", Show());
            Assert.Contains("Image volOff", Show());
            Do("click volOff");
            Assert.Contains("MediaElement 0,0 Playing", Show());
            // The toggle must also work once the game page is showing, not only on the splash
            // page.
            Do("click startgame1img", "click volOn");
            Assert.Contains("MediaElement 0,0 Paused", Show());
            Assert.Contains("Image volOff", Show());
        }

        [Fact]
        public void OnePlayerGameStarts()
        {
            Do("click startgame1img", "run 100");
            string screen = Show();
            Assert.Contains("\"Lives: 3\"", screen);
            Assert.Contains("\"Score: 0\"", screen);
            // Show prints the ship at 379,283 with a size of 42x34.
            Assert.Contains("SpaceShip 379,283 42x34", screen);
            Assert.Equal(4, Rocks().Count);
            // A rock at angle 0 heads up (see Start), so angle 90 is used to make it move in X.
            Rocks()[0].Angle = 90;
            double x = Rocks()[0].X;
            Do("run 100");
            Assert.NotEqual(x, Rocks()[0].X);
        }

        [Fact]
        public void ShipThrustsDriftsToAStopTurnsAndWraps()
        {
            Start("startgame1img");
            Do("down Up", "run 500");
            SpaceShip ship = Ship("ship");
            Assert.True(ship.Y < 200);
            Assert.NotNull(Host.Find(host.Root, "ShipThrust"));
            Do("up Up", "run 50");
            Assert.Null(Host.Find(host.Root, "ShipThrust"));
            double drifting = ship.Y;
            Do("run 100");
            Assert.NotEqual(drifting, ship.Y);
            // 4200 ms more lets the drift die out, and the next 200 ms confirm that Y no longer
            // changes.
            Do("run 4200");
            double stopped = ship.Y;
            Do("run 200");
            Assert.Equal(stopped, ship.Y);
            Do("down Right", "run 300", "up Right");
            Assert.InRange(ship.RotationAngle, 40, 110);
            Do("down Left", "run 300", "up Left");
            Assert.InRange(ship.RotationAngle, -20, 20);
            // Past the right edge and above the top, one frame wraps the ship to X 1 and to the
            // bottom, at 600 minus its height.
            ship.X = 790;
            ship.Y = -1;
            Do("run 0");
            Assert.Equal(1, ship.X);
            Assert.Equal(600 - ship.Height, ship.Y);
        }

        [Fact]
        public void FiresOnlyAfterThreeSecondsAndAtMostEvery200Ms()
        {
            Start("startgame1img");
            // Holding Shift for the first 1500 ms fires nothing, since the game is still within
            // its first three seconds.
            Do("down Shift", "run 1500");
            Assert.Equal(0, Field(Game(), "p1shotsfired"));
            Do("run 2500", "up Shift");
            int fired = (int)Field(Game(), "p1shotsfired");
            // The range leaves room for real-time timing, while still bounding the rate to one
            // shot per 200 ms.
            Assert.InRange(fired, 4, 11);
            Assert.Contains("Bullet", Show());
            // After 1500 ms without firing, every bullet has gone from the screen.
            Do("run 1500");
            Assert.DoesNotContain("Bullet", Show());
        }

        [Fact]
        public void ShotRockScoresAndGrows()
        {
            Start("startgame1img");
            Do("run 3100");
            Asteroid rock = ShootRock(Ship("ship"), "Shift");
            // A rock scores 25 per size, so a size 2 rock gives "Score: 50", and a rock of size 3
            // must then appear.
            Assert.Equal("Score: " + 25 * rock.Size, Text("txtScore"));
            Assert.DoesNotContain(rock, Rocks());
            Assert.Contains(Rocks(), r => r.Size == rock.Size + 1);
        }

        [Fact]
        public void CrashShowsExplosionAndEnterRespawns()
        {
            Start("startgame1img");
            // Enter while the ship is alive must not spend a life.
            Do("key Enter");
            Assert.Equal("Lives: 3", Text("txtLives"));
            Do("run 3100");
            Crash(Ship("ship"));
            Do("run 100");
            Assert.Null(Field(Game(), "ship"));
            Assert.Contains("ExplosionDebris", Show());
            Assert.Equal("P1 press 'Enter' to respawn.", Text("txtMsg"));
            // The explosion is gone from the screen after 1100 ms.
            Do("run 1100");
            Assert.DoesNotContain("ExplosionDebris", Show());
            Do("key Enter");
            Assert.NotNull(Field(Game(), "ship"));
            Assert.Equal("Lives: 2", Text("txtLives"));
            Assert.Null(Host.Find(host.Root, "txtMsg"));
        }

        [Fact]
        public void GameOverShowsBreakdownAndRRestarts()
        {
            Start("startgame1img");
            Do("run 3100");
            // Firing with L shows that L also acts as player 1's fire key, besides Shift.
            Asteroid rock = ShootRock(Ship("ship"), "L");
            // Lives are set to 0 so that the next crash ends the game.
            SetField(Game(), "_lives", 0);
            Crash(Ship("ship"));
            Do("run 100");
            int score = 25 * rock.Size;
            Assert.Equal("Game Over!\nScore: " + score + "\nPress 'R' to restart.", Text("txtMsg"));
            // One shot fired and one hit gives an accuracy of 100%.
            Assert.Equal("Player 1\nScore: " + score + "\nShots Fired: 1\nShots Hit: 1\nAccuracy: 100%", Text("p1breakdownTextBlock"));
            Assert.Empty(Rocks());
            Do("key R");
            Assert.Equal("Lives: 3", Text("txtLives"));
            Assert.Equal("Score: 0", Text("txtScore"));
        }

        [Fact]
        public void PauseStopsEverythingUntilPAgain()
        {
            Do("click startgame1img", "run 100", "key P");
            Rocks()[0].Angle = 90;
            Assert.Contains("\"PAUSED\"", Show());
            double x = Rocks()[0].X;
            Do("run 300");
            Assert.Equal(x, Rocks()[0].X);
            Do("key P", "run 100");
            Assert.DoesNotContain("PAUSED", Show());
            Assert.NotEqual(x, Rocks()[0].X);
        }

        [Fact]
        public void TwoPlayersHaveTheirOwnKeysRespawnAndBreakdown()
        {
            Start("startgame2img");
            Assert.Equal("Lives: 5", Text("txtLives"));
            SpaceShip ship = Ship("ship");
            SpaceShip ship2 = Ship("ship2");
            // Player 2's ship starts 42 to the left of player 1's, one ship width away.
            Assert.Equal(ship.X - 42, ship2.X);
            Do("down W", "down A", "run 300", "up W", "up A");
            // W thrust and A turned player 2's ship, and player 1's ship must not have moved.
            Assert.True(ship2.Y < 283);
            Assert.True(ship2.RotationAngle < 0);
            Assert.Equal(283, ship.Y);
            // The angle is reset so that ShootRock's rock lies straight ahead of the gun.
            ship2.RotationAngle = 0;
            Do("run 3700");
            Asteroid rock = ShootRock(ship2, "Z");
            Assert.Equal(1, Field(Game(), "p2shotshit"));
            Crash(ship2);
            Do("run 100");
            Assert.Equal("P2 press 'Q' to respawn.", Text("txtMsg2"));
            Do("key Q");
            Assert.Equal("Lives: 4", Text("txtLives"));
            // With no lives left, player 1 is out, but the game must go on while player 2 still
            // has a ship.
            SetField(Game(), "_lives", 0);
            Crash(ship);
            Do("run 3100");
            Assert.DoesNotContain("Game Over", Show());
            Crash(Ship("ship2"));
            Do("run 100");
            Assert.Equal("Player 2\nScore: " + 25 * rock.Size + "\nShots Fired: 1\nShots Hit: 1\nAccuracy: 100%", Text("p2breakdownTextBlock"));
        }

        [Fact]
        public void ExtraLifeAt10000Points()
        {
            Start("startgame1img");
            Do("run 3100");
            // Any hit adds at least 25, so 9990 crosses 10000, and lives go from 3 to 4.
            SetField(Game(), "_score", 9990);
            ShootRock(Ship("ship"), "Back");
            Assert.Equal("Lives: 4", Text("txtLives"));
        }

        [Fact]
        public void BackReturnsToSplash()
        {
            Do("click startgame1img", "click backTextBox");
            string screen = Show();
            Assert.Contains("SplashPage", screen);
            // Once the splash page's own line is removed, any other Page at 0,0 would be the game
            // page, which must be gone.
            Assert.DoesNotContain("Page 0,0", screen.Replace("SplashPage 0,0", ""));
            Assert.Contains("volOn", screen);
        }

        [Fact]
        public void ControlsPageDescribesEachKey()
        {
            Do("click controlsimg", "hover p2firekeyRectangle");
            Assert.Equal("Player 2: Fire", Text("ControlsTextBlock"));
            Do("leave p2firekeyRectangle");
            Assert.Equal("", Text("ControlsTextBlock"));
            Do("hover forwardkeyRectangle");
            Assert.Equal("Player 1: Move forward", Text("ControlsTextBlock"));
            Do("click backimg");
            Assert.Contains("SplashPage", Show());
        }

        [Fact]
        public void CreditsLinksOpenNewWindows()
        {
            // The link clicks are observed through the navigate lines printed to standard output,
            // each opening in a new window (_blank).
            string output = Printed(delegate { Do("click creditsimg", "click harryTextBlock", "click wubductedButton"); });
            Assert.Equal("navigate http://www.kongregate.com/accounts/ExamplePlayer _blank\nnavigate http://musician.example/ _blank\n", output);
            Do("click backimg");
            Assert.Contains("SplashPage", Show());
        }

        [Fact]
        public void UnhandledErrorIsReportedToThePage()
        {
            // A callback that throws is queued before running; the error must be printed with its
            // message, and the splash page must still be showing afterwards.
            Deployment.Current.Dispatcher.BeginInvoke(delegate { throw new InvalidOperationException("boom"); });
            string output = Printed(delegate { Do("run 50"); });
            Assert.StartsWith("Uncaught Error: Unhandled Error in Silverlight 2 Application boom", output);
            Assert.Contains("SplashPage", Show());
        }
    }
}
