using System;
using System.Runtime.InteropServices;

namespace ExtractCDA
{
    #region STRUCTS
    /*
     * STRUCTURES TO HANDLE DATA
     */
    /// <summary>
    /// CD-ROM Table of Contents (TOC)
    /// </summary>
    public struct CDROM_TOC
    {
        /// <summary>
        /// Length of this structure
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] Length;
        /// <summary>
        /// First track number
        /// </summary>
        public byte FirstTrack;
        /// <summary>
        /// Last track number
        /// </summary>
        public byte LastTrack;
        /// <summary>
        /// TOC track data
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 792)]
        public TRACK_DATA[] TrackData;
    }

    public struct LARGE_INTEGER
    {
        public int LowPart;
        public int HighPart;
    }

    /// <summary>
    /// Specifies a track's mode.
    /// </summary>
    public enum TRACK_MODE_TYPE
    {
        /// <summary>
        /// indicates the track is a data track that uses mode 2 formatted sectors.
        /// </summary>
        YellowMode2,
        /// <summary>
        /// indicates the track is a data track that uses mode 2 formatted XA sectors.
        /// </summary>
        XAForm2,
        /// <summary>
        /// indicates the track an audio track
        /// </summary>
        CDDA
    }

    /// <summary>
    /// Input data for the READ RAW IOCTL
    /// </summary>
    public struct RAW_READ_INFO
    {
        /// <summary>
        /// Specifies the byte offset from the beginning of the disc at which to begin reading. This member must be a multiple of 2,048 bytes.
        /// </summary>
        public LARGE_INTEGER DiskOffset;
        /// <summary>
        /// Specifies the number of sectors to be read. The buffer pointed to by OutputBuffer must be large enough to hold this many sectors. Attempting a read or write that extends past the end of the drive will cause the IOCTL to fail with ERROR_INVALID_PARAMETER.
        /// </summary>
        public Int32 SectorCount;
        /// <summary>
        /// Specifies the track's mode (for example, Mode 1, Mode 2 XA, or CD).
        /// </summary>
        public TRACK_MODE_TYPE TrackMode;
    }

    /// <summary>
    /// TOC track data
    /// </summary>
    public struct TRACK_DATA
    {
        public Byte Reserved;
        public Byte Adr;
        public Byte TrackNumber;
        public Byte Reserved1;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public Byte[] Address;
    }
    #endregion

    #region EVENTHANDLERS
    /*
     * EVENTHANDLERS
     */
    public delegate void ExtractTrackEventHandler(ExtractTrackEventArgs e);
    #endregion

    #region NativeMethods

    /// <summary>
    /// Kernel API definitions used by ExtractAudioTrack
    /// </summary>
    class NativeMethods
    {

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern IntPtr CreateFile(
              string lpFileName,
              uint dwDesiredAccess,
              uint dwShareMode,
              IntPtr lpSecurityAttributes,
              uint dwCreationDisposition,
              uint dwFlagsAndAttributes,
              IntPtr hTemplateFile);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool CloseHandle(
          IntPtr hObject);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool DeviceIoControl(
          IntPtr hDevice,
          uint IoControlCode,
          IntPtr lpInBuffer,
          uint InBufferSize,
          IntPtr lpOutBuffer,
          uint OutBufferSize,
          ref uint BytesReturned,
          IntPtr Overlapped);

    }
    #endregion
}
