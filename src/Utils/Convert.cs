/*
 * Converts degrees to radians; for example, 180 gives about 3.14159.
 */
using System;

namespace Balls.Utils
{
    public static class Convert
    {
        public static float ToRadians(float degrees)
        {
            return (float)(Math.PI * degrees / 180.0);
        }
    }
}
