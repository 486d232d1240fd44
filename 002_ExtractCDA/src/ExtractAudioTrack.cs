using System;
using System.Linq;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace ExtractCDA
{
    public class ExtractAudioTrack
    {
        const int IOCTL_CDROM_READ_TOC = 0x00024000;
        const int IOCTL_CDROM_RAW_READ = 0x0002403E;
        const int RAW_SECTOR_SIZE = 2352;
        /// <summary>
        /// Each read asks for 27 sectors, so the buffer is 27 * 2352 = 63504 bytes.
        /// </summary>
        const int LARGEST_SECTORS_PER_READ = 27;

        const uint GENERIC_READ = 0x80000000; // read only
        const int FILE_SHARE_READ = 1;
        const int OPEN_EXISTING = 3;
        const int FILE_ATTRIBUTE_NORMAL = 0x80;

        /// <summary>
        /// Event is called every time a new batch of blocks is read
        /// </summary>
        public event ExtractTrackEventHandler Progression;

        /// <summary>
        /// Extracts only one track from a compact disc.
        /// </summary>
        /// <param name="track">Track to extract</param>
        /// <param name="device">Device to read the compact disc</param>
        /// <param name="OutputFile">Name of the file that will be written.</param>
        public void ExtractOneTrack(TrackInfo track, string device, string OutputFile)
        {
            // Runs on its own low-priority thread; the call returns at once and progress comes
            // only through the Progression event.
            Thread th = new Thread(new ParameterizedThreadStart(this.ThProcOne));
            th.Priority = ThreadPriority.Lowest;
            // Track 1 of 1 is passed as the position so progress events read the same as in a
            // batch run.
            th.Start(new object[]{track, device, OutputFile, 1, 1} );
        }

        /// <summary>
        /// Start a thread that extracts all tracks sequentialy.
        /// </summary>
        /// <param name="tracks">Tracks to extract</param>
        /// <param name="device">Device to read the compact disc</param>
        /// <param name="OutputDir">Folder where files will be written.</param>
        public void ExtractTracks(TrackInfo[] tracks, string device, string OutputDir)
        {
            // All tracks are read one after another on a single thread, so only one handle to the
            // drive is open at a time.
            Thread th = new Thread(new ParameterizedThreadStart(this.ThProcTracks));
            th.Priority = ThreadPriority.Lowest;
            th.Start(new object[] {tracks, device, OutputDir });
        }

        /// <summary>
        /// Méthode used for Thread that extracts all tracks
        /// </summary>
        /// <param name="values"></param>
        private void ThProcTracks(object values)
        {

            object[] newval = (object[])values;
            TrackInfo[] tracks = (TrackInfo[])newval[0];
            string device = newval[1].ToString();
            string OutputDir = newval[2].ToString();
            string OutputFile;

            for (short i = 0; i < tracks.Length; i++)
            {
                OutputFile = System.IO.Path.Combine(OutputDir, tracks[i].Name + ".wav");
                // Track position is 1-based for progress events; output names come from the track
                // name, so equal names overwrite each other.
                ThProcOne(new object[]{tracks[i], device, OutputFile, i+1, (short)tracks.Length});
            }


        }

        /// <summary>
        /// Méthode used for Thread that extracts a track
        /// </summary>
        /// <param name="values"></param>
        private void ThProcOne(object values)
        {

            object[] newval = (object[])values;

            TrackInfo track = (TrackInfo)newval[0];
            string device = newval[1].ToString();
            string OutputFile = newval[2].ToString();
            short TrackNumber = Convert.ToInt16(newval[3]);
            short TotalTracks = Convert.ToInt16(newval[4]);
            

            WAVECHUNKHEADER wch = new WAVECHUNKHEADER();
            WAVEFORMATEX wfex = new WAVEFORMATEX();
            byte[] rawbytes;

            FileStream fsout = new FileStream(OutputFile, FileMode.Create, FileAccess.Write, FileShare.Read);
            BinaryWriter bwout = new BinaryWriter(fsout);

            /*
             * WAVE FILE HEADER
             */
            // RIFF Header
            wch.ChunkId = "RIFF".ToCharArray();
            // Size is left zero here and rewritten once the data length is known.
            wch.ChunkSize = 0;

            int intsize = Marshal.SizeOf(typeof(WAVECHUNKHEADER));

            rawbytes = new byte[intsize];
            IntPtr bufferArrayptr = Marshal.AllocHGlobal(intsize);
            Marshal.StructureToPtr(wch, bufferArrayptr, true);
            Marshal.Copy(bufferArrayptr, rawbytes, 0, rawbytes.Length);
            bwout.Write(rawbytes);

            bwout.Write("WAVE".ToCharArray());

            // FMT Header
            wch.ChunkId = "fmt ".ToCharArray();
            // The fmt chunk size is the marshalled size of WAVEFORMATEX, which must match the
            // bytes written just after it.
            wch.ChunkSize = Marshal.SizeOf(wfex);
            Marshal.StructureToPtr(wch, bufferArrayptr, true);
            Marshal.Copy(bufferArrayptr, rawbytes, 0, rawbytes.Length);
            bwout.Write(rawbytes);

            //Set Value to WaveFMT
            wfex.wFormatTag = 1;
            wfex.nChannels = 2;
            wfex.nSamplesPerSec = 44100;
            // 44100 samples * 2 channels * 2 bytes = 176400 bytes per second; block align 4 is one
            // stereo sample frame.
            wfex.nAvgBytesPerSec = 176400;
            wfex.nBlockAlign = 4;
            wfex.wBitsPerSample = 16;

            intsize = Marshal.SizeOf(typeof(WAVEFORMATEX));
            rawbytes = new byte[intsize];
            Marshal.FreeHGlobal(bufferArrayptr);
            bufferArrayptr = Marshal.AllocHGlobal(intsize);
            Marshal.StructureToPtr(wfex, bufferArrayptr, true);
            Marshal.Copy(bufferArrayptr, rawbytes, 0, rawbytes.Length);
            bwout.Write(rawbytes);

            // Data header
            int pos = (int)bwout.BaseStream.Position;
            wch.ChunkId = "data".ToCharArray();
            wch.ChunkSize = 0;
            intsize = Marshal.SizeOf(typeof(WAVECHUNKHEADER));
            rawbytes = new byte[intsize];
            Marshal.FreeHGlobal(bufferArrayptr);
            bufferArrayptr = Marshal.AllocHGlobal(intsize);
            Marshal.StructureToPtr(wch, bufferArrayptr, true);
            Marshal.Copy(bufferArrayptr, rawbytes, 0, rawbytes.Length);
            bwout.Write(rawbytes);
            /*
             * WAVE FILE END HEADER
             */

            int sectors = LARGEST_SECTORS_PER_READ;
            int currentLba = track.StartTrackHSG;
            

            /*
             * DIRECT DISK READ FOR RAW DATA
             */
            uint retBytes = 0;
            intsize = RAW_SECTOR_SIZE * sectors;
            rawbytes = new byte[intsize];
            Marshal.FreeHGlobal(bufferArrayptr);
            bufferArrayptr = Marshal.AllocHGlobal(intsize);

            // The device name is prefixed with \\.\ to open the drive itself rather than a file on
            // it.
            IntPtr hDrive = NativeMethods.CreateFile(
                "\\\\.\\" + device, GENERIC_READ, FILE_SHARE_READ, IntPtr.Zero,
                OPEN_EXISTING, FILE_ATTRIBUTE_NORMAL, IntPtr.Zero);

            IntPtr bufferArrayReadTOC = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(CDROM_TOC)));

            //Verify if device is accessible
            bool succes = NativeMethods.DeviceIoControl(hDrive, IOCTL_CDROM_READ_TOC,
                    IntPtr.Zero, 0, bufferArrayReadTOC, (uint)Marshal.SizeOf(
                    typeof(CDROM_TOC)),
                    ref retBytes, IntPtr.Zero);
            Marshal.FreeHGlobal(bufferArrayReadTOC);


            if (succes)
            {


                //Start retriving data on the device
                int length_wav_bytes = 0;
                int total_sectors = track.EndTrackHSG - track.StartTrackHSG;
                // Reads full batches, then the sectors left before the track end as one last,
                // shorter batch.
                while (currentLba < track.EndTrackHSG)
                {
                    RAW_READ_INFO readInfo = new RAW_READ_INFO();
                    sectors = Math.Min(LARGEST_SECTORS_PER_READ, track.EndTrackHSG - currentLba);


                    // The raw read takes its offset in 2048-byte units even though each returned
                    // sector is 2352 bytes; e.g. sector 150 becomes offset 307200. Only LowPart is
                    // set, so the offset must fit in an Int32.
                    readInfo.DiskOffset.LowPart = currentLba * 2048;
                    readInfo.SectorCount = sectors;
                    readInfo.TrackMode = TRACK_MODE_TYPE.CDDA;
                    // Put into structure

                    GCHandle pinnedPacket = GCHandle.Alloc(readInfo, GCHandleType.Pinned);
                    IntPtr readInfoPtr = pinnedPacket.AddrOfPinnedObject();

                    succes = NativeMethods.DeviceIoControl(hDrive,
                        IOCTL_CDROM_RAW_READ, readInfoPtr,
                        (uint)Marshal.SizeOf(readInfo), bufferArrayptr,
                        (uint)intsize, ref retBytes, IntPtr.Zero);

                    if (succes)
                    {
                        // Copies the sectors of this batch: 63504 bytes for a full one.
                        Marshal.Copy(bufferArrayptr, rawbytes,
                            0, sectors * RAW_SECTOR_SIZE);
                        bwout.Write(rawbytes, 0, sectors * RAW_SECTOR_SIZE);

                        length_wav_bytes += sectors * RAW_SECTOR_SIZE;
                        // Increment lba
                        currentLba += sectors;
                        
                    }

                    pinnedPacket.Free();

                    
                    if (Progression != null)
                    {
                        // Progress is in sectors from the track start; after a failure it reports
                        // the sectors read, short of the full count.
                        Progression(new ExtractTrackEventArgs(track.Name, OutputFile, TrackNumber, TotalTracks, currentLba - track.StartTrackHSG, total_sectors));
                    }
                    // A failed read ends the track with what was read.
                    if (!succes) break;
                }
                //Close device
                NativeMethods.CloseHandle(hDrive);

                /*
                 * ALLOW WAV HEADER RESIZING
                 */
                // Data header
                wch.ChunkId = "data".ToCharArray();
                // The data chunk size is the count of audio bytes actually written.
                wch.ChunkSize = length_wav_bytes;
                intsize = Marshal.SizeOf(typeof(WAVECHUNKHEADER));
                Marshal.FreeHGlobal(bufferArrayptr);
                bufferArrayptr = Marshal.AllocHGlobal(intsize);
                Marshal.StructureToPtr(wch, bufferArrayptr, true);
                rawbytes = new byte[intsize];
                Marshal.Copy(bufferArrayptr, rawbytes, 0, rawbytes.Length);
                bwout.BaseStream.Seek(pos, SeekOrigin.Begin);
                bwout.Write(rawbytes);
                
                // RIFF Header
                wch.ChunkId = "RIFF".ToCharArray();
                // RIFF size covers everything after the 8-byte RIFF header.
                wch.ChunkSize = (int)bwout.BaseStream.Length - 8;
                Marshal.StructureToPtr(wch, bufferArrayptr, true);
                Marshal.Copy(bufferArrayptr, rawbytes, 0, rawbytes.Length);
                bwout.Seek(0, SeekOrigin.Begin);
                bwout.Write(rawbytes);

                bwout.Close();
                fsout.Close();
                fsout.Dispose();
            }
            else
            {
                // The drive or its disc can't be read: the drive and the file are released.
                NativeMethods.CloseHandle(hDrive);
                bwout.Close();
            }
            Marshal.FreeHGlobal(bufferArrayptr);
            /*
             * END DIRECT DISK READ FOR RAW DATA
             */
        }
    }
}
