/*
 * Draws a numbered ball as a shaded circle with its number centred on it. The whole drawing and
 * the hit test are shifted by an optional offset from PositionDelegate. The base colour and a copy
 * at half its luminosity are kept in step by the constructor and SetColor, and Draw blends between
 * the two.
 */
using Balls.Base;
using SkiaSharp;
using System;

using TouchTracking;

namespace Balls.Models
{
    public class Ball : MoveableDrawable
    {
        readonly SKPaint _fillPaint, _textPaint;
        SKColor _secondColor;
        
        public float Radius { get; set; }
        public int Number { get; }
        public string Caption { get; }
        public PositionDelegate PositionDelegate { get; set; }

        public Ball(int number, SKRect rect, SKColor color, SKRect boundaries)
            : base(rect, color, boundaries)
        {
            Number = number;
            Caption = number.ToString();
            Radius = rect.Height / 2f;
            color.ToHsl(out float hue, out float saturation, out float luminosity);
            // The darker colour is the gradient's outer stop; for example, a luminosity of 60
            // gives 30.
            _secondColor = SKColor.FromHsl(hue, saturation, luminosity * 0.5f);
            
            _fillPaint = new SKPaint
            {
                Style = SKPaintStyle.Fill,
                Color = Color,
                IsAntialias = true,
            };

            _textPaint = new SKPaint
            {
                Style = SKPaintStyle.Fill,
                Typeface = SKTypeface.FromFamilyName("Arial", SKFontStyle.Bold),
                Color = SKColors.White,
                IsAntialias = true,
                TextSize =  rect.Height * 0.65f,
            };
        }

        public override void Draw(SKCanvas canvas)
        {
            // With no delegate, the offset stays zero and the ball draws at Rect.
            var delta = SKPoint.Empty;
            if (PositionDelegate != null) {
                delta = PositionDelegate();
            }
            // Save and Restore keep the translation local, so base.Draw below runs untranslated.
            canvas.Save();
            canvas.Translate(delta);
            
            var r = Radius;
            SKPoint center = new SKPoint(Rect.MidX, Rect.MidY);
            // The highlight sits half a radius up and left of the centre; for example, r = 20 puts
            // it at center minus (10, 10).
            SKPoint lightLocation = center - new SKPoint(r / 2, r / 2);
            
            using (var paint = new SKPaint())
            using (var shader = SKShader.CreateTwoPointConicalGradient(lightLocation, 1f, center, r, new SKColor[] { _fillPaint.Color, _secondColor }, null, SKShaderTileMode.Clamp)) {
                paint.Shader = shader;
                paint.IsAntialias = true;
                canvas.DrawCircle(center, r, paint);
            }

            DrawTextInCenter(canvas, _textPaint, Caption, false);

            canvas.Restore();

            base.Draw(canvas);
        }

        public override bool ContainsPoint(SKPoint pt) 
        {
            var delta = SKPoint.Empty;
            if (PositionDelegate != null) {
                delta = PositionDelegate();
                // Subtracting the same offset that Draw applied lets the point be compared against
                // the untranslated Rect.
                pt -= delta;
            }
            // The strict comparison excludes the edge; for example, with Radius 10, a point offset
            // (6, 8) from the centre gives 100, which is not less than 100.
            return Math.Pow(pt.X - Rect.MidX, 2) + Math.Pow(pt.Y - Rect.MidY, 2) < Radius * Radius;
        }

        public override void SetColor(SKColor color)
        {
            base.SetColor(color);
            // Both the fill paint and the darker colour are updated, so the next Draw uses the new
            // hue.
            _fillPaint.Color = color;
            color.ToHsl(out float hue, out float saturation, out float luminosity);
            _secondColor = SKColor.FromHsl(hue, saturation, luminosity * 0.5f);
        }
    }
}
