/*
 * Carries touch events to shared code. TouchEffect is a RoutingEffect resolved by the name
 * "XamarinDocs.TouchEffect", and calling OnTouchAction raises TouchAction with a
 * TouchActionEventArgs holding the touch id, its phase, its location and whether it is in contact.
 */
using System;
using Xamarin.Forms;

namespace TouchTracking
{
    public class TouchActionEventArgs : EventArgs
    {
        public TouchActionEventArgs(long id, TouchActionType type, Point location, bool isInContact)
        {
            Id = id;
            Type = type;
            Location = location;
            IsInContact = isInContact;
        }

        public long Id { get; private set; }

        public TouchActionType Type { get; private set; }

        public Point Location { get; private set; }

        public bool IsInContact { get; private set; }
    }
    public class TouchEffect : RoutingEffect
    {
        public event TouchActionEventHandler TouchAction;

        public TouchEffect() : base("XamarinDocs.TouchEffect")
        {
        }

        public bool Capture { set; get; }

        public void OnTouchAction(Element element, TouchActionEventArgs args)
        {
            // With no subscribers the event is simply not raised.
            TouchAction?.Invoke(element, args);
        }
    }
}
