/*
 * Draws the beam of the scale, tilted by the current Value of the Animation passed to Animate. It
 * also reports how far each beam end moves under that tilt, so the pans can follow it.
 */
using Balls.Behavior;
using Balls.Extensions;
using Balls.Utils;
using SkiaSharp;

namespace Balls.Models
{
	public class Swing : StaticDrawable
	{
		private readonly float _ballDiameter;
		private readonly SKPaint _paint;
		private Animation _animation;

		public Swing(SKRect rect, float ballDiameter, SKColor color) : base(rect, color)
		{
			_ballDiameter = ballDiameter;
			_paint = new SKPaint { Style = SKPaintStyle.Stroke, Color = new SKColor(90, 24, 178), IsAntialias = true, StrokeWidth = 1 };
		}

		public SKPoint LeftPointTranslate()
		{
			// Value is taken as degrees, as in Draw. The result is the end point's offset from its
			// level position, and it is zero when no animation is set.
			if (_animation != null)
			{
				var angle = _animation.Value;
				var point = new SKPoint(Rect.Left, Rect.Top);
				var rotated = point.Rotate(Center.X, Rect.Top, Convert.ToRadians(angle));

				return rotated - point;
			}

			return SKPoint.Empty;
		}

		public SKPoint RightPointTranslate()
		{
			if (_animation != null)
			{
				var angle = _animation.Value;
				var point = new SKPoint(Rect.Right, Rect.Top);
				var rotated = point.Rotate(Center.X, Rect.Top, Convert.ToRadians(angle));

				return rotated - point;
			}

			return SKPoint.Empty;
		}

		public override void Draw(SKCanvas canvas)
		{
			if (_animation != null)
			{
				// Save and Restore confine the rotation to the beam, so the upright post drawn
				// afterwards stays vertical.
				canvas.Save();
				canvas.RotateDegrees(_animation.Value, Center.X, Rect.Top);
			}

			canvas.DrawLine(Rect.Left, Rect.Top, Rect.Right, Rect.Top, _paint);
			canvas.DrawCircle(Rect.Left, Rect.Top, _ballDiameter / 10, _paint);
			canvas.DrawCircle(Rect.Right, Rect.Top, _ballDiameter / 10, _paint);
			canvas.DrawCircle(Center.X, Rect.Top, _ballDiameter / 6, _paint);

			if (_animation != null)
			{
				canvas.Restore();
			}

			// The post starts a tenth of a ball diameter below the hub circle and ends 0.4 ball
			// diameters below the bottom edge.
			canvas.DrawLine(Center.X, Rect.Top + (_ballDiameter / 6) + (_ballDiameter / 10), Center.X, Rect.Bottom + (_ballDiameter / 2) - (_ballDiameter / 10), _paint);

			base.Draw(canvas);
		}

		public void Animate(Animation animation)
		{
			_animation = animation;
		}
	}
}
