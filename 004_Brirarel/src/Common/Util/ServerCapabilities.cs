/*
 * Flags for the features a server supports. The H264, push and multipicture flags are virtual, so
 * subclasses can override them.
 */
namespace Common.Util
{
	public class ServerCapabilities
	{
		public bool IsArchiveSupported { get; set; }

		public virtual bool IsH264Supported { get; set; }

		public bool IsPtzSupported { get; set; }

		public virtual bool IsMobilePushSupported { get; set; }

		public virtual bool IsMultipictureSupported { get; set; }
	
		public bool IsProfilesSupported { get; set; }
	}
}
