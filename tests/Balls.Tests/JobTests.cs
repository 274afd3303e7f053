/*
 * Plays the app the way a user would, through a Phone that starts the host, sends menu, toolbar,
 * button, tap and drag commands to it, and reads page and field state on the host's thread. Each
 * test starts its own app and disposes it at the end. The puzzle's hidden ball is read from the
 * field's logic, so the scripted weighings and drags can aim at it.
 */
using System.Linq;
using Balls.Behavior;
using Balls.Models;
using Balls.Views;
using Xamarin.Forms;
using Xunit;

namespace Balls.Tests
{
    /// <summary>
    /// Each job played as a user would, on the app started by the host.
    /// </summary>
    public class JobTests
    {
        [Fact]
        public void StartShowsThePuzzleAndTheMenuShowsEachPage()
        {
            using (var phone = new Phone())
            {
                // The first page is kept so the final check can show that going back to Puzzle
                // reuses this same instance.
                var game = Assert.IsType<GamePage>(phone.Host.ShownPage);
                phone.Do("menu Demo");
                Assert.IsType<DemoGamePage>(phone.Host.ShownPage);
                // "show" makes the host print the shown page, and TakeOutput returns that text.
                phone.Do("menu About", "show");
                Assert.IsType<AboutPage>(phone.Host.ShownPage);
                Assert.Contains("title: About", phone.TakeOutput());
                phone.Do("menu Puzzle");
                Assert.Same(game, phone.Host.ShownPage);
            }
        }

        [Fact]
        public void WeighingStepsTheDescriptionOnAndTipsTheScaleAsTheLogicDecides()
        {
            using (var phone = new Phone())
            {
                var logic = phone.Logic;
                var odd = logic.DesiredBall;
                // Any ball other than the odd one will do: 2 when the odd ball is 1, otherwise 1.
                var other = odd == 1 ? 2 : 1;

                phone.Weigh(new[] { odd }, new[] { other }, "You have 2 attempts left.");

                // The odd ball is alone on the left pan against one normal ball, so the left pan
                // is heavier only when the odd ball is heavy.
                var expected = logic.IsDesiredBallHeavy ? ScaleResult.LeftIsHeavier : ScaleResult.RightIsHeavier;
                Assert.Equal(expected, logic.WeighingResults.Single().Result);
                // The odd ball's pan end moves down when it is heavy, up when it is light.
                var drop = phone.Read(() => phone.Ball(odd).PositionDelegate().Y);
                // The 5-unit margin ignores tiny offsets, so only a clear tilt passes.
                Assert.True(logic.IsDesiredBallHeavy ? drop > 5 : drop < -5, $"pan moved by {drop}");
            }
        }

        [Fact]
        public void SolvedPuzzleAnsweredOnResultGivesTheAlertAndLightsAStar()
        {
            using (var phone = new Phone())
            {
                var odd = phone.Logic.DesiredBall;
                // The eleven normal balls in ascending order; their indexes below stay fixed
                // whichever ball is odd.
                var others = Enumerable.Range(1, 12).Where(b => b != odd).ToArray();

                // Eight normal balls balance, which rules out the first eight indexes.
                phone.Weigh(others.Take(4).ToArray(), others.Skip(4).Take(4).ToArray(), "You have 2 attempts left.");
                // The odd ball plus two untested balls against three known-normal ones; only the
                // odd ball can tip this.
                phone.Weigh(new[] { odd, others[8], others[9] }, others.Take(3).ToArray(), "You have 1 attempt left.");
                // One ball against a known-normal one singles out the odd ball after exactly three
                // weighings, which is what earns a star.
                phone.Weigh(new[] { odd }, new[] { others[8] }, "Give your answer.");
                // Drops the earlier output so the assertion below sees only what the answer
                // prints.
                phone.TakeOutput();
                phone.Drag(phone.Ball(odd), phone.All<ResultBox>()[0].Center);

                Assert.Contains("alert: 12 Balls: Congratulations! You have 1 of 3 stars. Keep playing to get all stars.", phone.TakeOutput());
                // One answer lights only the first of the three stars.
                Assert.Equal(new[] { true, false, false }, phone.Read(() => phone.All<Star>().Select(s => s.IsLighted).ToArray()));
            }
        }

