using System;
using System.Threading.Tasks;
using Balls.Behavior;
using Balls.Extensions;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using TouchTracking;

namespace Balls.Models
{
    public class DemoGameField : StaticDrawable
    {
        public string Title { get => title; set => SetProperty(ref title, value); }
        public string GameDescription { get => gameDescription; set => SetProperty(ref gameDescription, value); }
        /// <summary>
        /// True once Init has created the swing; the constructor alone leaves it false.
        /// </summary>
        public bool IsInitialized => _swing != null;

        private readonly DemoGameLogic _gameLogic;
        private readonly SKCanvasView _canvasView;
        private readonly SKBitmap _bitmap = "Balls.Media.Background.png".LoadBitmapResource(typeof(GameField));
        private readonly SKPaint _paint;
        private Swing _swing;
        private ScalePan _leftScalepan;
        private ScalePan _rightScalepan;
        private string title = string.Empty;
        private string gameDescription = string.Empty;
        private int _width;
        private int _height;
        private Button _buttonReady;
        private Startbox _startBox;
        private Button _buttonLessLeft;
        private Button _buttonLessRight;
        private Button _buttonEqual;
        private Button _buttonGreaterLeft;
        private Button _buttonGreaterRight;

        public DemoGameField(SKCanvasView canvasView, SKRect rect, SKColor color) : base(rect, color)
        {
            Title = "12 Balls Puzzle";
            _gameLogic = new DemoGameLogic();
            _canvasView = canvasView;
            GameDescription = _gameLogic.GetDescription();

            _paint = new SKPaint
            {
                Style = SKPaintStyle.Stroke,
                Color = new SKColor(230, 230, 230),
                IsAntialias = true
            };
        }

