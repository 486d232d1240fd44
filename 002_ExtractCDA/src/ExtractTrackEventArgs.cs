/*
 * Carries one progress report for the extraction of a track. It names the track and its output
 * file, gives the track's place in the batch, and gives how many sectors have been read out of the
 * total.
 */
using System;

namespace ExtractCDA
{
    public class ExtractTrackEventArgs : EventArgs
    {
        private string _TrackName;
        private string _OutputTrack;
        private short _TrackNumber;
        private short _TotalTracks;
        /// <summary>
        /// These are sector counts measured from the track start, not byte or LBA positions.
        /// </summary>
        private int _CurrentPosition;
        private int _EndPosition;

        public int EndPosition
        {
            get { return _EndPosition; }
        }

        public int CurrentPosition
        {
            get { return _CurrentPosition; }
        }

        public short TotalTracks
        {
            get { return _TotalTracks; }
        }

        public short TrackNumber
        {
            get { return _TrackNumber; }
        }

        public string OutputTrack
        {
            get { return _OutputTrack; }
        }

        public string TrackName
        {
            get { return _TrackName; }
        }

        /// <summary>
        /// This constructor leaves both strings null and every number zero.
        /// </summary>
        public ExtractTrackEventArgs()
            : base()
        { }

        public ExtractTrackEventArgs(string trackName, string outputTrack, short trackNumber, short totalTracks, int currentPosition, int endPosition)
        {
            this._TrackName = trackName;
            this._OutputTrack = outputTrack;
            this._TrackNumber = trackNumber;
            this._TotalTracks = totalTracks;
            this._CurrentPosition = currentPosition;
            this._EndPosition = endPosition;
        }

    }
}