        [Fact]
        public void BallDroppedInAPaintBoxTakesItsColour()
        {
            using (var phone = new Phone())
            {
                // The second Box on the field is used as the paint target; ball 3 starts outside
                // it.
                var box = phone.All<Box>()[1];
                var ball = phone.Ball(3);

                phone.Drag(ball, box.Center);

                Assert.Same(box, phone.Read(() => ball.Parent));
                Assert.Equal(box.Color, phone.Read(() => ball.Color));
            }
        }

        [Fact]
        public void NewGameGivesAFreshFieldAndHelpShowsAboutWhosePlayBringsThePuzzleBack()
        {
            using (var phone = new Phone())
            {
                var game = phone.Host.ShownPage;
                var first = phone.Field;
                // One weighing changes the state, so the New Game reset below can be seen.
                phone.Weigh(new[] { 1 }, new[] { 2 }, "You have 2 attempts left.");

                phone.Do("toolbar New Game");

                // New Game builds a new field object rather than clearing the old one; all 12
                // balls are back in the start box.
                Assert.NotSame(first, phone.Field);
                Assert.Equal(12, phone.Read(() => phone.All<Startbox>()[0].Children.Count));
                Assert.Equal("Drop balls into the scale pans and press Compare.", phone.Description);

                phone.Tap(phone.Caption("Help"));
                Assert.IsType<AboutPage>(phone.Host.ShownPage);
                // Play on the About page returns to the same puzzle page that was shown before
                // Help.
                phone.Do("button Play");
                Assert.Same(game, phone.Host.ShownPage);
            }
        }

        [Fact]
        public void DemoFindsTheBallFromTruthfulAnswers()
        {
            using (var phone = new Phone())
            {
                phone.Do("menu Demo");
                phone.Tap(phone.Caption("I'm ready"));
                var equal = phone.Caption("=");
                var pans = phone.All<ScalePan>();

                for (int i = 0; i < 3; i++)
                {
                    // The demo is ready for an answer once the "=" button is visible and enabled.
                    phone.WaitFor(() => equal.Visible && !equal.Disabled);
                    // Ball 7 is the heavy one: its pan goes down.
                    var onLeft = phone.Read(() => pans[0].GetBalls().Contains(7));
                    var onRight = phone.Read(() => pans[1].GetBalls().Contains(7));
                    // Ball 7 on a pan means a ">" answer; otherwise the pans balance and "=" is
                    // used. Buttons are ordered left to right.
                    var buttons = phone.All<Models.Button>().Where(b => b.Caption == (onLeft || onRight ? ">" : "=")).OrderBy(b => b.Rect.Left);
                    // The rightmost ">" is used when ball 7 is on the right pan; otherwise the
                    // leftmost button is used.
                    phone.Tap(onRight ? buttons.Last() : buttons.First());
                }

                phone.WaitFor(() => phone.Description == "This is ball number 7 and it is heavier than others");
            }
        }

        [Fact]
        public void ResetStatisticsShowsOnlyWhileStarsAreStoredAndClearsThem()
        {
            using (var phone = new Phone())
            {
                phone.Do("menu About", "show");
                Assert.DoesNotContain("button: Reset statistics", phone.TakeOutput());

                // Stores a star count on the UI thread as if a game had been won.
                phone.Read(() => Application.Current.Properties["starsCount"] = 1);
                // Leaving and reopening About rebuilds the page, so the stored count is read
                // again.
                phone.Do("menu Puzzle", "menu About", "show");
                Assert.Contains("button: Reset statistics", phone.TakeOutput());

                phone.Do("button Reset statistics", "show");
                Assert.DoesNotContain("button: Reset statistics", phone.TakeOutput());
                Assert.False(phone.Read(() => Application.Current.Properties.ContainsKey("starsCount")));
            }
        }
    }
}