        public void Init(SKImageInfo info)
        {
            _width = info.Width;
            _height = info.Height;

            // Integer division: _width is an int, so a 1000-pixel canvas gives 83, not 83.33. All
            // sizes below are multiples of this diameter.
            float ballDiameter = _width / 12;

            // Add the scale and the scale pans
            // Swing: center, width 4 balls, distance betrween pans is 1 ball
            // Swing height 4 ball

            float x = 0;
            float y = 0;

            _startBox = new Startbox(new SKRect(x, y, x + _width, y + ballDiameter), new SKColor(228, 228, 228));
            AddChild(_startBox);
            var swingWidth = ballDiameter * 4;
            var betweenPanWidth = ballDiameter * 1;
            var swingLength = swingWidth + betweenPanWidth;
            var swingHeight = ballDiameter * 4;
            var scalepanWidth = ballDiameter * 4;
            var scalepanHeight = ballDiameter * 4;
            // Centers two pans plus the one-ball gap horizontally. For a 1080-wide canvas the
            // diameter is 90, each pan 360 and the gap 90, so left = (1080 - 810) / 2 = 135.
            var left = (_width - (scalepanWidth * 2 + betweenPanWidth)) / 2;
            var top = ballDiameter * 2;

            // The swing starts at the middle of the left pan and is swingLength long, so it ends
            // at the middle of the right pan. With the numbers above it spans 315 to 765, the
            // centers of pans 135..495 and 585..945.
            x = left + scalepanWidth / 2;
            y = top;
            _swing = new Swing(new SKRect(x, y, x + swingLength, y + swingHeight),
                ballDiameter, new SKColor(150, 150, 150));
            x = left;
            y = top;
            // Each pan is drawn and hit-tested offset by the matching swing delegate (see
            // ScalePan), so it moves with that end of the beam.
            _leftScalepan = new ScalePan(new SKRect(x, y, x + scalepanWidth, y + scalepanHeight),
                new SKColor(50, 50, 50), _swing.LeftPointTranslate);
            x = left + swingLength;
            _rightScalepan = new ScalePan(new SKRect(x, y, x + scalepanWidth, y + scalepanHeight),
                new SKColor(50, 50, 50), _swing.RightPointTranslate);
            AddChild(_leftScalepan);
            AddChild(_rightScalepan);
            AddChild(_swing);

            var buttonWidth = ballDiameter * 2;
            var buttonHeight = ballDiameter;

            // Under the left pan the symbols compare the left pan with the right: "<" means left
            // is lighter, so it reports RightIsHeavier, and ">" reports LeftIsHeavier.
            x = _leftScalepan.Center.X - buttonWidth / 2;
            y = _swing.Rect.Bottom + buttonHeight;
            _buttonLessLeft = new Button(_canvasView,
                new SKRect(x, y, x + buttonWidth, y + buttonHeight), new SKColor(228, 0, 0),
                "<");
            _buttonLessLeft.Visible = false;
            _buttonLessLeft.OnClick(() => OnScaleButtonClick(ScaleResult.RightIsHeavier));
            AddChild(_buttonLessLeft);

            y += buttonHeight * 2;
            _buttonGreaterLeft = new Button(_canvasView,
                new SKRect(x, y, x + buttonWidth, y + buttonHeight), new SKColor(228, 0, 0),
                ">");
            _buttonGreaterLeft.Visible = false;
            _buttonGreaterLeft.OnClick(() => OnScaleButtonClick(ScaleResult.LeftIsHeavier));
            AddChild(_buttonGreaterLeft);

            x = _swing.Center.X - buttonWidth / 2;
            y = _swing.Rect.Bottom + buttonHeight * 2;
            _buttonEqual = new Button(_canvasView,
                new SKRect(x, y, x + buttonWidth, y + buttonHeight), new SKColor(228, 0, 0),
                "=");
            _buttonEqual.Visible = false;
            _buttonEqual.OnClick(() => OnScaleButtonClick(ScaleResult.Equal));
            AddChild(_buttonEqual);

            // Under the right pan the symbols compare the right pan with the left, so the mapping
            // is mirrored: "<" reports LeftIsHeavier and ">" reports RightIsHeavier.
            x = _rightScalepan.Center.X - buttonWidth / 2;
            y = _swing.Rect.Bottom + buttonHeight;
            _buttonLessRight = new Button(_canvasView,
                new SKRect(x, y, x + buttonWidth, y + buttonHeight), new SKColor(228, 0, 0),
                "<");
            _buttonLessRight.Visible = false;
            _buttonLessRight.OnClick(() => OnScaleButtonClick(ScaleResult.LeftIsHeavier));
            AddChild(_buttonLessRight);

            y += buttonHeight * 2;
            _buttonGreaterRight = new Button(_canvasView,
                new SKRect(x, y, x + buttonWidth, y + buttonHeight), new SKColor(228, 0, 0),
                ">");
            _buttonGreaterRight.Visible = false;
            _buttonGreaterRight.OnClick(() => OnScaleButtonClick(ScaleResult.RightIsHeavier));
            AddChild(_buttonGreaterRight);

            y = _swing.Rect.Bottom + buttonHeight;
            // Four button widths wide and centered by x = _width / 2 - 2 * buttonWidth, in the
            // same row the two "<" buttons use.
            x = _width / 2 - buttonWidth * 2;
            _buttonReady = new Button(_canvasView,
                new SKRect(x, y, x + buttonWidth * 4, y + buttonHeight), new SKColor(228, 0, 0),
                "I'm ready",
                labelScale: 0.75f,
                baseline: true);
            _buttonReady.OnClick(OnReadyClick);
            AddChild(_buttonReady);

            // Add balls
            for (int i = 1; i <= 12; i++)
            {
                x = 0;
                // Every ball is created at the same rect with CanMove false; in this class balls
                // change place only through FillScale and ReturnToStartPosition.
                y = 50;

                var ball = new Ball(i, new SKRect(x, y, x + ballDiameter, y + ballDiameter),
                    new SKColor(222, 222, 222),
                    new SKRect(0, 0, _width, _height));
                ball.CanMove = false;
                _startBox.AddChild(ball);
            }
        }

