namespace ExtractCDA
{
	using System;
	using System.IO;
	using System.Runtime.InteropServices;
	using System.Threading;
	
	/// <summary>
	/// description: Extrait une piste audio d'un cd audio.
	/// </summary>
	public class ExtractAudioTrack
	{
		#region constantes
		/// <summary>
		/// The size notes are the buffer lengths each call expects for input or output.
		/// </summary>
		private const int IOCTL_CDROM_READ_TOC  = 0x00024000; // sizeof(CDROM_TOC)  = 804
		private const int IOCTL_CDROM_RAW_READ  = 0x0002403E; // sizeof(RAW_READ_INFO)  = 32
		/// <summary>
		/// A raw CD-DA sector holds 588 stereo 16-bit frames: 588 × 4 = 2352 bytes.
		/// </summary>
		private const int RAW_SECTOR_SIZE       = 2352;
		/// <summary>
		/// 27 × 2352 = 63,504 bytes per read, just under 64 KiB.
		/// </summary>
		private const int LARGEST_SECTORS_PER_READ = 27 ;
		//--> http://msdn.microsoft.com/en-us/library/aa363858.aspx
		private const uint GENERIC_READ         = 0x80000000;
		private const int FILE_SHARE_READ       = 1;
		private const int OPEN_EXISTING         = 3;
		//FILE_ATTRIBUTE_NORMAL 0x00000080
		private const int FILE_ATTRIBUTE_NORMAL  = 128;
		#endregion

        public ExtractAudioTrack()
		{
		}
		
		#region event Progression
		///--> Evenement sur la progression de l'extraction
		public event ExtractTrackEventHandler Progression;
		#endregion
		
		#region ExtractOneTrack
		/// <summary>
		/// Extraction d'une piste audio
		/// </summary>
		/// <param name="track">piste audio</param>
		/// <param name="device">lecteur cd-rom</param>
		/// <param name="OutputFile">fichier de sortie</param>
		public void ExtractOneTrack(TrackInfo track,string device,string OutputFile)
		{
			// Returns at once. Extraction runs on a lowest-priority worker thread, and Progression
			// is raised on that thread.
			Thread t=new Thread(ThProcOne);
			t.Priority = ThreadPriority.Lowest ;
			t.Start(new object[]{ track,device,OutputFile,1,1 });
		}
		#endregion
		
		#region Extraction de toute les pistes
		/// <summary>
		/// Extraction de toute les pistes
		/// </summary>
		/// <param name="tracks">ensemble des pistes sélectionnées</param>
		/// <param name="device">lecteur de cd-rom</param>
		/// <param name="OutputDir">dossier de sortie</param>
		public void ExtractTracks(TrackInfo[] tracks,string device,string OutputDir)
		{
			Thread t=new Thread(ThProcTracks);
			t.Priority = ThreadPriority.Lowest ;
			t.Start( new object[]{tracks,device,OutputDir});
		}

		/// <summary>
		/// Thread procéssus pour extraire toutes les pistes
		/// </summary>
		/// <param name="values"></param>
		void ThProcTracks(object values)
		{
			object[] value=(object[]) values;
			TrackInfo[] track =(TrackInfo[])value[0];
			string t_device = value[1].ToString() ;
			string t_OutputDir = value[2].ToString() ;
			// Tracks are extracted one after another on this one thread. Each file is named from
			// the track Name plus ".wav", and the position is passed 1-based for progress.
			for(short i = 0; i < track.Length ;i++)
			{
				ThProcOne(new object[]{ track[i],t_device,Path.Combine(t_OutputDir,track[i].Name + ".wav"),(short)(i+1),(short)track.Length });
			}
		}
		#endregion
		
