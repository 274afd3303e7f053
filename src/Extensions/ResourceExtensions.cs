using System;
using System.Reflection;
using SkiaSharp;

namespace Balls.Extensions
{
	public static class ResourceExtensions
	{
		/// <summary>
		/// Decodes the embedded resource of that name from the type's assembly.
		/// </summary>
		public static SKBitmap LoadBitmapResource(this string resourceId, Type type)
		{
			using (var stream = type.GetTypeInfo().Assembly.GetManifestResourceStream(resourceId))
			{
				return SKBitmap.Decode(stream);
			}
		}
	}
}
