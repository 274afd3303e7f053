/*
 * Base for drawables that one touch at a time can drag inside fixed boundaries. Each touch event
 * goes to the children first, and the drawable handles it itself only when no child claimed it and
 * CanMove is true. A press inside starts a drag tied to that touch id, each move shifts Rect by
 * the distance since the previous point, and release or cancel ends the drag. The return value
 * tells the caller whether this drawable or a child handled the event.
 */
using Balls;
using Balls.Base;
using Balls.Extensions;
using SkiaSharp;

namespace TouchTracking
{
    public abstract class MoveableDrawable : DrawableBase
    {
        /// <summary>
        /// Id of the touch that started the current drag, so moves and releases from other touches
        /// are ignored.
        /// </summary>
        private long _touchId = 0;
        private SKPoint _previousPoint;
        private SKRect _boundaries;

        public override bool IsStatic => false;

        public bool CanMove {get;set;} = true;

        protected MoveableDrawable(SKRect rect, SKColor color, SKRect boundaries) : base(rect, color)
        {
            _boundaries = boundaries;
        }

        public override bool ProcessTouchEvent(long id, TouchActionType type, SKPoint location)
        {
            var bChildInside = false;
            // The first child that reports the event as handled stops the loop, so later children
            // never see it.
            foreach (var child in Children)
            {
                var bCurInside = child.ProcessTouchEvent(id, type, location);
                if (bCurInside)
                {
                    bChildInside = true;
                    break;
                }
            }
            // Children still get the event even when this drawable cannot move.
            if (!CanMove)
                return bChildInside;
            if (!bChildInside)
            {
                switch (type)
                {
                    case TouchActionType.Pressed:
                        if (!_isBeingDragged && ContainsPoint(location))
                        {
                            _isBeingDragged = true;
                            _touchId = id;
                            _previousPoint = location;
                            bChildInside = true;
                        }
                        break;
                    case TouchActionType.Moved:
                        if (_isBeingDragged && _touchId == id)
                        {
                            // Example: previous point (10,10) and location (15,8) give a delta of
                            // (5,-2), so a Rect of (0,0,20,20) becomes (5,-2,25,18) before
                            // KeepInside is applied with the boundaries.
                            var loc = location - _previousPoint;
                            Rect = new SKRect(Rect.Left + loc.X, Rect.Top + loc.Y, Rect.Right + loc.X, Rect.Bottom + loc.Y).KeepInside(_boundaries);
                            _previousPoint = location;
                            bChildInside = true;
                        }
                        break;
                    case TouchActionType.Released:
                        if (_isBeingDragged && _touchId == id)
                        {
                            // The last delta is applied, but _previousPoint is not updated because
                            // the drag ends here.
                            var loc = location - _previousPoint;
                            Rect = new SKRect(Rect.Left + loc.X, Rect.Top + loc.Y, Rect.Right + loc.X, Rect.Bottom + loc.Y).KeepInside(_boundaries);
                            _isBeingDragged = false;
                            bChildInside = true;
                        }
                        break;
                    // Cancel ends any drag without checking the touch id and still returns false.
                    case TouchActionType.Cancelled:
                        _isBeingDragged = false;
                        break;
                }

            }
            return bChildInside;
        }

    }
}
