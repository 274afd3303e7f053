/*
 * Draws one pan of the scale and holds up to six balls stacked in a triangle. A position delegate,
 * supplied by the swing in both game fields, gives the pan's current offset. The pan applies it
 * when drawing and hit-testing, and passes it to each held ball's PositionDelegate. Every add or
 * remove re-sorts the balls by number and lays them out again.
 */
using System.Collections.Generic;
using SkiaSharp;
using TouchTracking;

namespace Balls.Models
{
    public class ScalePan : StaticDrawable
    {
        private readonly PositionDelegate _positionDelegate;
        private readonly SKPaint _paint;
        private readonly float _strokeWidth;
        private readonly float _highlightedStrokeWidth;

        public ScalePan(SKRect rect, SKColor color, PositionDelegate positionDelegate) : base(rect, color)
        {
            _positionDelegate = positionDelegate;

            _paint = new SKPaint
            {
                Style = SKPaintStyle.StrokeAndFill,
                Color = new SKColor(90, 24, 178),
                IsAntialias = true,
                StrokeWidth = 1
            };
            _strokeWidth = _paint.StrokeWidth;
            _highlightedStrokeWidth = 0.03f * rect.Width;
        }

        public override void Draw(SKCanvas canvas)
        {
            // The canvas is translated only for the pan shape and restored before base.Draw, so
            // children are not shifted by it and rely on their own PositionDelegate.
            var translation = _positionDelegate.Invoke();

            _paint.StrokeWidth = _highlight ? _highlightedStrokeWidth : _strokeWidth;

            canvas.Save();
            canvas.Translate(translation);
            // A bar Rect.Height / 20 thick is drawn at the bottom edge, and two lines run from its
            // ends to the top middle, forming the hanger.
            var lineWidth = Rect.Height / 20;
            canvas.DrawRoundRect(new SKRect(Rect.Left, Rect.Bottom + lineWidth, Rect.Right, Rect.Bottom), lineWidth / 2, lineWidth / 2, _paint);
            canvas.DrawLine(Rect.Left, Rect.Bottom + lineWidth / 2, Rect.Right - Rect.Width / 2, Rect.Top, _paint);
            canvas.DrawLine(Rect.Right, Rect.Bottom + lineWidth / 2, Rect.Right - Rect.Width / 2, Rect.Top, _paint);
            canvas.Restore();
            base.Draw(canvas);
        }

        public override bool ContainsPoint(SKPoint pt)
        {
            // Subtracting the offset tests the point against the untranslated rect, matching where
            // the translated pan is drawn.
            var translation = SKPoint.Empty;
            if (_positionDelegate != null)
            {
                translation = _positionDelegate.Invoke();
                pt -= translation;
            }
            return Rect.Contains(pt);
        }

        public override void AddChild(IDrawable obj)
        {
            // A seventh ball is not added, but Layout still runs.
            if (Children.Count < 6) // We don't need more here
            {
                base.AddChild(obj);
                var ball = obj as Ball;
                if (ball != null)
                    ball.PositionDelegate = _positionDelegate;
            }
            Layout();
        }

        public override bool RemoveChild(IDrawable obj)
        {
            var ret = base.RemoveChild(obj);
            if (ret)
            {
                var ball = obj as Ball;
                if (ball != null)
                    ball.PositionDelegate = null;
            }
            Layout();
            return ret;
        }

        /// <summary>
        /// The sort casts every child to Ball, so the pan must hold only balls.
        /// </summary>
        private void Layout()
        {
            // move all children into the positions
            // sort the balls by number to line up them
            Children.Sort((x, y) => ((Ball)x).Number - ((Ball)y).Number);
            var i = 0;
            foreach (var ball in Children)
                LayoutTheBall(ball, i++);
        }

        private void LayoutTheBall(IDrawable ball, int num)
        {
            // The pan rect contains up to 6 balls inside, with a triangle shape
            var h = (float)System.Math.Sin(System.Math.PI / 3);
            // The last one is higher with this diameter
            var translation = new[] {
                0f,
                1,
                2,
                0.5f,
                1.5f,
                1f
            };
            var yUp = new[] {
                1f,
                1f,
                1f,
                1 + h,
                1 + h,
                1 + 2 * h
            };

            var ballDiameter = ball.Rect.Width;
            var left = Rect.Left + ballDiameter * translation[num];
            var yTop = Rect.Bottom - ballDiameter * yUp[num];
            var newBallRect = new SKRect(left + 0.5f * ballDiameter,
                yTop, left + 1.5f * ballDiameter, yTop + ballDiameter);
            ball.Rect = newBallRect;
        }

        /// <summary>
        /// Returned in child order, which Layout keeps ascending by number.
        /// </summary>
        public List<int> GetBalls()
        {
            List<int> balls = new List<int>();
            foreach (var child in Children)
            {
                var ball = child as Ball;
                if (ball != null)
                    balls.Add(ball.Number);
            }
            return balls;
        }
    }
}
