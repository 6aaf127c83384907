/*
 * Hands out H.264 NAL units one at a time and can clear the queue.
 */
namespace Core.Helpers.Util
{
    public interface INalUnitDataProvider
    {
        H264NalUnit GetNalUnit();

        void ClearNalUnitQueue();
    }
}
