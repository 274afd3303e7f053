/*
 * Unit tests for the field's shapes and the ball list. They cover a scale pan, the result box, a
 * button, a draggable ball and BallList. Each test builds its shapes directly with fixed
 * rectangles, drives them through AddChild, RemoveChild and ProcessTouchEvent with chosen touch
 * ids, then checks positions, ownership and click counts. A Phone object is held per test instance
 * and disposed through IDisposable when the test ends.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Balls.Behavior;
using Balls.Models;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using TouchTracking;
using Xunit;

namespace Balls.Tests
{
    /// <summary>
    /// The shapes of the field and the ball list they rest on.
    /// </summary>
    public class DrawableTests : IDisposable
    {
        private readonly Phone _phone = new Phone();

        public void Dispose() => _phone.Dispose();

        /// <summary>
        /// Each helper ball is a 20 by 20 square at the given corner; the drag test shows the 200
        /// by 200 rectangle acting as the area the ball is kept inside.
        /// </summary>
        private static Ball Ball(int number, float left = 0, float top = 0) =>
            new Ball(number, new SKRect(left, top, left + 20, top + 20), SKColors.White, new SKRect(0, 0, 200, 200));

        [Fact]
        public void ScalePanHoldsSixBallsAtMostAndMovesThemWithItsEnd()
        {
            var pan = new ScalePan(new SKRect(0, 0, 80, 80), SKColors.Black, () => new SKPoint(0, 7));
            var balls = Enumerable.Range(1, 7).Select(n => Ball(n)).ToArray();
            // Balls are added from 7 down to 1, so ball 1 arrives seventh and is refused; the six
            // kept are still reported in ascending order.
            foreach (var ball in balls.Reverse())
                pan.AddChild(ball);

            Assert.Equal(new[] { 2, 3, 4, 5, 6, 7 }, pan.GetBalls());
            // The refused ball gets no position delegate, while an accepted one follows the pan's
            // offset of (0, 7); removing a ball clears its delegate again.
            Assert.Null(balls[0].PositionDelegate);
            Assert.Equal(new SKPoint(0, 7), balls[1].PositionDelegate());

            Assert.True(pan.RemoveChild(balls[1]));
            Assert.Null(balls[1].PositionDelegate);
        }

        [Fact]
        public void ResultBoxTakesTheFirstBallOnlyAndNeverGivesItBack()
        {
            var logic = new GameLogic();
            var box = new ResultBox(new SKRect(0, 0, 100, 100), SKColors.Pink, logic, 20);
            var first = Ball(3);

            // Only the first ball, number 3, becomes the user's answer; the second is ignored, the
            // first can't be taken back, and it is centred in the 100 square at (50, 50).
            box.AddChild(first);
            box.AddChild(Ball(4));

            Assert.Equal(3, logic.UserAnswer);
            Assert.False(box.RemoveChild(first));
            Assert.Equal(new IDrawable[] { first }, box.Children);
            Assert.Equal(new SKPoint(50, 50), first.Center);
        }

        [Fact]
        public void ButtonClicksOnReleaseAfterAPressInsideOnly()
        {
            var clicks = 0;
            var button = new Models.Button(new SKCanvasView(), new SKRect(0, 0, 100, 50), SKColors.Red, "OK");
            button.OnClick(() => { clicks++; return Task.CompletedTask; });
            var inside = new SKPoint(50, 25);
            var outside = new SKPoint(300, 300);

            // A press outside is refused, and so is a release with no press before it.
            Assert.False(button.ProcessTouchEvent(1, TouchActionType.Pressed, outside));
            Assert.False(button.ProcessTouchEvent(1, TouchActionType.Released, inside));
            Assert.True(button.ProcessTouchEvent(1, TouchActionType.Pressed, inside));
            // After a press inside, the release counts as a click even when it lands outside the
            // rectangle.
            Assert.True(button.ProcessTouchEvent(1, TouchActionType.Released, outside));
            Assert.Equal(1, clicks);

            button.ProcessTouchEvent(2, TouchActionType.Pressed, inside);
            // A cancel ends the press, so the release that follows clicks nothing.
            Assert.False(button.ProcessTouchEvent(2, TouchActionType.Cancelled, inside));
            Assert.False(button.ProcessTouchEvent(2, TouchActionType.Released, inside));

            // Disabled or invisible buttons refuse presses, so the click count stays at one.
            button.Disabled = true;
            Assert.False(button.ProcessTouchEvent(3, TouchActionType.Pressed, inside));
            button.Disabled = false;
            button.Visible = false;
            Assert.False(button.ProcessTouchEvent(4, TouchActionType.Pressed, inside));
            Assert.Equal(1, clicks);
        }

        [Fact]
        public void OnlyTheTouchThatStartedTheDragMovesTheBallInsideItsBoundaries()
        {
            var ball = Ball(1, 10, 10);

            // The ball spans (10,10) to (30,30), so a press at (100,100) misses. Touch 1 grabs it
            // at (20,20), and touch 2 can then neither grab nor move it.
            Assert.False(ball.ProcessTouchEvent(1, TouchActionType.Pressed, new SKPoint(100, 100)));
            Assert.True(ball.ProcessTouchEvent(1, TouchActionType.Pressed, new SKPoint(20, 20)));
            Assert.False(ball.ProcessTouchEvent(2, TouchActionType.Pressed, new SKPoint(20, 20)));
            Assert.False(ball.ProcessTouchEvent(2, TouchActionType.Moved, new SKPoint(60, 60)));
            Assert.Equal(new SKRect(10, 10, 30, 30), ball.Rect);

            // Moving touch 1 from (20,20) to (25,30) shifts the ball by (5,10).
            Assert.True(ball.ProcessTouchEvent(1, TouchActionType.Moved, new SKPoint(25, 30)));
            Assert.Equal(new SKRect(15, 20, 35, 40), ball.Rect);
            // The x step of -125 would put the left edge at -110, so it is clamped to 0, the
            // boundary's left side.
            Assert.True(ball.ProcessTouchEvent(1, TouchActionType.Moved, new SKPoint(-100, 30)));
            Assert.Equal(new SKRect(0, 20, 20, 40), ball.Rect);

            Assert.True(ball.ProcessTouchEvent(1, TouchActionType.Released, new SKPoint(-100, 30)));
            // Once touch 1 is released, its later moves are not taken.
            Assert.False(ball.ProcessTouchEvent(1, TouchActionType.Moved, new SKPoint(0, 0)));

            // With CanMove false a plain press is refused, but a child button covering the ball's
            // rect takes the press at (10,30), so the ball reports it handled.
            ball.CanMove = false;
            Assert.False(ball.ProcessTouchEvent(3, TouchActionType.Pressed, new SKPoint(10, 30)));
            ball.AddChild(new Models.Button(new SKCanvasView(), ball.Rect, SKColors.Red, "1"));
            Assert.True(ball.ProcessTouchEvent(4, TouchActionType.Pressed, new SKPoint(10, 30)));
        }

        [Fact]
        public void BallListKeepsOneOfEachInOrder()
        {
            var list = new BallList();
            // AddRange(3, 6) includes both ends; adding 4 again stores no duplicate, and removing
            // 5 leaves 3, 4, 6.
            list.AddRange(3, 6);
            list.Add(4);
            list.Remove(5);

            Assert.Equal(new[] { 3, 4, 6 }, list);
            // Pop takes the first element.
            Assert.Equal(3, list.Pop());
            Assert.Equal(new[] { 4, 6 }, list);

            list.AddRange(1, 12);
            // Randomize only reorders: sorted back it is exactly 1 to 12, with the earlier 4 and 6
            // not doubled.
            list.Randomize();
            Assert.Equal(Enumerable.Range(1, 12), list.OrderBy(n => n));
            list.Clear();
            // Pop on an empty list throws ArgumentOutOfRangeException.
            Assert.Throws<ArgumentOutOfRangeException>(() => list.Pop());
        }
    }
}
