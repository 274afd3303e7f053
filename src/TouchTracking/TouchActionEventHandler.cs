/*
 * Signature for handlers that take a sender and touch event arguments.
 */
namespace TouchTracking
{
    public delegate void TouchActionEventHandler(object sender, TouchActionEventArgs args);
}
