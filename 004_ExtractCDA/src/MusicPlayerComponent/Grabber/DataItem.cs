/*
 * One grid row of preformatted strings filled by UpdateCtx; RedBookStartTrackSecond carries the
 * track length.
 */
namespace MusicPlayerComponent.Grabber
{
    public class DataItem
    {
        public string TrackNumber { get; set; }
        public string TrackInfo { get; set; }
        public string RedBookStartTrackMinute { get; set; }
        public string RedBookStartTrackSecond { get; set; }
        public string TrackSize { get; set; }
    }
}
