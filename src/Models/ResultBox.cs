/*
 * Draws the answer target as three concentric rings with a RESULT label and accepts a single ball
 * as the player's answer. Placing the ball passes its number to the shared GameLogic and centers
 * the ball in the box. After that the box ignores further balls and refuses to give up the one it
 * holds, so the answer cannot be changed by dragging.
 */
using Balls.Behavior;
using SkiaSharp;
using TouchTracking;

namespace Balls.Models
{
    public class ResultBox : StaticDrawable
    {
        private readonly GameLogic _gameLogic;
        private readonly float _ballDiameter;
        private readonly SKPaint _innerRingPaint;
        private readonly SKPaint _middleRingPaint;
        private readonly SKPaint _outerRingPaint;
        private readonly SKPaint _textOutlinePaint;
        private readonly SKPaint _textFillPaint;
        private readonly float _strokeWidth;
        private readonly float _highlightedStrokeWidth;
        private Ball _ball;

        public ResultBox(SKRect rect, SKColor color, GameLogic gameLogic, float ballDiameter) : base(rect, color)
        {
            _gameLogic = gameLogic;
            _ballDiameter = ballDiameter;

            _innerRingPaint = new SKPaint
            {
                Style = SKPaintStyle.Stroke,
                Color = new SKColor(129, 34, 255),
                IsAntialias = true,
                StrokeWidth = ballDiameter / 5
            };
            _middleRingPaint = new SKPaint
            {
                Style = SKPaintStyle.Stroke,
                Color = new SKColor(157, 84, 255),
                IsAntialias = true,
                StrokeWidth = ballDiameter / 5
            };
            _outerRingPaint = new SKPaint
            {
                Style = SKPaintStyle.Stroke,
                Color = new SKColor(186, 133, 255),
                IsAntialias = true,
                StrokeWidth = ballDiameter / 5
            };
            _textOutlinePaint = new SKPaint
            {
                Style = SKPaintStyle.Stroke,
                Color = SKColors.White,
                IsAntialias = true,
                TextSize = rect.Height * 0.3f,
                StrokeWidth = ballDiameter / 10
            };
            _textFillPaint = new SKPaint
            {
                Style = SKPaintStyle.Fill,
                Color = new SKColor(90, 24, 178),
                IsAntialias = true,
                TextSize = rect.Height * 0.3f
            };

            // Normal width equals the ring stroke, a fifth of the diameter, while the highlighted
            // width is a tenth of the box height: with diameter 90 and a box 270 high, 18 versus
            // 27.
            _strokeWidth = _innerRingPaint.StrokeWidth;
            _highlightedStrokeWidth = 0.1f * rect.Height;
        }

        public override void Draw(SKCanvas canvas)
        {
            _innerRingPaint.StrokeWidth = _highlight ? _highlightedStrokeWidth : _strokeWidth;
            _middleRingPaint.StrokeWidth = _highlight ? _highlightedStrokeWidth : _strokeWidth;
            _outerRingPaint.StrokeWidth = _highlight ? _highlightedStrokeWidth : _strokeWidth;

            // Ring radii are 1.2, 2.2 and 3.2 half-diameters, centered on the box: with diameter
            // 90 they are 54, 99 and 144.
            var radius = _ballDiameter / 2;
            canvas.DrawCircle(Center, radius * 1.2f, _innerRingPaint);
            canvas.DrawCircle(Center, radius * 2.2f, _middleRingPaint);
            canvas.DrawCircle(Center, radius * 3.2f, _outerRingPaint);
            // The label shows only while UserAnswer is 0. The white outline is drawn first and the
            // fill at the same position over it, both centered using the measured text bounds.
            if (_gameLogic.UserAnswer == 0)
            {
                var text = "RESULT";
                SKRect textRect = new SKRect();
                _textOutlinePaint.MeasureText(text, ref textRect);
                canvas.DrawText(text, Rect.MidX - textRect.Width / 2, Rect.MidY + textRect.Height / 2, _textOutlinePaint);
                canvas.DrawText(text, Rect.MidX - textRect.Width / 2, Rect.MidY + textRect.Height / 2, _textFillPaint);
            }

            base.Draw(canvas);
        }

        public override bool ContainsPoint(SKPoint pt)
        {
            return Rect.Contains(pt);
        }

        public override void AddChild(IDrawable obj)
        {
            // Only the first ball is accepted; later calls do nothing, so the number passed to
            // SetResult is never replaced.
            if (Children.Count == 0)
            {
                base.AddChild(obj);
                _ball = obj as Ball;
                _gameLogic.SetResult(_ball.Number);
                Layout();
            }
        }

        public override bool RemoveChild(IDrawable obj)
        {
            // Cannot remove any ball
            return false;
        }

        /// <summary>
        /// Centers the ball in the box, using its width for both offsets and keeping the ball's own
        /// size.
        /// </summary>
        private void Layout()
        {
            // Move the balls to the position
            var ballWidth = _ball.Rect.Width;
            float left = Rect.Left + (Rect.Width / 2 - ballWidth / 2);
            float top = Rect.Top + (Rect.Height / 2 - ballWidth / 2);
            var newBallRect = new SKRect(left, top, left + _ball.Rect.Width, top + _ball.Rect.Height);
            _ball.Rect = newBallRect;
        }
    }
}
