/*
 * Holds the fields read from one .cda file, with positions and lengths in sectors.
 */
using System;

namespace ExtractCDA
{
    /// <summary>
    /// Track information read from a .cda file
    /// </summary>
    public struct TrackInfo
    {
        public string Name;
        public short Version;
        public short TrackNumber;
        public int DiscSerialNumber;
        public int StartTrackHSG;
        public int TrackLengthHSG;
        /// <summary>
        /// StartTrackHSG plus TrackLengthHSG, which is the first sector past the track.
        /// </summary>
        public int EndTrackHSG;
        public int TrackSize;
        public RedBookStruct RedBookStartTrack;
        public RedBookStruct RedBookTrackLength;
    }
}
