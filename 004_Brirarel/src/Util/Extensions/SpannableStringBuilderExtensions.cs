/*
 * Appends text with a span on Lollipop and later, where the three-argument Append exists, and
 * appends it unstyled on older versions.
 */
using Android.OS;
using Android.Text;
using Java.Lang;

namespace Brirarel.Util.Extensions
{
	internal static class SpannableStringBuilderExtensions
	{
		internal static void AppendStyledText(this SpannableStringBuilder stringBuilder, string text, Object style,
			SpanTypes flags)
		{
			if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
			{
				stringBuilder.Append(text, style, flags);
			}
			else
			{
				stringBuilder.Append(text);
			}
		}
	}
}
