/*
 * Draws a five-pointed star, gold when IsLighted and light gray otherwise, with a gray
 * round-jointed outline; GameField switches IsLighted on as stars are earned.
 */
using SkiaSharp;
using System;
using TouchTracking;

namespace Balls.Models
{
    public class Star : StaticDrawable
    {
        private readonly float _ballDiameter;
        private readonly SKPaint _strokePaint;
        private readonly SKPaint _fillPaint;
        private readonly SKPaint _lightedFillPaint;

        public bool IsLighted { get; internal set; }

        public Star(SKRect rect, float ballDiameter, bool isLighted, SKColor color) : base(rect, color)
        {
            _ballDiameter = ballDiameter;
            IsLighted = isLighted;

            _strokePaint = new SKPaint
            {
                Style = SKPaintStyle.Stroke,
                Color = SKColors.Gray,
                StrokeWidth = ballDiameter / 15,
                StrokeJoin = SKStrokeJoin.Round
            };
            _fillPaint = new SKPaint
            {
                Style = SKPaintStyle.Fill,
                Color = SKColors.LightGray,
            };
            _lightedFillPaint = new SKPaint
            {
                Style = SKPaintStyle.Fill,
                Color = SKColors.Gold
            };
        }

        public override void Draw(SKCanvas canvas)
        {
            SKPoint center = new SKPoint(Rect.Left + Rect.Width / 2, Rect.Top + Rect.Height / 2);
            // The radius comes from the ball diameter, not from Rect, so the star's size does not
            // follow its rect.
            float radius = _ballDiameter / 2;
            var path = new SKPath { FillType = SKPathFillType.Winding };
            path.MoveTo(Rect.Left + Rect.Width / 2, Rect.Top + Rect.Height / 2 - radius);
            // Each step turns 144 degrees (4π/5) from the top point, joining every second point of
            // a pentagon; the winding fill rule fills the inner pentagon as well as the points.
            for (int i = 1; i < 5; i++)
            {
                double t = i * 4 * Math.PI / 5;
                path.LineTo(center + new SKPoint(radius * (float)Math.Sin(t), -radius * (float)Math.Cos(t)));
            }
            path.Close();
            // The fill is drawn after the stroke and covers its inner half.
            canvas.DrawPath(path, _strokePaint);
            canvas.DrawPath(path, (IsLighted) ? _lightedFillPaint : _fillPaint);
            path.Dispose();

            base.Draw(canvas);
        }
    }
}
