/*
 * Date buckets: today, yesterday, or earlier.
 */
namespace Brirarel.Models
{
	public enum TimePeriod
	{
		Today,
		Yesterday,
		Earlier
	}
}
