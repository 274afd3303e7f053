/*
 * Hosts the playable 12-ball puzzle. The player drags numbered balls onto two pans, presses
 * Compare to weigh them, and drops one ball on the result box as the answer. Init builds every
 * child from the canvas size and creates the stars that the AnswerGiven handler updates, so it
 * must run before GameLogic raises that event. Touch moves arrive through OnObjectMoved, which
 * moves balls between the field and its static children, and Help raises HelpAsked.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Balls.Behavior;
using Balls.Extensions;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using TouchTracking;

namespace Balls.Models
{
    public class GameField : StaticDrawable
    {
        public event EventHandler<int> AnswerGiven;
        public event EventHandler HelpAsked;
        public string Title { get => title; set => SetProperty(ref title, value); }
        public string GameDescription { get => gameDescription; set => SetProperty(ref gameDescription, value); }
        public bool IsInitialized => _swing != null;

        private readonly GameLogic _gameLogic;
        private readonly SKCanvasView _canvasView;
        private readonly SKBitmap _bitmap = "Balls.Media.Background.png".LoadBitmapResource(typeof(GameField));
        private Swing _swing;
        private ScalePan _leftScalepan;
        private ScalePan _rightScalepan;
        private string title = string.Empty;
        private string gameDescription = string.Empty;
        private int _width;
        private int _height;
        // This objects keep the values of the stars on the info sing and update their state after an answer is given
        private Star _star1;
        private Star _star2;
        private Star _star3;

        public GameField(SKCanvasView canvasView, SKRect rect, SKColor color) : base(rect, color)
        {
            Title = "12 Balls Puzzle";
            _gameLogic = new GameLogic();
            _canvasView = canvasView;
            GameDescription = _gameLogic.GetDescription();
            _gameLogic.AnswerGiven += GameLogic_AnswerGiven;
        }

        internal string GetAnswerDescription() => _gameLogic.GetAnswerDescription();

        /// <summary>
        /// Lights one star per earned star: with Stars at 2, star1 and star2 light and star3 keeps
        /// its state. Stars are only switched on here, never off, before the answer is forwarded
        /// with the same integer.
        /// </summary>
        private void GameLogic_AnswerGiven(object sender, int e)
        {
            if (_gameLogic.Stars > 0)
                _star1.IsLighted = true;
            if (_gameLogic.Stars > 1)
                _star2.IsLighted = true;
            if (_gameLogic.Stars > 2)
                _star3.IsLighted = true;

            AnswerGiven?.Invoke(this, e);
        }

        public void Init(SKImageInfo info)
        {
            _width = info.Width;
            _height = info.Height;
            // Integer divisions; the smaller result becomes the ball diameter so the layout fits
            // both dimensions. A 1080x1920 canvas gives 90 and 120, so the diameter is 90.
            var swingWidth = _width / 12;
            var swingHeight = _height / 16;

            float ballDiameter = Math.Min(swingWidth, swingHeight);

            var ballBoxSpace = 10;

            // Add the scale and the scale pans
            // Swing: center, width 4 balls, distance betrween pans is 1 ball

            float x = 0;
            float y = 0;

            var startBox = new Startbox(new SKRect(x, y, x + _width, y + ballDiameter), new SKColor(228, 228, 228));
            AddChild(startBox);
            var w = ballDiameter * 4;
            var h = ballDiameter;
            // Here w is four diameters and h one, the gap between pans, so the swing runs from the
            // middle of the left pan to the middle of the right one. With diameter 90 and width
            // 1080, left is 135 and the swing spans 315 to 765.
            var swingLength = w + h;
            var swingScalepanHeight = ballDiameter * 3.4f;
            var scalepanWidth = ballDiameter * 4;
            var left = (_width - (scalepanWidth * 2 + h)) / 2;
            var top = ballDiameter * 2;

            x = left + scalepanWidth / 2;
            y = top;
            _swing = new Swing(new SKRect(x, y, x + swingLength, y + swingScalepanHeight),
                ballDiameter, new SKColor(150, 150, 150));
            x = left;
            y = top;
            _leftScalepan = new ScalePan(new SKRect(x, y, x + scalepanWidth, y + swingScalepanHeight),
                new SKColor(50, 50, 50), _swing.LeftPointTranslate);
            x = left + swingLength;
            _rightScalepan = new ScalePan(new SKRect(x, y, x + scalepanWidth, y + swingScalepanHeight),
                new SKColor(50, 50, 50), _swing.RightPointTranslate);
            AddChild(_leftScalepan);
            AddChild(_rightScalepan);
            AddChild(_swing);

            // Info boxes form a two-by-two grid below the scale, each four diameters wide and
            // three high, with one-diameter gaps. With diameter 90 the rows start at y = 675 and
            // 1035, and the columns at x = 135 and 585.
            var infoBoxHeight = ballDiameter * 3;
            var infoBoxSpace = ballDiameter;

            x = left;
            y = ballDiameter * 7.5f;
            Box box = new Box(
                new SKRect(x, y, x + w, y + infoBoxHeight), new SKColor(0, 255, 255, 125));
            x += w + h;
            Box box2 = new Box(
                new SKRect(x, y, x + w, y + infoBoxHeight), new SKColor(0, 128, 255, 125));
            x = left;
            y += infoBoxHeight + infoBoxSpace;
            Box box3 = new Box(
                new SKRect(x, y, x + w, y + infoBoxHeight), new SKColor(0, 255, 128, 125));
            x += w + h;
            ResultBox resultBox = new ResultBox(
                new SKRect(x, y, x + w, y + infoBoxHeight), new SKColor(255, 128, 255), _gameLogic, ballDiameter);

            AddChild(box);
            AddChild(box2);
            AddChild(box3);
            AddChild(resultBox);

            var buttonWidth = ballDiameter * 4;
            var buttonHeight = ballDiameter;

            x = _swing.Center.X - buttonWidth / 2;
            y = _swing.Rect.Bottom + buttonHeight / 2;
            Button compareButton = new Button(_canvasView,
                new SKRect(x, y, x + buttonWidth, y + buttonHeight), new SKColor(228, 0, 0),
                "Compare",
                labelScale: 0.75f,
                baseline: true);
            compareButton.OnClick(OnCompareClick);
            AddChild(compareButton);

            // Add balls
            for (int i = 1; i <= 12; i++)
            {
                // Balls are spaced one diameter plus 10 pixels apart, starting one diameter in:
                // with diameter 90, ball 1 is at x = 90 and ball 2 at 190.
                x = i * ballDiameter + (i - 1) * ballBoxSpace;
                y = 50;

                Ball ball = new Ball(i, new SKRect(x, y, x + ballDiameter, y + ballDiameter),
                    new SKColor(255, 255, 255),
                    new SKRect(0, 0, _width, _height));
                startBox.AddChild(ball);
            }

            // Infos
            // Stars
            x = ballBoxSpace;
            y = _height - ballDiameter - ballBoxSpace;
            // Stars sit in the bottom left corner, each a diameter plus 10 pixels right of the
            // last, and start lit according to the current Stars count.
            _star1 = new Star(new SKRect(x, y, x + ballDiameter, y + ballDiameter), ballDiameter, _gameLogic.Stars > 0, new SKColor(228, 0, 0));
            x += ballBoxSpace + ballDiameter;
            _star2 = new Star(new SKRect(x, y, x + ballDiameter, y + ballDiameter), ballDiameter, _gameLogic.Stars > 1, new SKColor(228, 0, 0));
            x += ballBoxSpace + ballDiameter;
            _star3 = new Star(new SKRect(x, y, x + ballDiameter, y + ballDiameter), ballDiameter, _gameLogic.Stars > 2, new SKColor(228, 0, 0));
            AddChild(_star1);
            AddChild(_star2);
            AddChild(_star3);

            // Button
            x = _width - buttonWidth - ballBoxSpace;
            y = _height - ballDiameter - ballBoxSpace;
            var helpButton = new Button(_canvasView,
                new SKRect(x, y, x + buttonWidth, y + buttonHeight), new SKColor(228, 0, 0),
                "Help",
                labelScale: 0.75f,
                baseline: true);
            helpButton.OnClick(() => OnHelpClick());
            AddChild(helpButton);
        }

        /// <summary>
        /// Synchronous; it returns a completed task to fit the Task-returning click handlers used
        /// by the other buttons.
        /// </summary>
        private Task OnHelpClick()
        {
            HelpAsked?.Invoke(this, EventArgs.Empty);

            return Task.CompletedTask;
        }

        /// <summary>
        /// Weighs the balls now on each pan by number, then tilts the swing: -5 for a heavier left
        /// pan, 5 for a heavier right one, both over 1000. An equal result goes to -2 and back to
        /// 0, and the description refreshes only after the animation.
        /// </summary>
        private async Task OnCompareClick()
        {
            var ballsLeft = _leftScalepan.GetBalls();
            var ballsRight = _rightScalepan.GetBalls();
            var scaleResult = _gameLogic.Scale(ballsLeft, ballsRight);
            Animation animation = new Animation(_canvasView);
            _swing.Animate(animation);
            if (scaleResult == ScaleResult.LeftIsHeavier)
            {
                await animation.StartAsync(1000, 0, -5);
            }
            else if (scaleResult == ScaleResult.RightIsHeavier)
            {
                await animation.StartAsync(1000, 0, 5);
            }
            else
            {
                await animation.StartAsync(300, 0, -2);
                await animation.StartAsync(300, -2, 0);
            }
            GameDescription = _gameLogic.GetDescription();
        }

        public override bool ContainsPoint(SKPoint pt)
        {
            return true;
        }

        public override void Draw(SKCanvas canvas)
        {
            DrawBackground(canvas);

            // Draw all statics first
            foreach (IDrawable child in Children)
                child.Draw(canvas);

            // and the dynamic object if any
            var active = FindDraggedObject();
            active?.Draw(canvas);
        }

        /// <summary>
        /// Called for each move or release of a dragged object. Highlights are cleared first, so at
        /// most one static child stays highlighted after the call.
        /// </summary>
        internal void OnObjectMoved(IDrawable movedObj, TouchActionEventArgs args)
        {
            // A ToList snapshot, because the loops below can add the moved object to Children
            // while iterating.
            var statics = Children.Where(t => t.IsStatic).ToList();
            foreach (var st in statics)
                st.Highlight(false);

            // Remove the ball from its parent
            if (movedObj.Parent != null && !movedObj.Parent.ContainsPoint(movedObj.Center))
            {
                movedObj.Parent.RemoveChild(movedObj);
                AddChild(movedObj);
            }

            // While moving, only the first static whose rect contains the object's center is
            // highlighted.
            if (args.Type == TouchActionType.Moved)
            {
                // Highlight 
                foreach (var st in statics)
                    if (st.ContainsPoint(movedObj.Center))
                    {
                        st.Highlight(true);
                        break;
                    }
            }
            else if (args.Type == TouchActionType.Released)
                // Just looking for the first object and put to it.
                // Possible to find biggest one or the one closest to the center. Not necessary for now.
                foreach (var st in statics)
                    if (st.ContainsPoint(movedObj.Center))
                    {
                        // The first static in child order that contains the center receives the
                        // object.
                        st.AddChild(movedObj);
                        break;
                    }
                    else if (st.RemoveChild(movedObj))
                    {
                        // Reached for a static that does not contain the center but did hold the
                        // object: it returns to the field and the search stops, even if a later
                        // static contains the center.
                        AddChild(movedObj);
                        break;
                    }
        }

        void DrawBackground(SKCanvas canvas)
        {
            canvas.DrawBitmap(_bitmap, new SKRect(0, 0, _width, _height));
        }
    }
}
