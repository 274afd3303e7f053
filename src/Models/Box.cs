/*
 * Draws a rounded rectangle that holds Ball children. Every child added takes on the box's colour.
 * After each add or remove, the children are sorted by Number and stacked upward from the
 * bottom-left corner in rows of four.
 */
using SkiaSharp;
using System;

using Balls.Base;

namespace Balls.Models
{
    public class Box : StaticDrawable
    {
        readonly SKPaint _paint;
        readonly float _strokeWidth;
        readonly float _highlightedStrokeWidth;

        public Box(SKRect rect, SKColor color)
            : base(rect, color)
        {
            _paint = new SKPaint
            {
                Style = SKPaintStyle.StrokeAndFill,
                Color = Color,
                IsAntialias = true,
                StrokeWidth = 1,
            };
            _strokeWidth = _paint.StrokeWidth;
            // The highlighted outline is 10% of the box height; for example, a height of 80 gives
            // a stroke of 8.
            _highlightedStrokeWidth = 0.1f * rect.Height;
        }

        public override void Draw(SKCanvas canvas)
        {
            // _highlight comes from the base class and switches between the two stroke widths on
            // each draw.
            _paint.StrokeWidth = _highlight ? _highlightedStrokeWidth : _strokeWidth;
            canvas.DrawRoundRect(Rect, 10, 10, _paint);
            
            base.Draw(canvas);
        }

        public override bool ContainsPoint(SKPoint pt) => Rect.Contains(pt);

        public override void AddChild(IDrawable obj)
        {
            base.AddChild(obj);
            obj.SetColor(Color);
            Layout();
        }

        public override bool RemoveChild(IDrawable obj)
        {
            var result = base.RemoveChild(obj);
            Layout();
            return result;
        }

        void Layout()
        {
            // Each child is cast to Ball, so adding any other drawable makes this sort throw. The
            // order is by ascending Number.
            Children.Sort((x, y) => ((Ball)x).Number - ((Ball)y).Number);
            int counter = 0;
            foreach (var i in Children) {
                LayoutBall(i, counter++);
            }
        }

        void LayoutBall(IDrawable ball, int num)
        {
            // Each ball is spaced by its own width, so the layout assumes all balls are the same
            // size.
            var diameter = ball.Rect.Width;
            // For example, index 5 gives row 1 and column 1; with a diameter of 20, that is x =
            // Left + 20 and y = Bottom − 40.
            var row = num / 4;
            var col = num % 4;
            var x = Rect.Left + col * diameter;
            var y = Rect.Bottom - (row + 1) * diameter;
            ball.Rect = new SKRect(x, y, x + diameter, y + diameter);
        }
    }
}
