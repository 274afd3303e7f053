using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Balls.Base;
using Balls.Behavior;
using Balls.Models;
using FormsHost;
using SkiaSharp;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Balls.Tests
{
    /// <summary>
    /// The app started on the host, as the program starts it; commands go through the host.
    /// </summary>
    public sealed class Phone : IDisposable
    {
        private readonly StringWriter _output = new StringWriter();

        public Phone()
        {
            Host = Host.Start(_output);
        }

        public Host Host { get; }

        /// <summary>
        /// What the host printed since the last call.
        /// </summary>
        public string TakeOutput() => Read(() =>
        {
            var text = _output.ToString();
            _output.GetStringBuilder().Clear();
            return text;
        });

        public void Do(params string[] commands)
        {
            foreach (var command in commands)
                Host.Execute(command);
        }

        public T Read<T>(Func<T> read) => Host.Invoke(read);

        /// <summary>
        /// Polls, with a generous cap, for what an animation or await brings.
        /// </summary>
        public void WaitFor(Func<bool> done)
        {
            var watch = Stopwatch.StartNew();
            while (!Read(done))
            {
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(60), "timed out waiting for the app");
                Thread.Sleep(50);
            }
        }

        public DrawableBase Field => Read(() => (DrawableBase)Host.ShownPage.BindingContext);

        public string Description => Read(() => (string)Host.ShownPage.BindingContext.GetType().GetProperty("GameDescription").GetValue(Host.ShownPage.BindingContext));

        public GameLogic Logic => (GameLogic)typeof(GameField).GetField("_gameLogic", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Field);

        public T[] All<T>() => Read(() => Field.Children.OfType<T>().ToArray());

        public Ball Ball(int number) => Read(() => All<Ball>().Concat(Field.Children.SelectMany(c => c.Children).OfType<Ball>()).Single(b => b.Number == number));

        /// <summary>
        /// Where the user sees the drawable: its centre moved with its pan.
        /// </summary>
        public SKPoint Seen(IDrawable drawable) => Read(() => drawable.Center + ((drawable as Ball)?.PositionDelegate?.Invoke() ?? SKPoint.Empty));

        public void Drag(IDrawable drawable, SKPoint to)
        {
            var from = Seen(drawable);
            Do($"drag {from.X} {from.Y} {to.X} {to.Y}");
        }

        public void Tap(IDrawable drawable)
        {
            var at = Seen(drawable);
            Do($"tap {at.X} {at.Y}");
        }

        public Models.Button Caption(string caption) => All<Models.Button>().First(b => b.Caption == caption);

        /// <summary>
        /// Puts the balls on the pans, those not wanted there back in the start box, and compares.
        /// </summary>
        public void Weigh(int[] left, int[] right, string description)
        {
            var pans = All<ScalePan>();
            var wanted = new[] { left, right };
            for (int i = 0; i < 2; i++)
                foreach (var ball in Read(() => pans[i].Children.OfType<Ball>().Where(b => !wanted[i].Contains(b.Number)).ToArray()))
                    Drag(ball, All<Startbox>()[0].Center);
            for (int i = 0; i < 2; i++)
                foreach (var number in wanted[i])
                    if (Read(() => Ball(number).Parent != pans[i]))
                        Drag(Ball(number), pans[i].Center);
            Tap(Caption("Compare"));
            WaitFor(() => Description == description);
        }

        public void Dispose() => Host.Dispose();
    }
}
