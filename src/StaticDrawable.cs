/*
 * Base for drawables that never move or take touch input: IsStatic is true, every touch event is
 * reported as unhandled, and no point counts as inside.
 */
using Balls.Base;
using SkiaSharp;

namespace Balls
{
    public abstract class StaticDrawable: DrawableBase
    {
        public override bool IsStatic => true;

        protected StaticDrawable(SKRect rect, SKColor color) : base(rect, color)
        {
        }

        public override bool ProcessTouchEvent(long id, TouchTracking.TouchActionType type, SKPoint location)
        {
            return false;
        }

        public override bool ContainsPoint(SKPoint pt)
        {
            return false;
        }
    }
}