		#region Extraction d'une piste audio
		/// <summary>
		/// Thread procéssus pour extraire une piste, les thread est encours
		/// </summary>
		/// <param name="values">object[]{ TrackInfo,string device,string OutputFile,short Numeros de la piste courante,short Nombre de pistes  }</param>
		void ThProcOne(object values)
		{
			WAVECHUNKHEADER WCH;
			WCH = new WAVECHUNKHEADER();
			
			WAVEFORMATEX WFE;
			WFE = new WAVEFORMATEX();

			object[] value=(object[]) values;
			TrackInfo track = (TrackInfo) value[0];
			string device = value[1].ToString() ;
			string OutputFile = value[2].ToString();
			short numtrackCurrent = Convert.ToInt16( value[3]) ;
			short numsTracks = Convert.ToInt16( value[4]);
			
			// FileMode.Create overwrites any existing file of the same name.
			FileStream FS = new FileStream(OutputFile, FileMode.Create, FileAccess.Write,FileShare.Read);
			BinaryWriter BW = new BinaryWriter(FS);
			
			// The RIFF size starts at 0 and is patched once the amount of audio is known.
			WCH.ChunkId = "RIFF".ToCharArray();
			WCH.ChunkSize = 0;
			int size = Marshal.SizeOf(typeof(WAVECHUNKHEADER));
			byte[] tbl = new byte[size];
			IntPtr ptrWch = Marshal.AllocHGlobal(size);
			
			Marshal.StructureToPtr(WCH,ptrWch, true);
			Marshal.Copy(ptrWch,tbl,0,tbl.Length );
			BW.Write(tbl);
			BW.Write("WAVE".ToCharArray());
				
			WCH.ChunkId = "fmt ".ToCharArray();
			WCH.ChunkSize = Marshal.SizeOf(WFE);
			Marshal.StructureToPtr(WCH,ptrWch, true);
			Marshal.Copy(ptrWch,tbl,0,tbl.Length );
			BW.Write(tbl);
			
			// PCM, stereo, 44100 Hz, 16 bits. nBlockAlign = 2 channels × 2 bytes = 4, and
			// nAvgBytesPerSec = 44100 × 4 = 176400. These values must stay consistent with each
			// other.
			WFE.wFormatTag = 1;
			WFE.nChannels = 2;
			WFE.nSamplesPerSec = 44100;	
			WFE.nAvgBytesPerSec = 176400;
			WFE.nBlockAlign = 4;
			WFE.wBitsPerSample = 16;
			
			size = Marshal.SizeOf(typeof(WAVEFORMATEX));
			tbl = new byte[size];
			Marshal.FreeHGlobal(ptrWch);
			ptrWch = Marshal.AllocHGlobal(size);
			
			Marshal.StructureToPtr(WFE,ptrWch, true);
			Marshal.Copy(ptrWch,tbl,0,tbl.Length );
			BW.Write(tbl);
			
			// Remembers where the data chunk header starts so its size can be rewritten after the
			// copy.
			int pos_TagData = (int) BW.BaseStream.Position;
			WCH.ChunkId = "data".ToCharArray();
			WCH.ChunkSize = 0;
			size = Marshal.SizeOf(typeof(WAVECHUNKHEADER));
			tbl = new byte[size];
			Marshal.FreeHGlobal(ptrWch);
			ptrWch = Marshal.AllocHGlobal(size);
			
			Marshal.StructureToPtr(WCH,ptrWch, true);
			Marshal.Copy(ptrWch,tbl,0,tbl.Length );
			BW.Write(tbl);
			
			int Sectors = ExtractAudioTrack.LARGEST_SECTORS_PER_READ;
			
			int SectorOffset = track.StartTrackHSG;
			uint BytesReturned = 0;
			// 2352 × 27 = 63,504 bytes, the output buffer for one raw read.
			int iSize=RAW_SECTOR_SIZE*Sectors;
			tbl = new byte[iSize];
			Marshal.FreeHGlobal(ptrWch);
			ptrWch = Marshal.AllocHGlobal(iSize);

			// A device such as "D:" is opened as "\\.\D:".
			IntPtr hDevice = NativeMethods.CreateFile(@"\\.\" + device,GENERIC_READ,ExtractAudioTrack.FILE_SHARE_READ ,IntPtr.Zero,ExtractAudioTrack.OPEN_EXISTING,FILE_ATTRIBUTE_NORMAL,IntPtr.Zero);
			IntPtr toc_ptr=Marshal.AllocHGlobal( Marshal.SizeOf(typeof(CDROM_TOC)) );
			//-->http://msdn.microsoft.com/en-us/library/aa363147.aspx
			bool status = NativeMethods.DeviceIoControl(hDevice, IOCTL_CDROM_READ_TOC, IntPtr.Zero,0, toc_ptr, (uint)Marshal.SizeOf(typeof(CDROM_TOC)), ref BytesReturned, IntPtr.Zero);
			
			// If the table of contents cannot be read, nothing more is written and the file keeps
			// only its placeholder headers; it is closed.
			if ( status )
			{
				Marshal.FreeHGlobal(toc_ptr);
				
				GCHandle GCH;
				
				//la taille en octet dejà extrait du fichier wave
				int SizeExtract=0;
				//Nombre de secteur dans la piste à extraire
				int SectorNumbers=track.EndTrackHSG-track.StartTrackHSG;
				
				// Reads full batches, then the sectors left before the track end as one last,
				// shorter batch.
				while(SectorOffset < track.EndTrackHSG)
				{
					RAW_READ_INFO CdromRawRead;
					CdromRawRead = new RAW_READ_INFO() ;
					Sectors = Math.Min(LARGEST_SECTORS_PER_READ, track.EndTrackHSG - SectorOffset);
					// The driver takes the offset as sector × 2048, not × 2352, even for raw
					// reads.
					CdromRawRead.DiskOffset.LowPart = SectorOffset*2048 ;
					CdromRawRead.SectorCount = Sectors;
					CdromRawRead.TrackMode = TRACK_MODE_TYPE.CDDA;
					// Pinned so the address passed to the native call cannot move during it.
					GCH= GCHandle.Alloc(CdromRawRead,GCHandleType.Pinned);
					IntPtr ptrRawRead= GCH.AddrOfPinnedObject();

					//-->http://msdn.microsoft.com/en-us/library/aa363147.aspx
					status=NativeMethods.DeviceIoControl(hDevice,IOCTL_CDROM_RAW_READ, ptrRawRead,(uint) Marshal.SizeOf(CdromRawRead), ptrWch ,(uint)iSize , ref BytesReturned , IntPtr.Zero);
					if (status)
					{
						// Copies the sectors of this batch: 63504 bytes for a full one.
						Marshal.Copy(ptrWch,tbl,0, Sectors*RAW_SECTOR_SIZE);
						BW.Write(tbl, 0, Sectors*RAW_SECTOR_SIZE);
						SizeExtract=SizeExtract+Sectors*RAW_SECTOR_SIZE;
						SectorOffset = SectorOffset + Sectors ;
					}
					GCH.Free();
					//progression: after a failed read, the sectors read, short of the full count
					if(Progression!=null) Progression(new ExtractTrackEventArgs( track.Name,OutputFile,numtrackCurrent,numsTracks, SectorOffset-track.StartTrackHSG,SectorNumbers));
					// A failed read ends the track. Audio already written is kept and the headers are
					// still finalised.
					if (!status) break;
				}
				
				NativeMethods.CloseHandle(hDevice) ;
				
				WCH.ChunkId = "data".ToCharArray();
				// The data size equals the bytes of audio actually written.
				WCH.ChunkSize = SizeExtract;
				size = Marshal.SizeOf(typeof(WAVECHUNKHEADER));
				Marshal.FreeHGlobal(ptrWch);
				ptrWch = Marshal.AllocHGlobal(size);
				
				Marshal.StructureToPtr(WCH,ptrWch, true);
				tbl = new byte[size];
				Marshal.Copy(ptrWch,tbl,0,tbl.Length );
				// Seeks back to the remembered position to overwrite the placeholder data header.
				BW.BaseStream.Seek( pos_TagData,SeekOrigin.Begin) ;
				BW.Write(tbl);
				WCH.ChunkId = "RIFF".ToCharArray();
				// RIFF size covers everything after the 8-byte RIFF header.
				WCH.ChunkSize = (int) BW.BaseStream.Length - 8;
				
				Marshal.StructureToPtr(WCH,ptrWch, true);
				Marshal.Copy(ptrWch,tbl,0,tbl.Length );
				BW.Seek(0 ,SeekOrigin.Begin) ;
				BW.Write(tbl);
				BW.Close();
				
				FS.Close();
				FS.Dispose();
				
			}
			else
			{
				// The drive, the table of contents and the file are released.
				NativeMethods.CloseHandle(hDevice);
				Marshal.FreeHGlobal(toc_ptr);
				BW.Close();
			}
			Marshal.FreeHGlobal(ptrWch);
		}
		#endregion
    }
}
