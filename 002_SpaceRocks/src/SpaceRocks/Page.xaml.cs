/*
 * Runs one round of an asteroid-shooting game on a canvas, for one player or for two players who
 * share one pool of lives. A DispatcherTimer with a zero interval calls Update on each tick.
 * Update reads held keys through KeyState to fire, tops up the asteroid field, moves bullets,
 * asteroids and ships, tests collisions, and then records the time that the next tick's turn step
 * is measured from. Key presses handled outside the loop respawn ships, pause the game or restart
 * it through App, and the back and volume controls go to the splash page or toggle
 * App.musicPlayer. Score and Lives are properties that refresh their text blocks and award a life
 * every 10,000 points, and GameOver stops the loop, clears the field and shows per-player
 * statistics.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System;
using System.Windows.Resources;
using System.Windows.Browser;

namespace SpaceRocks
{ 
    /// <summary> 
    /// The main page
    /// </summary> 

    public partial class Page : UserControl
    {
        /// <summary>
        /// The game loop timer, whose handler is attached in the constructor and detached before
        /// leaving the page.
        /// </summary>
        DispatcherTimer _mainLoop = new DispatcherTimer();
        /// <summary>
        /// Each timer runs for three seconds after its player's ship spawns, and its matching
        /// invincible flag stays set until the timer fires.
        /// </summary>
        DispatcherTimer invincibilityMode = new DispatcherTimer();
        DispatcherTimer invincibilityMode2 = new DispatcherTimer();
        /// <summary>
        /// Live bullets for player 1 and player 2, kept apart so that hits and shots are credited
        /// to the right player.
        /// </summary>
        List<Bullet> _shipBullets = new List<Bullet>();
        List<Bullet> _shipBullets2 = new List<Bullet>();
        List<Asteroid> _asteroids = new List<Asteroid>();
        SpaceShip ship;
        SpaceShip ship2;

        bool _gameOver = true;
        System.Random _randomizer = new System.Random();

        /// <summary>
        /// These start ten seconds in the past so that the 200 ms fire cooldown does not block the
        /// first shot.
        /// </summary>
        DateTime lastUpdate = DateTime.Now.AddSeconds(-10);
        DateTime shipLastFired = DateTime.Now.AddSeconds(-10);
        DateTime shipLastFired2 = DateTime.Now.AddSeconds(-10);

        /// <summary>
        /// Every explosion started for a player is collected here, and when any one explosion
        /// animation completes, every entry in that player's list is collapsed.
        /// </summary>
        List<ExplosionDebris> debristoremove = new List<ExplosionDebris>();
        List<ExplosionDebris> debristoremove2 = new List<ExplosionDebris>();
        ExplosionDebris _explosionDebris;
        ExplosionDebris _explosionDebris2;

        /// <summary>
        /// In two-player mode both players spend and earn lives from this one counter.
        /// </summary>
        int _lives = DEFAULT_LIVES;
        const int DEFAULT_LIVES = 3;
        const int DEFAULT_LIVES2P = 5;

        int _score = 0;
        /// <summary>
        /// How many 10,000-point steps have already been rewarded with a life.
        /// </summary>
        int prevLivesNumber = 0;
        /// <summary>
        /// The per-player scores and shot counts feed only the GameOver breakdown, while Score
        /// holds the combined total.
        /// </summary>
        int p1score = 0;
        int p2score = 0;
        int p1shotsfired = 0;
        int p1shotshit = 0;
        int p2shotsfired = 0;
        int p2shotshit = 0;

        /// <summary>
        /// While a flag is true, its ship is ignored by collision tests, cannot fire and is drawn
        /// with a tinted fill.
        /// </summary>
        bool invincible1p = false;
        bool invincible2p = false;

        bool is2player = false;

        public Page(bool is2p)
        {
            InitializeComponent();
            _mainLoop.Stop();
            // A zero interval makes the loop tick as often as the dispatcher allows, so movement
            // per tick depends on the frame rate, while turning is scaled by elapsed time.
            _mainLoop.Interval = TimeSpan.Zero;
            _mainLoop.Tick += new EventHandler(mainLoop_Tick);
            is2player = is2p;
            // The volume icons are set to match whether the shared music player is already playing
            // when the page is built.
            if (App.musicPlayer.Playing)
            {
                volOn.Visibility = Visibility.Visible;
                volOff.Visibility = Visibility.Collapsed;
            }
            else
            {
                volOn.Visibility = Visibility.Collapsed;
                volOff.Visibility = Visibility.Visible;
            }
            // The game starts at once, so the page is playing as soon as it is constructed.
            StartGame();
        }

        /// <summary>
        /// Handles one-shot key presses, while held keys such as thrust, turn and fire are polled
        /// by the loop through KeyState.
        /// </summary>
        public void Page_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.R)
            {
                // Before the page is rebuilt, the key handler and the loop handler are detached and
                // the loop stopped, so this page stops reacting once App.ShowGame replaces it.
                App.myApp.root.KeyDown -= new KeyEventHandler(Page_KeyDown);
                _mainLoop.Tick -= new EventHandler(mainLoop_Tick);
                _mainLoop.Stop();
                gameSurface.Children.Clear();
                App.ShowGame(is2player, this);
            }
            // Enter respawns player 1 only when the game is not paused, player 1 has no ship and a
            // life remains, and each respawn uses up one life.
            if (e.Key == Key.Enter)
            {
                if (txtPause.Visibility == Visibility.Collapsed && ship == null && this.Lives > 0)
                {
                    CreateShip();
                    this.Lives--;
                }
            }
            if (is2player)
            {
                if (e.Key == Key.Q)
                {
                    // Q respawns player 2 under the same rules, taking the life from the same
                    // shared counter.
                    if (txtPause.Visibility == Visibility.Collapsed && ship2 == null && this.Lives > 0)
                    {
                        CreateShip2();
                        this.Lives--;
                    }
                }
            }
            // Pausing is ignored after game over, so the loop cannot be restarted on an empty
            // field.
            if (e.Key == Key.P && !_gameOver)
            {
                TogglePauseGame();
            }
        }

        /// <summary>
        /// Stops or starts the loop based on whether it is running and shows or hides the pause
        /// text to match.
        /// </summary>
        void TogglePauseGame()
        {
            if (_mainLoop.IsEnabled)
            {
                _mainLoop.Stop();
                txtPause.Text = "PAUSED";
                txtPause.Visibility = Visibility.Visible;
            }
            else
            {
                _mainLoop.Start();
                txtPause.Visibility = Visibility.Collapsed;
                // The turn step is measured from here, not from before the pause.
                lastUpdate = DateTime.Now;
            }
            // The respawn protection timers are paused and resumed together with the main loop, so
            // protection time is not used up while paused.
            if (invincible1p == true)
            {
                if (invincibilityMode.IsEnabled)
                {
                    invincibilityMode.Stop();
                }
                else
                {
                    invincibilityMode.Start();
                }
            }
            if (invincible2p == true)
            {
                if (invincibilityMode2.IsEnabled)
                {
                    invincibilityMode2.Stop();
                }
                else
                {
                    invincibilityMode2.Start();
                }
            }
        }

        /// <summary>
        /// The ships created here are free: Lives is set first and is only decremented on later
        /// respawns, so one player starts with 3 lives left and a ship already on the board.
        /// </summary>
        void StartGame() 
        {
            _gameOver = false;
            if (is2player)
            {
                this.Lives = DEFAULT_LIVES2P;
            }
            else
            {
                this.Lives = DEFAULT_LIVES;
            }
            this.Score = 0;
            CreateShip();
            if (is2player)
            {
                CreateShip2();
            }
            _mainLoop.Start();
            txtMsg.Visibility = Visibility.Collapsed;  
        } 

        void mainLoop_Tick(object sender, EventArgs e)
        {
            Update();
        } 

        /// <summary>
        /// Fires at most once every 200 ms and only while player 1 has a ship, and each shot counts
        /// toward the accuracy figure.
        /// </summary>
        void CreateBullet() 
        {
            if (shipLastFired > DateTime.Now.AddMilliseconds(-200)) 
            {
                return;
            }
            if (ship == null)
            {
                return;
            }
            p1shotsfired++;
            Bullet newBullet = new Bullet();
           newBullet.Stroke = new SolidColorBrush(Colors.White);
            // The bullet is placed at a fixed offset from the ship's top-left position.
            newBullet.X = ship.X + 21;
            newBullet.Y = ship.Y + 17;
            newBullet.SetValue(Canvas.ZIndexProperty, 1);
            // The rotation is reduced to its fraction of a full turn and the sign is kept, for
            // example 450 becomes 1.25 turns, then 0.25, then 90 degrees, and -450 becomes -90
            // degrees.
            decimal turns = Decimal.Divide((decimal)ship.RotationAngle, 360);
            decimal partTurn = turns % 1;
            newBullet.Angle = Convert.ToDouble(360*partTurn);
            _shipBullets.Add(newBullet);
            gameSurface.Children.Add(newBullet);
            shipLastFired = DateTime.Now;
        }

        /// <summary>
        /// Mirrors CreateBullet for player 2, using ship2, its own cooldown stamp and its own
        /// bullet list.
        /// </summary>
        void CreateBullet2()
        {
            if (shipLastFired2 > DateTime.Now.AddMilliseconds(-200))
            {
                return;
            }
            if (ship2 == null)
            {
                return;
            }
            p2shotsfired++;
            Bullet newBullet = new Bullet();
            newBullet.Stroke = new SolidColorBrush(Colors.White);
            newBullet.X = ship2.X + 21;
            newBullet.Y = ship2.Y + 17;
            newBullet.SetValue(Canvas.ZIndexProperty, 1);

            decimal turns = Decimal.Divide((decimal)ship2.RotationAngle, 360);
           decimal partTurn = turns % 1;

            newBullet.Angle = Convert.ToDouble(360 * partTurn); 
            _shipBullets2.Add(newBullet);
            gameSurface.Children.Add(newBullet);
            shipLastFired2 = DateTime.Now;
        }

        /// <summary>
        /// Adds four new asteroids to the field.
        /// </summary>
        void CreateAsteroids() 
        {
            for (int i = 0; i < 4; i++) 
            { 
                CreateAsteriod(); 
            }
        } 

        void CreateAsteriod() 
        {
            // Next excludes its upper bound, so the size is 1, 2 or 3.
            int size = _randomizer.Next(1, 4); 
            Asteroid newAsteroid = new Asteroid(size, gameSurface);

            // Each asteroid enters at either the left edge, at X = 1, or the right edge, at X =
            // Width, with equal odds.
            if (_randomizer.Next(0, 2) % 2 == 0) 
            { 
                newAsteroid.X = 1; 
            } 
            else 
            { 
                newAsteroid.X = this.Width; 
            } 
            // Y is drawn so that the asteroid sits at least one asteroid-height away from the top
            // and bottom edges.
            newAsteroid.Y = _randomizer.Next((int)newAsteroid.Height, (int)(this.Height - newAsteroid.Height));

            // An asteroid that lands inside the middle 40% box of the page is moved to the point
            // at 15% or 85% of both width and height.
            if (newAsteroid.X >= this.Width * .3 && newAsteroid.X <= this.Width * .7 && newAsteroid.Y >= this.Height * .3 && newAsteroid.Y <= this.Height * .7)
            {
                if (_randomizer.Next(0, 2) % 2 == 0) 
                { 
                    newAsteroid.X = this.Width * .15; 
                    newAsteroid.Y = this.Height * .15; 
                } 
                else 
                { 
                    newAsteroid.X = this.Width * .85; 
                    newAsteroid.Y = this.Height * .85; 
                }             

            }
            // The heading is a random whole number of degrees from 0 to 359.
            newAsteroid.Angle = _randomizer.Next(0, 360);

            _asteroids.Add(newAsteroid); 
        }

        /// <summary>
        /// Rewinds the media before playing, so a repeated sound starts from the beginning.
        /// </summary>
        void PlayMedia(MediaElement media) 
        { 
            media.Position = TimeSpan.Zero; 
            media.Play(); 
        } 

        /// <summary>
        /// Does nothing after game over or while player 1 already has a ship.
        /// </summary>
        void CreateShip() 
        {
            if (_gameOver)
            {
                return;
            }
            if (ship != null)
            {
                return;
            }

            // Each life gets a fresh, hidden debris element that DestroyShip later shows at the
            // place of the crash.
            _explosionDebris = new ExplosionDebris(gameSurface);
            _explosionDebris.Visibility = Visibility.Collapsed;
            gameSurface.Children.Add(_explosionDebris);
            

            ship = new SpaceShip(gameSurface);
            // Centers the ship, for example on an 800-wide page with a 40-wide ship, X = 400 - 20
            // = 380.
            ship.X = this.Width * .5 - ship.Width * .5;
            ship.Y = this.Height * .5 - ship.Height * .5;
    
            txtMsg.Visibility = Visibility.Collapsed; 

            invincibilityMode.Interval = new TimeSpan(0, 0, 3);
            // The Tick handler is attached on each spawn and detached when it fires, so each spawn
            // leaves exactly one handler on the timer.
            invincibilityMode.Tick += new EventHandler(endInvincibilityMode);
            invincible1p = true;
            invincibilityMode.Start();
        }

        /// <summary>
        /// Mirrors CreateShip for player 2.
        /// </summary>
        void CreateShip2()
        { 
            if (_gameOver)
            {
                return;
            }
            if (ship2 != null)
            {
                return;
            }

            _explosionDebris2 = new ExplosionDebris(gameSurface);
            _explosionDebris2.Visibility = Visibility.Collapsed;
            gameSurface.Children.Add(_explosionDebris2);

            ship2 = new SpaceShip(gameSurface);
            // Player 2 starts one ship-width to the left of the centered position, so the two
            // ships do not overlap at the start.
            ship2.X = this.Width * .5 - ship2.Width * .5 - ship2.Width;
            ship2.Y = this.Height * .5 - ship2.Height * .5;

            txtMsg2.Visibility = Visibility.Collapsed;

            invincibilityMode2.Interval = new TimeSpan(0, 0, 3);
            invincibilityMode2.Tick += new EventHandler(endInvincibilityMode2);
            invincible2p = true;
            invincibilityMode2.Start();
        }

        /// <summary>
        /// Fires once, three seconds after a spawn, and then clears the flag, detaches itself and
        /// stops the timer.
        /// </summary>
        void endInvincibilityMode(object sender, EventArgs e)
        {
            invincible1p = false;
            ((DispatcherTimer)sender).Tick -= new EventHandler(endInvincibilityMode);
            invincibilityMode.Stop();
        }

        void endInvincibilityMode2(object sender, EventArgs e)
        {
            invincible2p = false;
            ((DispatcherTimer)sender).Tick -= new EventHandler(endInvincibilityMode2);
            invincibilityMode2.Stop();
        }

        /// <summary>
        /// Walks the list backward so that removing a bullet does not skip the next one, and a
        /// bullet is removed as soon as any of its edges reaches the page boundary, otherwise it
        /// moves on.
        /// </summary>
        void DrawBullets() 
        {
            for (int i = _shipBullets.Count - 1; i >= 0; i--) 
            {
                Bullet b = _shipBullets[i];
                if (b.X + b.Width >= this.Width || b.X <= 0 || b.Y + b.Height >= this.Height || b.Y <= 0)
                {
                    gameSurface.Children.Remove(b);
                    _shipBullets.Remove(b);
                }
                else
                { 
                    b.MoveForward();
                }
            } 
        }

        void DrawBullets2()
        {
            for (int i = _shipBullets2.Count - 1; i >= 0; i--)
            {
                Bullet b = _shipBullets2[i];
                if (b.X + b.Width >= this.Width || b.X <= 0 || b.Y + b.Height >= this.Height || b.Y <= 0)
                {
                    gameSurface.Children.Remove(b);
                    _shipBullets2.Remove(b);
                }
                else
                {
                    b.MoveForward();
                }
            }
        }

        /// <summary>
        /// Asteroids wrap around instead of leaving the page, and they wrap only once they are
        /// fully off screen, for example a 50-wide asteroid at X = 800 on an 800-wide page moves to
        /// X = -49 and slides back in from the left.
        /// </summary>
        void DrawAsteriods()
        {
            for (int i = _asteroids.Count - 1; i >= 0; i--) 
            { 
                Asteroid a = _asteroids[i]; 

                a.MoveForward(); 
                if (a.X >= this.Width) 
                { 
                    a.X = 1-a.Width; 
                }
                else if (a.X <= 0 - a.Width) 
                { 
                    a.X = this.Width; 
                } 

                if (a.Y >= this.Height) 
                { 
                    a.Y = 1-a.Height; 
                } 
                else if (a.Y <= 0 - a.Height) 
                { 
                    a.Y = this.Height; 
                } 
            } 
        } 

        /// <summary>
        /// Player 2 uses W to thrust and A and D to turn, and its outline is yellow where player
        /// 1's is cyan.
        /// </summary>
        void DrawShip2()
        {
            if (ship2 == null)
            {
                return;
            }

            SolidColorBrush strokeBrush = new SolidColorBrush();
            strokeBrush.Color = Colors.Yellow;
            ship2.ShipShell.Stroke = strokeBrush;
            SolidColorBrush fillBrush = new SolidColorBrush();
            // The red fill is visible only during respawn protection, at 0.2 opacity.
            fillBrush.Opacity = invincible2p ? .2 : 0;
            fillBrush.Color = Colors.Red;
            ship2.ShipShell.Fill = fillBrush;

            // The time since the previous tick's end, which is set at the bottom of Update.
            TimeSpan span = DateTime.Now - lastUpdate;

            if (KeyState.GetKeyState(Key.W))
            {
                ship2.Thrust();
                ship2.ShipThrust.Visibility = Visibility.Visible;
            }
            else
            {
                ship2.Drift();
                ship2.ShipThrust.Visibility = Visibility.Collapsed;
            }
            if (KeyState.GetKeyState(Key.A)) 
            { 
                // Turning runs at 250 degrees per second, so a 16 ms tick turns the ship by 4
                // degrees whatever the tick rate is.
                ship2.RotationAngle -= (250 * span.TotalSeconds); 
            }

            if (KeyState.GetKeyState(Key.D)) 
            { 
                 ship2.RotationAngle += (250 * span.TotalSeconds); 
            } 

            // A ship whose right edge touches the right side jumps to X = 1, and one at or past
            // the left side jumps so that its right edge meets the right side, and Y wraps the
            // same way.
            if (ship2.X >= this.Width || ship2.X + ship2.Width >= this.Width)
            {
                ship2.X = 1;
            }
            else if (ship2.X <= 0) 
            {
                ship2.X = this.Width - ship2.Width;
            }

            if (ship2.Y >= this.Height || ship2.Y + ship2.Height >= this.Height)
            {
                ship2.Y = 1;
            }
            else if (ship2.Y <= 0) 
            { 
                ship2.Y = this.Height - ship2.Height; 
            } 
        }

        /// <summary>
        /// Draws and steers player 1 with the arrow keys, in the same way as DrawShip2.
        /// </summary>
        void DrawShip() 
        {
            if (ship == null)
            {
                return;
            }
            
            SolidColorBrush strokeBrush = new SolidColorBrush();
            strokeBrush.Color = Colors.Cyan;
            ship.ShipShell.Stroke = strokeBrush;
            SolidColorBrush fillBrush = new SolidColorBrush();
            fillBrush.Opacity = invincible1p ? .2 : 0;
            fillBrush.Color = Colors.Red;
            ship.ShipShell.Fill = fillBrush;

            TimeSpan span = DateTime.Now - lastUpdate;

            if (KeyState.GetKeyState(Key.Up)) 
            { 
                ship.Thrust(); 
                ship.ShipThrust.Visibility = Visibility.Visible; 
            } 
            else 
            { 
                ship.Drift(); 
                ship.ShipThrust.Visibility = Visibility.Collapsed; 
            } 
            if (KeyState.GetKeyState(Key.Left)) 
            { 
                ship.RotationAngle -= (250 * span.TotalSeconds); 
            }

            if (KeyState.GetKeyState(Key.Right)) 
            { 
                ship.RotationAngle += (250 * span.TotalSeconds); 
            } 

            if (ship.X >= this.Width || ship.X + ship.Width >= this.Width)
            {
                ship.X = 1; 
            }
            else if (ship.X <= 0) 
            {
                ship.X = this.Width - ship.Width;
            }

            if (ship.Y >= this.Height || ship.Y + ship.Height >= this.Height)
            {
                ship.Y = 1;
            }
            else if (ship.Y <= 0) 
            { 
                ship.Y = this.Height - ship.Height; 
            } 
        }

        /// <summary>
        /// Collapses every debris element that player 1 has ever exploded, not only the one whose
        /// animation just finished.
        /// </summary>
        void removedebris(object sender, EventArgs e)
        {
            foreach (ExplosionDebris debris in debristoremove)
            {
                debris.Visibility = Visibility.Collapsed;
            }
        }

        void removedebris2(object sender, EventArgs e)
        {
            foreach (ExplosionDebris debris in debristoremove2)
            {
                debris.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Expects ship and _explosionDebris to be set, which CreateShip does, and shows the
        /// explosion at the ship's last position before removing the ship.
        /// </summary>
        void DestroyShip()
        {
            _explosionDebris.SetValue(Canvas.LeftProperty, ship.X);
            _explosionDebris.SetValue(Canvas.TopProperty, ship.Y);
            _explosionDebris.Visibility = Visibility.Visible;
            _explosionDebris.ShipExplode.Completed += new EventHandler(removedebris);
      
            debristoremove.Add(_explosionDebris);
            _explosionDebris.ShipExplode.Begin();
            
            gameSurface.Children.Remove(ship);
            ship = null;
            // The game ends only when no lives remain and neither ship is on the board, and in
            // one-player mode ship2 is always null.
            if (Lives <= 0 && ship == null && ship2 == null)
            {
                GameOver();
            }
            else if (Lives > 0)
            {
                txtMsg.Text = "P1 press 'Enter' to respawn.";
                txtMsg.Visibility = Visibility.Visible;
            }
        }

        void DestroyShip2()
        {
            _explosionDebris2.SetValue(Canvas.LeftProperty, ship2.X);
            _explosionDebris2.SetValue(Canvas.TopProperty, ship2.Y);
            _explosionDebris2.Visibility = Visibility.Visible;
            _explosionDebris2.ShipExplode.Completed += new EventHandler(removedebris2);

            debristoremove2.Add(_explosionDebris2);
            _explosionDebris2.ShipExplode.Begin();

            gameSurface.Children.Remove(ship2);
            ship2 = null;
            if (Lives <= 0 && ship == null && ship2 == null)
            {
                GameOver();
            }
            else if (Lives > 0)
            {
                txtMsg2.Text = "P2 press 'Q' to respawn.";
                txtMsg2.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Takes a non-generic IList so that the same routine can clear both the bullet lists and
        /// the asteroid list, removing each element from the canvas first.
        /// </summary>
        void DestroyObjects(System.Collections.IList list) 
        {
            foreach (UIElement o in list) 
            { 
                gameSurface.Children.Remove(o); 
            } 
            list.Clear();
        }

        int Lives
        {
            get { return _lives; }
            // The text is refreshed only for values of zero or more, and at zero the respawn
            // prompts are hidden because no respawn is possible.
            set
            {
                _lives = value;
                if (Lives >= 0)
                {
                    txtLives.Text = String.Format("Lives: {0}", value);
                }
                if (Lives <= 0)
                {
                    txtMsg.Visibility = Visibility.Collapsed;
                    txtMsg2.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Stops the loop, clears asteroids and bullets, and shows the combined score with a
        /// restart hint and a breakdown for each player.
        /// </summary>
        void GameOver() 
        {
            _gameOver = true; 
            _mainLoop.Stop();
            DestroyObjects(_asteroids);
            DestroyObjects(_shipBullets);
            DestroyObjects(_shipBullets2);
            txtMsg.Text = "Game Over!\nScore: " + Score + "\nPress 'R' to restart.";
            txtMsg.Visibility = Visibility.Visible;
            // Accuracy is the hit ratio as a rounded percentage, for example 7 hits from 20 shots
            // gives 35%, and a player who never fired is shown as 0%.
            double dAccuracy = ((double)p1shotshit / p1shotsfired) * 100;
            int accuracy = p1shotsfired == 0 ? 0 : (int)Math.Round(dAccuracy);
            p1breakdownTextBlock.Text = "Player 1" + "\nScore: " + p1score + "\nShots Fired: " + p1shotsfired + "\nShots Hit: " + p1shotshit  +"\nAccuracy: " + accuracy + "%";
            p1breakdownTextBlock.Visibility = Visibility.Visible;
            if (is2player)
            {
                double dAccuracy2 = ((double)p2shotshit / p2shotsfired) * 100;
                int accuracy2 = p2shotsfired == 0 ? 0 : (int)Math.Round(dAccuracy2);
                p2breakdownTextBlock.Text = "Player 2" + "\nScore: " + p2score + "\nShots Fired: " + p2shotsfired + "\nShots Hit: " + p2shotshit + "\nAccuracy: " + accuracy2 + "%";
                p2breakdownTextBlock.Visibility = Visibility.Visible;
            }
        }
        
        /// <summary>
        /// Looks up a script object by name on the browser window and calls submit on its stats
        /// object with the given name and value.
        /// </summary>
        void submitStat(string name, int value)
        {
            ScriptObject kongregate = HtmlPage.Window.GetProperty("kongregate") as ScriptObject;
            ScriptObject stats = kongregate.GetProperty("stats") as ScriptObject;
            stats.Invoke("submit",name,value);
        }

        int Score 
        {
            get { return _score; }
            // Every assignment checks for a crossed 10,000-point step, for example a score going
            // from 9,950 to 10,050 gives 10050 / 10000 = 1, which is more than 0, so one life is
            // added and prevLivesNumber becomes 1.
            set 
            { 
                _score = value; 
                txtScore.Text = String.Format("Score: {0}", value);
                if (_score / 10000 > prevLivesNumber)
                {
                    this.Lives++;
                    prevLivesNumber = _score / 10000;
                    // The prompts are shown again only when the bonus brings lives back from zero,
                    // since the Lives setter hid them at zero, and player 2's prompt is reached
                    // only when player 1 has a ship.
                    if (this.Lives == 1)
                    {
                        if (ship == null)
                        {
                            txtMsg.Text = "P1 press 'Enter' to respawn.";
                            txtMsg.Visibility = Visibility.Visible;
                        } 
                        else if (is2player)
                        {
                            if (ship2 == null)
                            {
                                txtMsg2.Text = "P2 press 'Q' to respawn.";
                                txtMsg2.Visibility = Visibility.Visible;
                            }
                        }
                    }
                }

            } 
        }

        /// <summary>
        /// Asteroids are walked backward, so fragments appended by Grow lie beyond the current
        /// index and are not tested until the next tick, and RemoveAt(i) does not move any asteroid
        /// still waiting to be checked.
        /// </summary>
        void DetectCollisions() 
        {
            for (int i = _asteroids.Count - 1; i >= 0; i--) 
            { 
                Asteroid a = _asteroids[i]; 
                bool destroyAsteroid = false; 
                // A protected ship passes through asteroids, and both ships are tested against the
                // same asteroid even when the first one was just destroyed.
                if (ship != null && !invincible1p && Utils.CheckCollision(a, a.path, ship, ship.ShipShell)) 
                { 
                    DestroyShip();
                } 
                if (ship2 != null && !invincible2p && Utils.CheckCollision(a, a.path, ship2, ship2.ShipShell))
                {
                    DestroyShip2();
                }
                // A crash may have called GameOver, which empties the asteroid and bullet lists,
                // so the loop stops here instead of indexing into the cleared lists.
                if (_gameOver)
                {
                    return;
                }
                for (int j = _shipBullets.Count - 1; j >= 0; j--) 
                { 
                    Bullet b = _shipBullets[j]; 

                    // Every bullet touching the asteroid in this tick scores, so two bullets
                    // hitting together earn its points twice.
                    if (Utils.CheckCollision(a, a.path, b, b.path)) 
                    { 
                        p1shotshit++;
                        gameSurface.Children.Remove(b); 
                        _shipBullets.Remove(b);
                        p1score += a.PointValue; 
                        Score += a.PointValue; 
                        destroyAsteroid = true; 
                    } 
                }
                for (int j = _shipBullets2.Count - 1; j >= 0; j--)
                {
                    Bullet b = _shipBullets2[j];

                    if (Utils.CheckCollision(a, a.path, b, b.path))
                    {
                        p2shotshit++;
                        gameSurface.Children.Remove(b);
                        _shipBullets2.Remove(b);
                        p2score += a.PointValue;
                        Score += a.PointValue;
                        destroyAsteroid = true;
                    }
                }
                // The asteroid is replaced by whatever Grow returns and is then removed from both
                // the canvas and the list.
                if (destroyAsteroid)
                { 
                    _asteroids.AddRange(a.Grow()); 
                    gameSurface.Children.Remove(a); _asteroids.RemoveAt(i); 
                } 
            } 
        }

        /// <summary>
        /// The order matters: firing and spawning come first, then movement, then collisions on the
        /// moved positions, and the timestamp is taken last.
        /// </summary>
        void Update() 
        {
            // Player 1 fires with Shift, L or Backspace, and firing is refused while the ship is
            // protected.
            if (KeyState.GetKeyState(Key.Shift) || KeyState.GetKeyState(Key.L) || KeyState.GetKeyState(Key.Back))
            {
                if (!invincible1p)
                {
                    CreateBullet();
                }
            }

            if (is2player)
            {
                // Player 2 fires with Ctrl, Caps Lock, 1 or Z, under the same protection rule.
                if (KeyState.GetKeyState(Key.Ctrl) || KeyState.GetKeyState(Key.CapsLock) || KeyState.GetKeyState(Key.D1) || KeyState.GetKeyState(Key.Z))
                {
                    if (!invincible2p)
                    {
                        CreateBullet2();
                    }
                }
            }
            // When one asteroid or none remains, four more are added, so the field never runs
            // empty.
            if (this._asteroids.Count <= 1) 
            { 
                CreateAsteroids(); 
            } 
            
            DrawBullets(); 
            DrawBullets2();
            DrawAsteriods(); 
            DrawShip();
            if (is2player)
            {
                DrawShip2();
            }
            DetectCollisions(); 

            // After GameOver these lists are already empty, so these calls remove nothing further.
            if (_gameOver)
            {
                DestroyObjects(_asteroids);
                DestroyObjects(_shipBullets);
                DestroyObjects(_shipBullets2);
            }

            // This timestamp is what the next DrawShip and DrawShip2 measure their turn step from.
            lastUpdate = DateTime.Now;
        }

        /// <summary>
        /// Expects a non-empty asteroid list, since the total is divided by its count, and adds
        /// four asteroids when the integer average size is 10 or more.
        /// </summary>
        void CheckAsteroidSizesAndSpawn() 
        {
            int totalSize = 0;
            foreach (Asteroid a in _asteroids)
            {
                totalSize += a.Size;
            }
            int averageSize = totalSize / _asteroids.Count;
            if (averageSize >= 10)
            {
                CreateAsteroids();
            }
        }

        /// <summary>
        /// Each volume icon toggles the shared music player and swaps itself for the other icon, so
        /// exactly one of the two icons is visible at a time.
        /// </summary>
        private void volOn_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            App.musicPlayer.TogglePause();
            volOn.Visibility = Visibility.Collapsed;
            volOff.Visibility = Visibility.Visible;
        }

        private void volOff_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            App.musicPlayer.TogglePause();
            volOff.Visibility = Visibility.Collapsed;
            volOn.Visibility = Visibility.Visible;
        }

        private void backTextBox_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Detaches the input and loop handlers and stops the loop before leaving for the splash
            // page, so this page receives no more keys or ticks.
            App.myApp.root.KeyDown -= new KeyEventHandler(Page_KeyDown);
            _mainLoop.Tick -= new EventHandler(mainLoop_Tick);
            _mainLoop.Stop();
            gameSurface.Children.Clear();
            App.ShowSplashPage(this, false);
        }
    }
}
