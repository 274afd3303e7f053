/*
 * Draws the box that holds the balls not on the scale. It lays them out in one bottom-aligned,
 * centred row sorted by number, and redoes the layout whenever a ball is added or removed.
 */
using Balls.Extensions;
using SkiaSharp;
using System;

namespace Balls.Models
{
	public class Startbox : StaticDrawable
	{
		private readonly SKPaint _paint;

		public Startbox(SKRect rect, SKColor color) : base(rect, color)
		{
			_paint = new SKPaint { Style = SKPaintStyle.Stroke, Color = Color, IsAntialias = true, StrokeWidth = 1 };
		}

		public override void Draw(SKCanvas canvas)
		{
			_paint.StrokeWidth = _highlight ? 4 : 1;

			// The fill is a vertical two-colour gradient running from the bottom edge to the top
			// edge.
			var colors = new SKColor[] { new SKColor(230, 211, 255), new SKColor(144, 60, 255) };
			using (var paint = new SKPaint())
			using (var shader = SKShader.CreateLinearGradient(
						new SKPoint(Rect.Left, Rect.Bottom),
						new SKPoint(Rect.Left, Rect.Top),
						colors,
						null,
						SKShaderTileMode.Clamp))
			{
				paint.Shader = shader;

				canvas.DrawRect(Rect, paint);
			}

			base.Draw(canvas);
		}

		public override bool ContainsPoint(SKPoint pt)
		{
			return Rect.Contains(pt);
		}

		public override void AddChild(IDrawable obj)
		{
			base.AddChild(obj);
			// Added balls take the box's colour.
			obj.SetColor(Color);
			Layout();
		}

		public override bool RemoveChild(IDrawable obj)
		{
			var res = base.RemoveChild(obj);
			Layout();
			return res;
		}

		private void Layout()
		{
			// Every child must be a Ball, because the sort casts each one.
			Children.Sort((x, y) => ((Ball)x).Number - ((Ball)y).Number);

			var index = 0;
			foreach (var child in Children)
			{
				LayoutTheBall(child, index++);
			}
		}

		private void LayoutTheBall(IDrawable ball, int num)
		{
			var ballDiameter = ball.Rect.Width;
			var row = 0;
			var column = num;
			// The row is centred over twelve slots: with ten balls of diameter d, the first ball
			// starts d from the left edge.
			var left = Rect.Left + column * ballDiameter + (12 - Children.Count) * ballDiameter / 2;
			var top = Rect.Bottom - (row + 1) * (ballDiameter);

			ball.Rect = new SKRect(left, top, left + ballDiameter, top + ballDiameter);
		}

		/// <summary>
		/// Returns null when no child ball has that number.
		/// </summary>
		internal IDrawable GetBall(int ballNumber)
		{
			foreach (var child in Children)
			{
				if (child is Ball && ((Ball)child).Number == ballNumber)
				{
					return child;
				}
			}

			return null;
		}
	}
}
