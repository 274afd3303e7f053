using SkiaSharp;

namespace Balls.Models
{
    /// <summary>
    /// Offset of a scale pan from its resting place, as the swing tilts.
    /// </summary>
    public delegate SKPoint PositionDelegate();
}
