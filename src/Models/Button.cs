/*
 * Implements a pill-shaped touch button. ProcessTouchEvent tracks the pressed state, and while
 * pressed the button is filled with its colour. Each state change redraws the shared canvas view,
 * and a release after a press calls the handler registered through OnClick.
 */
using SkiaSharp.Views.Forms;
using SkiaSharp;
using System;

using System.Threading.Tasks;
using TouchTracking;

using Balls.Base;

namespace Balls.Models
{
    public class Button : DrawableBase
    {
        readonly SKCanvasView _canvasView;
        readonly bool _baseline;
        bool _isPressed;
        readonly SKPaint _paint, _fillPaint, _textPaint;
        Func<Task> _clickHandler;

        public string Caption { get; set; }

        public override bool IsStatic => false;

        public Button(SKCanvasView canvasView, SKRect rect, SKColor color, string caption, float labelScale = 1, bool baseline = false)
            : base(rect, color)
        {
            _canvasView = canvasView;
            _baseline = baseline;
            Caption = caption;

            // The outline colour is fixed and does not follow the button's Color; only the pressed
            // fill uses Color.
            _paint = new SKPaint
            {
                Style = SKPaintStyle.StrokeAndFill,
                Color = new SKColor(0x81, 0x22, 0xff),
                IsAntialias = true,
                StrokeWidth = 1,
            };

            _fillPaint = new SKPaint
            {
                Style = SKPaintStyle.Fill,
                Color = Color,
                IsAntialias = true
            };

            // The label height scales with the button; for example, a height of 40 and a
            // labelScale of 0.5 give a text size of 20.
            _textPaint = new SKPaint
            {
                Style = SKPaintStyle.StrokeAndFill,
                Color = SKColors.White,
                IsAntialias = true,
                TextSize = rect.Height * labelScale
            };
        }

        public override void Draw(SKCanvas canvas)
        {
            if (!Visible) return;

            // A corner radius of half the height turns both ends into semicircles.
            var r = Rect.Height / 2f;
            canvas.DrawRoundRect(Rect, r, r, _paint);

            if (_isPressed) {
                canvas.DrawRoundRect(Rect, r, r, _fillPaint);
            }

            DrawTextInCenter(canvas, _textPaint, Caption, _baseline);
            
            base.Draw(canvas);
        }

        public override bool ProcessTouchEvent(long id, TouchActionType type, SKPoint location)
        {
            // A hidden or disabled button ignores every touch and reports none as consumed.
            if (!Visible || Disabled) return false;

            bool consumed = false;
            switch (type) {
                case TouchActionType.Pressed:
                    // A press counts only if it starts inside the button and no press is already
                    // active.
                    if (!_isPressed && ContainsPoint(location)) {
                        _isPressed = true;
                        consumed = true;
                        _canvasView.InvalidateSurface();
                    }
                    break;
                case TouchActionType.Released:
                    // Any release ends an active press and fires the click, even if the touch is
                    // no longer over the button.
                    if (_isPressed) {
                        _isPressed = false;
                        consumed = true;
                        _canvasView.InvalidateSurface();
                        // The handler is called without a null check, so OnClick must be set
                        // before any release. The returned Task is not awaited.
                        _clickHandler();
                    }
                    break;
                case  TouchActionType.Cancelled:
                    // A cancel clears the press without redrawing and without consuming the event.
                    _isPressed = false;
                    break;
            }
            return consumed;
        }

        public override bool ContainsPoint(SKPoint pt) => Rect.Contains(pt);

        internal void OnClick(Func<Task> handler)
        {
            _clickHandler = handler;
        }
    }
}
