/*
 * Point rotation and rectangle clamping helpers for SkiaSharp.
 */
using SkiaSharp;
using System;

namespace Balls.Extensions
{
	public static class SKExtentions
	{
		/// <summary>
		/// Rotates the point about (cx, cy) by rad radians. With Skia's downward y axis, (1, 0)
		/// rotated about the origin by pi/2 gives about (0, 1).
		/// </summary>
		public static SKPoint Rotate(this SKPoint point, float cx, float cy, float rad)
		{
			var sin = (float)Math.Sin(rad);
			var cos = (float)Math.Cos(rad);
			var tx = point.X - cx;
			var ty = point.Y - cy;
			var dx = tx * cos - ty * sin;
			var dy = tx * sin + ty * cos;

			return new SKPoint(dx + cx, dy + cy);
		}

		public static SKRect KeepInside(this SKRect rect, SKRect boundaries)
		{
			// Shifts the rect back by its overshoot on one side per axis, with left and top taking
			// priority, and keeps its size. For example, a rect at left -5 inside bounds starting
			// at 0 moves right by 5.
			var dx = 0f;
			if (rect.Left < boundaries.Left)
			{
				dx = rect.Left - boundaries.Left;
			}
			else if (rect.Right > boundaries.Right)
			{
				dx = rect.Right - boundaries.Right;
			}

			var dy = 0f;
			if (rect.Top < boundaries.Top)
			{
				dy = rect.Top - boundaries.Top;
			}
			else if (rect.Bottom > boundaries.Bottom)
			{
				dy = rect.Bottom - boundaries.Bottom;
			}

			if (dx == 0f && dy == 0f)
			{
				return rect;
			}
			else
			{
				return new SKRect(rect.Left - dx, rect.Top - dy, rect.Right - dx, rect.Bottom - dy);
			}
		}
	}
}
