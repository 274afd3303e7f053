/*
 * Checks the puzzle's rules and the demo's deduction directly on GameLogic and DemoGameLogic
 * objects, without the UI. A Phone is still started for each test because stars are kept in
 * Application.Current.Properties, which exists only once the app is running; Phone.cs sets the
 * assembly to run tests one at a time. The hidden ball and its weight are forced through
 * reflection so every outcome is known in advance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Balls.Behavior;
using Xamarin.Forms;
using Xunit;

namespace Balls.Tests
{
    /// <summary>
    /// The puzzle's and the demo's logic; stars live in the properties of the app the host starts.
    /// </summary>
    public class RuleTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new class instance for each test and calls Dispose after it, so every
        /// test gets its own app.
        /// </summary>
        private readonly Phone _phone = new Phone();

        public void Dispose() => _phone.Dispose();

        /// <summary>
        /// Fixes the hidden ball and whether it is heavy; when an existing logic is passed in, it
        /// is overwritten in place.
        /// </summary>
        private static GameLogic Logic(int ball, bool heavy, GameLogic logic = null)
        {
            logic = logic ?? new GameLogic();
            typeof(GameLogic).GetProperty(nameof(GameLogic.DesiredBall)).SetValue(logic, ball);
            typeof(GameLogic).GetProperty(nameof(GameLogic.IsDesiredBallHeavy)).SetValue(logic, heavy);
            return logic;
        }

        private static List<int> L(params int[] balls) => balls.ToList();

        /// <summary>
        /// Unequal counts tip toward the fuller pan whatever the odd ball is: in the first row the
        /// heavy ball 3 is alone on the right, yet the left pan with two balls wins. With equal
        /// counts, the odd ball's pan goes down if heavy and up if light, and Equal comes back if
        /// it is on neither pan.
        /// </summary>
        [Theory]
        [InlineData(new[] { 1, 2 }, new[] { 3 }, 3, true, ScaleResult.LeftIsHeavier)]
        [InlineData(new[] { 1 }, new[] { 2, 3 }, 1, true, ScaleResult.RightIsHeavier)]
        [InlineData(new[] { 1 }, new[] { 2 }, 1, true, ScaleResult.LeftIsHeavier)]
        [InlineData(new[] { 1 }, new[] { 2 }, 1, false, ScaleResult.RightIsHeavier)]
        [InlineData(new[] { 1 }, new[] { 2 }, 2, true, ScaleResult.RightIsHeavier)]
        [InlineData(new[] { 1 }, new[] { 2 }, 2, false, ScaleResult.LeftIsHeavier)]
        [InlineData(new[] { 1 }, new[] { 2 }, 5, true, ScaleResult.Equal)]
        public void ScaleTipsTheFullerPanElseThePanOfTheOddBall(int[] left, int[] right, int odd, bool heavy, ScaleResult expected)
        {
            var logic = Logic(odd, heavy);

            Assert.Equal(expected, logic.Scale(L(left), L(right)));
            // Each Scale call appends exactly one record to WeighingResults.
            Assert.Equal(expected, logic.WeighingResults.Single().Result);
        }

        /// <summary>
        /// Ball 12 heavy, singled out: 1-4 against 5-8, then 12, 9, 10 against 1-3, then 12 against 9.
        /// </summary>
        private static GameLogic Weighed(int weighings, bool heavy = true)
        {
            var logic = Logic(12, heavy);
            // With ball 12 heavy, the first weighing balances, the second tips left, and the
            // third, 12 against 9, tips left and singles out 12.
            var plan = new[] { (L(1, 2, 3, 4), L(5, 6, 7, 8)), (L(12, 9, 10), L(1, 2, 3)), (L(12), L(9)) };
            foreach (var (left, right) in plan.Take(weighings))
                logic.Scale(left, right);
            return logic;
        }

        [Fact]
        public void StarsComeOnlyForTheRightBallAfterThreeWeighingsThatSingleItOut()
        {
            // Clears any stored count so the stars earned here start from one.
            Application.Current.Properties.Remove("starsCount");
            var answers = new List<string>();
            // Each correct, properly solved game adds one stored star, so the counts and messages
            // run 1, 2, 3.
            for (int star = 1; star <= 3; star++)
            {
                var solved = Weighed(3);
                solved.SetResult(12);
                Assert.Equal(star, solved.Stars);
                answers.Add(solved.GetAnswerDescription());
            }
            Assert.Equal(new[]
            {
                "Congratulations! You have 1 of 3 stars. Keep playing to get all stars.",
                "Congratulations! You have 2 of 3 stars. Keep playing to get all stars.",
                "Congratulations! You have solved one of the most complicated logical puzzles. You can be proud of your IQ!"
            }, answers);

            // Three weighings that never include ball 12 all balance and single nothing out.
            var guessed = Logic(12, true);
            guessed.Scale(L(1), L(2));
            guessed.Scale(L(3), L(4));
            guessed.Scale(L(5), L(6));
            // Ball 12 against an empty pan tips because of the ball count, which proves nothing.
            var uneven = Logic(12, true);
            for (int i = 0; i < 3; i++)
                uneven.Scale(L(12), L());
            var early = Weighed(2);
            // Solved and answered, which earns a fourth star, then restarted; the hidden ball is
            // forced back to 12 with no weighings in the new round.
            var restarted = Weighed(3);
            restarted.SetResult(12);
            restarted.Start();
            Logic(12, true, restarted);
            // A correct answer without a valid three-weighing solution gets the "guessed" message
            // and no star.
            foreach (var logic in new[] { guessed, uneven, early, restarted })
            {
                logic.SetResult(12);
                Assert.Equal("It's correct, but it looks like you guessed but not solved the puzzle.", logic.GetAnswerDescription());
            }

            var wrong = Weighed(3, heavy: false);
            wrong.SetResult(9);
            Assert.Equal("You are wrong. That is ball number 12 and it is light", wrong.GetAnswerDescription());
            // Three stars from the loop plus one from the solved run before the restart make 4;
            // the guessed and wrong answers add none.
            Assert.Equal(4, (int)Application.Current.Properties["starsCount"]);
        }

        [Fact]
        public void DescriptionStepsOnWithEachWeighingAndEndsWithTheAnswer()
        {
            var logic = Logic(12, true);
            var steps = new List<string> { logic.GetDescription() };
            // A fourth weighing goes past the three allowed and ends in Game Over.
            for (int i = 0; i < 4; i++)
            {
                logic.Scale(L(1), L(2));
                steps.Add(logic.GetDescription());
            }
            Assert.Equal(new[]
            {
                "Drop balls into the scale pans and press Compare.",
                "You have 2 attempts left.",
                "You have 1 attempt left.",
                "Give your answer.",
                "Game Over"
            }, steps);

            var answered = Logic(12, true);
            // Answering before any weighing also ends the game.
            answered.SetResult(4);
            Assert.Equal("Game Over", answered.GetDescription());
        }

        [Fact]
        public void DemoFindsEachOfTheTwentyFourCasesInThreeWeighings()
        {
            // One demo instance serves all 24 cases (12 balls, each heavy or light); Start resets
            // it each time.
            var demo = new DemoGameLogic();
            foreach (var ball in Enumerable.Range(1, 12))
            {
                foreach (var heavy in new[] { true, false })
                {
                    demo.Start();
                    Assert.Equal("Choose one of the balls. Choose is it heavier or lighter than others.", demo.GetDescription());
                    for (int i = 0; i < 3; i++)
                    {
                        var (left, right) = demo.GetBalls();
                        Assert.Equal(left.Count, right.Count);
                        // The truthful answer: the odd ball's pan goes down when heavy and up when
                        // light, and the pans balance if it is absent.
                        var result = left.Contains(ball) ? (heavy ? ScaleResult.LeftIsHeavier : ScaleResult.RightIsHeavier)
                            : right.Contains(ball) ? (heavy ? ScaleResult.RightIsHeavier : ScaleResult.LeftIsHeavier)
                            : ScaleResult.Equal;
                        demo.SetResult(result);
                    }
                    Assert.Equal($"This is ball number {ball} and it is {(heavy ? "heavier" : "lighter")} than others", demo.GetDescription());
                }
            }
        }

        [Fact]
        public void DemoReportsIncompatibleAnswers()
        {
            var demo = new DemoGameLogic();
            // Three balanced results fit no ball that is heavier or lighter, so the demo reports
            // incompatible answers.
            for (int i = 0; i < 3; i++)
            {
                demo.GetBalls();
                demo.SetResult(ScaleResult.Equal);
            }
            Assert.Equal("Be careful, you gave incompatible answers", demo.GetDescription());
        }
    }
}
