/*
 * Drives a linear tween of Value from a start value to an end value over a duration in
 * milliseconds. It asks the canvas view to redraw about thirty times a second, so drawing code can
 * read the current Value.
 */
using SkiaSharp.Views.Forms;
using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace Balls.Behavior
{
	public class Animation
	{
		public float Value { get; private set; }

		private readonly SKCanvasView _canvasView;
		private double _duration;
		private float _startValue;
		private float _endValue;

		public Animation(SKCanvasView canvasView)
		{
			_canvasView = canvasView;
		}

		internal void Start(double duration, float startValue, float endValue)
		{
			_duration = duration;
			_startValue = startValue;
			_endValue = endValue;

			AnimationLoop();
		}

		internal async Task StartAsync(double duration, float startValue, float endValue)
		{
			_duration = duration;
			_startValue = startValue;
			_endValue = endValue;

			await AnimationLoop();
		}

		private async Task AnimationLoop()
		{
			var stopwatch = new Stopwatch();
			stopwatch.Start();

			// With duration 1000, start 0 and end 20, a tick at 500 ms sets Value to 10. A
			// duration of zero or less skips the loop and leaves Value unchanged.
			while (stopwatch.Elapsed.TotalMilliseconds < _duration)
			{
				var part = (float)(stopwatch.Elapsed.TotalMilliseconds / _duration); // from 0 to 1
				Value = _startValue + (_endValue - _startValue) * part;
				_canvasView.InvalidateSurface();

				await Task.Delay(TimeSpan.FromSeconds(1.0 / 30));
			}

			stopwatch.Stop();
		}
	}
}
