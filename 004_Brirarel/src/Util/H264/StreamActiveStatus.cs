namespace Brirarel.Util.H264
{
    /// <summary>
    /// The flag that keeps a decoding loop running; shared between the loop and the thread that stops it.
    /// </summary>
    public class StreamActiveStatus
    {
        private volatile bool _streamActive;

        public bool StreamActive
        {
            get { return _streamActive; }
            set { _streamActive = value; }
        }
    }
}
