namespace Brirarel.Util.Hevc
{
	/// <summary>
	/// The parameter sets a frame carries; a set the frame lacks is null.
	/// </summary>
	public class HevcCodecInitInfo
	{
		public HevcNalUnit Vps { get; set; }
		public HevcNalUnit Sps { get; set; }
		public HevcNalUnit Pps { get; set; }
	}
}
