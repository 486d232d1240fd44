/*
 * Reads the binary header of Windows .cda track files into TrackInfo values. GetTracksInfo lists
 * the *.cda files directly under the given path and calls GetTrackInfo on each, in listing order.
 * GetTrackInfo checks two signatures at fixed offsets, then reads the fields one after another and
 * derives the end position and byte size. RedBookStruct splits one 32-bit field into its four
 * bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

namespace ExtractCDA
{
    /// <summary>
    /// Structure for Red Book Standard addressing (75Hz)
    /// </summary>
    public struct RedBookStruct
    {
        public RedBookStruct(byte f, byte s, byte m, byte u)
        {
            Frame = f;
            Seconds = s;
            Minutes = m;
            NotUsed = u;
        }

        /// <summary>
        /// Byte 0 becomes Frame and byte 3 becomes NotUsed, in BitConverter order. On a
        /// little-endian machine, 0x00021005 gives Frame 5, Seconds 16 and Minutes 2.
        /// </summary>
        public static explicit operator RedBookStruct(Int32 value)
        {
            byte[] values = BitConverter.GetBytes(value);
            return new RedBookStruct(values[0], values[1], values[2], values[3]);
        }

        public byte Frame;
        public byte Seconds;
        public byte Minutes;
        public byte NotUsed;
    }

    public class CDAInfo
    {
        /// <summary>
        /// This is the number of bytes in one raw audio sector. It converts a sector count into a
        /// byte count.
        /// </summary>
        const int RAW_SECTOR_SIZE = 2352;

        public CDAInfo()
	    {
	    }

        /// <summary>
        /// Get Track Info from all .cda files of a specific drive
        /// </summary>
        /// <param name="drive">PHYSICAL DEVICE OBJECT NAME</param>
        /// <returns></returns>
        public TrackInfo[] GetTracksInfo(string drive)
        {
            List<TrackInfo> ltrack = new List<TrackInfo>();

            // The search does not go into subfolders. An empty result gives an empty array.
            string[] files = Directory.GetFiles(drive, "*.cda");

            foreach (string t in files)
            {
                ltrack.Add(GetTrackInfo(t));
            }
            return ltrack.ToArray();

        }

        /// <summary>
        /// Get Track Info from a file .cda
        /// </summary>
        /// <param name="path">Path to the file .cda</param>
        /// <returns></returns>
        public TrackInfo GetTrackInfo(string path)
        {
            FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
            BinaryReader br = new BinaryReader(fs);
            bool RIFFLock = false;
            bool CDDALock = false;
            TrackInfo tinfo = new TrackInfo();

            // The first five bytes must decode to exactly this text. The three bytes after them
            // are skipped, so the second check covers bytes 8 to 14.
            byte[] RIFF = br.ReadBytes(5);
            if (Encoding.Default.GetString(RIFF).Equals("RIFF$"))
            {
                RIFFLock = true;
            }
            br.ReadBytes(3);
            byte[] CDDA = br.ReadBytes(7);
            if (Encoding.Default.GetString(CDDA).Equals("CDDAfmt"))
            {
                CDDALock = true;
            }

            // Both checks must pass. Otherwise no field is set, and the returned value has a null
            // Name and zeros everywhere else.
            if (RIFFLock)
            {
                if (CDDALock)
                {
                    // These five bytes are skipped so that the fields start at byte 20. The order
                    // of the reads below must match the file layout.
                    br.ReadBytes(5);

                    tinfo.Name = Path.GetFileNameWithoutExtension(path);
                    tinfo.Version = br.ReadInt16();
                    tinfo.TrackNumber = br.ReadInt16();
                    tinfo.DiscSerialNumber = br.ReadInt32();
                    tinfo.StartTrackHSG = br.ReadInt32();
                    tinfo.TrackLengthHSG = br.ReadInt32();
                    tinfo.RedBookStartTrack = (RedBookStruct)br.ReadInt32();
                    tinfo.RedBookTrackLength = (RedBookStruct)br.ReadInt32();
                    // The end is exclusive: a start of 150 and a length of 1000 give 1150.
                    tinfo.EndTrackHSG = tinfo.StartTrackHSG + tinfo.TrackLengthHSG;
                    // For length 1000 the size is 1000 * 2352 = 2352000 bytes.
                    tinfo.TrackSize = tinfo.TrackLengthHSG * RAW_SECTOR_SIZE;
                }
            }
            br.Close();
            fs.Close();
            return tinfo;
        }
    }
}
