using System.Runtime.InteropServices;

namespace ExtractCDA
{
    #region WAVE STRUCTS
    /// <summary>
    /// Chunk header of a RIFF/WAVE file: four-letter id then the size of the chunk data (8 bytes).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct WAVECHUNKHEADER
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public char[] ChunkId;
        public int ChunkSize;
    }

    /// <summary>
    /// PCM format of the "fmt " chunk (16 bytes, no cbSize).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct WAVEFORMATEX
    {
        public short wFormatTag;
        public short nChannels;
        public int nSamplesPerSec;
        public int nAvgBytesPerSec;
        public short nBlockAlign;
        public short wBitsPerSample;
    }
    #endregion
}
