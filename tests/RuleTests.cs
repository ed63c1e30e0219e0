/*
 * Checks the angle wrapping, hit testing and rock growth rules of SpaceRocks directly, without
 * running the game loop.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using SpaceRocks;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The game's rules that the jobs rest on.
    /// </summary>
    public class RuleTests
    {
        [Fact]
        public void ShiftNDegreesKeepsAnglesAbove0UpTo360()
        {
            Assert.Equal(340, Utils.ShiftNDegrees(0, -20));
            // Angles stay above 0 and up to 360: 350 plus 10 gives 360, not 0, while 350 plus 20
            // wraps to 10.
            Assert.Equal(360, Utils.ShiftNDegrees(350, 10));
            Assert.Equal(10, Utils.ShiftNDegrees(350, 20));
        }

        [Fact]
        public void ShotHitsOnlyWhereItMeetsTheRock()
        {
            Canvas surface = new Canvas();
            Asteroid rock = new Asteroid(2, surface);
            rock.X = 100;
            rock.Y = 100;
            Bullet bullet = new Bullet();
            surface.Children.Add(bullet);
            FrameworkElement path = (FrameworkElement)bullet.FindName("path");
            // A bullet at x 158 meets the size 2 rock at (100, 100), one at 160 misses, and a
            // collapsed rock path never collides.
            bullet.X = 158;
            bullet.Y = 130;
            Assert.True(Utils.CheckCollision(rock, rock.path, bullet, path));
            bullet.X = 160;
            Assert.False(Utils.CheckCollision(rock, rock.path, bullet, path));
            bullet.X = 130;
            rock.path.Visibility = Visibility.Collapsed;
            Assert.False(Utils.CheckCollision(rock, rock.path, bullet, path));
        }

        [Fact]
        public void RockGrowsAroundItsCentreAndBreaksPastSize20()
        {
            Canvas surface = new Canvas();
            Asteroid rock = new Asteroid(20, surface);
            rock.X = 300;
            List<Asteroid> grown = rock.Grow();
            Assert.Equal(21, grown[0].Size);
            // Growing from 20 to 21 moves X from 300 to 285, keeping the centre; growing the size
            // 21 rock splits it into two size 1 rocks.
            Assert.Equal(285, grown[0].X);
            List<Asteroid> broken = grown[0].Grow();
            Assert.Equal(2, broken.Count);
            Assert.True(broken.TrueForAll(a => a.Size == 1));
        }
    }
}
