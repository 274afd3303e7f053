/*
 * Base for the tree of objects painted on a SkiaSharp canvas: each node holds its rectangle,
 * color, visibility and parent/child links, and drawing, touch routing and drag lookup recurse
 * through its children in list order. Subclasses supply IsStatic, ContainsPoint and
 * ProcessTouchEvent, which the touch routing below calls. An invisible node cuts off its whole
 * subtree from drawing, touch handling and the drag search. Property changes can be announced
 * through SetProperty and PropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.ComponentModel;
using SkiaSharp;
using TouchTracking;
using SkiaSharp.Views.Forms;

namespace Balls.Base
{
    public abstract class DrawableBase : IDrawable, INotifyPropertyChanged
    {
        protected bool _highlight;
        protected bool _isBeingDragged;

        public abstract bool IsStatic { get; }
        public abstract bool ContainsPoint(SKPoint pt);
        public abstract bool ProcessTouchEvent(long id, TouchActionType type, SKPoint location);

        public bool Disabled { get; set; }
        public bool Visible { get; set; } = true;

        public IDrawable Parent { get; set; }
        public SKRect Rect { get; set; }
        public SKPoint Center => new SKPoint(Rect.MidX, Rect.MidY);
        public SKColor Color { get; set; }

        public List<IDrawable> Children { get; set; } = new List<IDrawable>();

        protected DrawableBase(SKRect rect, SKColor color)
        {
            Rect = rect;
            Color = color;
        }

        /// <summary>
        /// Returns false and raises nothing when the value is equal by the default comparer;
        /// otherwise it stores the value, runs onChanged first and only then notifies listeners, so
        /// handlers see the callback's effects.
        /// </summary>
        protected bool SetProperty<T>(ref T backingStore, T value,
            [CallerMemberName]string propertyName = "",
            Action onChanged = null)
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // Copying the delegate to a local keeps a handler removed after the null check from
            // causing a null invocation.
            var changed = PropertyChanged;
            if (changed == null)
                return;

            changed.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// The base version paints only the children, in list order, so later children appear above
        /// earlier ones.
        /// </summary>
        public virtual void Draw(SKCanvas canvas)
        {
            if (!Visible)
                return;

            foreach (var child in Children)
                child.Draw(canvas);
        }

        public virtual void Highlight(bool state)
        {
            _highlight = state;
        }

        public virtual void SetColor(SKColor color)
        {
            Color = color;
        }

        public virtual void AddChild(IDrawable obj)
        {
            // Detaching from the old parent first keeps an object in one Children list at a time;
            // Parent is then pointed at this node.
            if (obj.Parent != null)
                obj.Parent.RemoveChild(obj);

            Children.Add(obj);
            obj.Parent = this;
        }

        public virtual bool RemoveChild(IDrawable obj)
        {
            if (Children.Remove(obj))
            {
                obj.Parent = null;
                return true;
            }
            return false;
        }

        internal void DrawTextInCenter(SKCanvas canvas, SKPaint paint, string text, bool baseline)
        {
            var bounds = new SKRect();
            paint.MeasureText(text, ref bounds);
            var x0 = bounds.Left;
            var y0 = bounds.Top;
            bounds.Location = new SKPoint();
            // MeasureText reports bounds relative to the text origin, so x0 and y0 are subtracted
            // to place the glyph box itself in the middle. For example, a 100-wide Rect and
            // 40-wide text with Left 2 gives x = 30 and a draw position of Rect.Left + 28;
            // baseline adds an eighth of the text height downward.
            float x = (Rect.Width - bounds.Width) / 2;
            float y = (Rect.Height - bounds.Height) / 2;
            float delta = baseline ? bounds.Height / 8 : 0;
            canvas.DrawText(text, Rect.Left + x - x0, Rect.Top + y - y0 + delta, paint);
        }

        internal async Task AddChildAnimated(IDrawable drawable, SKCanvasView canvasView)
        {
            int steps = 20;
            // Integer division gives 2 ms per step. The drawable's top-left corner, not its
            // center, is moved in 20 equal steps onto this node's Center: from Left 60 to Center.X
            // 100, dx is 2. It is attached as a child only after the last step.
            int delay = 50 / steps;
            float dx = (Center.X - drawable.Rect.Left) / steps;
            float dy = (Center.Y - drawable.Rect.Top) / steps;
            for (int i = 0; i < steps; i++)
            {
                drawable.Rect = new SKRect(
                    drawable.Rect.Left + dx,
                    drawable.Rect.Top + dy,
                    drawable.Rect.Right + dx,
                    drawable.Rect.Bottom + dy);
                canvasView.InvalidateSurface();
                await Task.Delay(delay);
            }
            AddChild(drawable);
        }

        public IDrawable OnTouchEffectAction(float scale, TouchActionEventArgs args)
        {
            if (!Visible)
                return null;

            // first pass - non-static objects
            foreach (var child in Children.Where(t => !t.IsStatic))
            {
                if (child.ProcessTouchEvent(args.Id, args.Type, new SKPoint(scale * (float)args.Location.X, scale * (float)args.Location.Y)))
                    return child;
            }
            // second pass
            foreach (var child in Children)
            {
                var drawable = child.OnTouchEffectAction(scale, args);
                if (drawable != null)
                    return drawable;
            }
            return null;
        }

        /// <summary>
        /// Depth-first search that returns the first visible node, this one included, whose
        /// _isBeingDragged flag is set.
        /// </summary>
        public IDrawable FindDraggedObject()
        {
            if (!Visible)
                return null;
            if (_isBeingDragged)
                return this;
            foreach (var child in Children)
            {
                var drawable = child.FindDraggedObject();
                if (drawable != null)
                    return drawable;
            }
            return null;
        }
    }
}