        /// <summary>
        /// Runs from the ready button: places the first selection, then shows the five result
        /// buttons and refreshes the description.
        /// </summary>
        private async Task OnReadyClick()
        {
            _buttonReady.Visible = false;
            await FillScale();
            _canvasView.InvalidateSurface();

            _buttonLessLeft.Visible = true;
            _buttonGreaterLeft.Visible = true;
            _buttonEqual.Visible = true;
            _buttonLessRight.Visible = true;
            _buttonGreaterRight.Visible = true;
            _canvasView.InvalidateSurface();

            GameDescription = _gameLogic.GetDescription();
        }

        /// <summary>
        /// Asks the logic for the next pair of ball-number lists and moves each ball from the start
        /// box to its pan, awaiting each animation so balls arrive one at a time, left pan first.
        /// </summary>
        private async Task FillScale()
        {
            var (ballsLeft, ballsRight) = _gameLogic.GetBalls();
            foreach (int num in ballsLeft)
                await _leftScalepan.AddChildAnimated(_startBox.GetBall(num), _canvasView);
            foreach (int num in ballsRight)
                await _rightScalepan.AddChildAnimated(_startBox.GetBall(num), _canvasView);
        }

        /// <summary>
        /// Buttons stay disabled for the whole round and are re-enabled in finally, even if an
        /// animation or the logic throws. The logic gets the result only after the swing animation,
        /// and the pans are emptied before FillScale asks for the next selection.
        /// </summary>
        private async Task OnScaleButtonClick(ScaleResult scaleResult)
        {
            try
            {
                DisableButtons();
                await AnimateScale(scaleResult);
                _gameLogic.SetResult(scaleResult);
                ReturnToStartPosition();
                await FillScale();
                _canvasView.InvalidateSurface();
                GameDescription = _gameLogic.GetDescription();
            }
            finally
            {
                EnableButtons();
            }
        }

        private void EnableButtons()
        {
            _buttonLessLeft.Disabled = false;
            _buttonLessRight.Disabled = false;
            _buttonEqual.Disabled = false;
            _buttonGreaterLeft.Disabled = false;
            _buttonGreaterRight.Disabled = false;
        }

        private void DisableButtons()
        {
            _buttonLessLeft.Disabled = true;
            _buttonLessRight.Disabled = true;
            _buttonEqual.Disabled = true;
            _buttonGreaterLeft.Disabled = true;
            _buttonGreaterRight.Disabled = true;
        }

        /// <summary>
        /// Tilts the swing by the sign of the target value: -10 for a heavier left pan, 10 for a
        /// heavier right one, both over 600. An equal result goes to -2 and back to 0 in two 300
        /// steps, a short wobble that ends level.
        /// </summary>
        private async Task AnimateScale(ScaleResult res)
        {
            Animation animation = new Animation(_canvasView);
            _swing.Animate(animation);
            if (res == ScaleResult.LeftIsHeavier)
            {
                await animation.StartAsync(600, 0, -10);
            }
            else if (res == ScaleResult.RightIsHeavier)
            {
                await animation.StartAsync(600, 0, 10);
            }
            else
            {
                await animation.StartAsync(300, 0, -2);
                await animation.StartAsync(300, -2, 0);
            }
        }

        /// <summary>
        /// Each loop keeps moving the pan's first child into the start box until the pan reports no
        /// children.
        /// </summary>
        private void ReturnToStartPosition()
        {
            while (_leftScalepan.Children.Count > 0)
                _startBox.AddChild(_leftScalepan.Children[0]);
            while (_rightScalepan.Children.Count > 0)
                _startBox.AddChild(_rightScalepan.Children[0]);
            _swing.Animate(null);
            _canvasView.InvalidateSurface();
        }

        public override bool ContainsPoint(SKPoint pt)
        {
            return true;
        }

        /// <summary>
        /// Draws the background bitmap stretched to the size from Init, then each child in list
        /// order, so later children paint over earlier ones.
        /// </summary>
        public override void Draw(SKCanvas canvas)
        {
            DrawBackground(canvas);

            foreach (IDrawable child in Children)
                child.Draw(canvas);
        }

        void DrawBackground(SKCanvas canvas)
        {
            canvas.DrawBitmap(_bitmap, new SKRect(0, 0, _width, _height));
        }
    }
}
