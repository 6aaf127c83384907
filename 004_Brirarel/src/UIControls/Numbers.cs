/*
 * Groups named request codes; MailServiceCode has the value 3.
 */
namespace Brirarel.UIControls
{
	public static class Numbers
	{
		public enum RequestCode
		{
			MailServiceCode = 3
		}
	}
}
