using System.Collections.Generic;
using SkiaSharp;
using TouchTracking;

namespace Balls
{
    /// <summary>
    /// A shape on the field: it draws itself, holds child shapes and takes touches.
    /// </summary>
    public interface IDrawable
    {
        IDrawable Parent { get; set; }
        SKRect Rect { get; set; }
        SKPoint Center { get; }
        List<IDrawable> Children { get; }
        bool IsStatic { get; }

        void Draw(SKCanvas canvas);
        bool ContainsPoint(SKPoint pt);
        bool ProcessTouchEvent(long id, TouchActionType type, SKPoint location);
        void Highlight(bool state);
        void SetColor(SKColor color);
        void AddChild(IDrawable obj);
        bool RemoveChild(IDrawable obj);
        IDrawable OnTouchEffectAction(float scale, TouchActionEventArgs args);
        IDrawable FindDraggedObject();
    }
}
