/*
 * Returns true or false with equal odds, since Next(0, 2) yields 0 or 1.
 */
using System;

namespace Balls.Extensions
{
	public static class RandomExtensions
	{
		public static bool NextBoolean(this Random random)
		{
			if (random.Next(0, 2) <= 0)
			{
				return false;
			}
			else
			{
				return true;
			}
		}
	}
}
