/*
 * Ejects the disc from an optical drive through Win32 device calls. EjectMediaDrive opens the
 * drive as a raw device and keeps the handle for each step. It tries to lock the volume, then
 * dismounts it, then allows removal, then ejects; each step runs only if the one before it
 * succeeded. The handle is closed before the method returns, once it has been opened.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace ExtractCDA
{
	/// <summary>
	/// description: Ejecte la media d'un lecteur cd-rom ou dvd-rom
	/// </summary>
	public class EjectMedia
	{
		#region constantes et methodes Api Kernel32
		const int INVALID_HANDLE_VALUE  = -1;
		const int GENERIC_READ          = unchecked((int)0x80000000);
		const int GENERIC_WRITE         = 0x40000000;
		const int FILE_SHARE_READ       = 0x01;
		const int FILE_SHARE_WRITE      = 0x02;
		const int OPEN_EXISTING         = 3;
		const int FSCTL_LOCK_VOLUME     = 0x00090018;
		const int FSCTL_DISMOUNT_VOLUME = 0x00090020;
		const int IOCTL_STORAGE_EJECT_MEDIA = 0x002d4808;
		const int IOCTL_STORAGE_MEDIA_REMOVAL = 0x002d4804;

		[DllImport("kernel32.dll", CharSet=CharSet.Unicode, SetLastError=true)]
		static extern IntPtr CreateFile(
			string lpFileName,
			int dwDesiredAccess,
			int dwShareMode,
			IntPtr lpSecurityAttributes,
			int dwCreationDisposition,
			int dwFlagsAndAttributes,
			IntPtr hTemplateFile
			);
		
		[DllImport("kernel32.dll", SetLastError=true)]
		static extern bool CloseHandle(
			IntPtr handle
			);
		
		[DllImport("kernel32.dll", SetLastError = true)]
		static extern bool DeviceIoControl(
			IntPtr hDevice,
			int dwIoControlCode,
			byte[] lpInBuffer,
			int nInBufferSize,
			byte[] lpOutBuffer,
			int nOutBufferSize,
			out int lpBytesReturned,
			IntPtr lpOverlapped
			);
		#endregion
		
		#region EjectMediaDrive
		/// <summary>
		/// Ejecte la media d'un lecteur cd-rom ou dvd-rom
		/// </summary>
		/// <param name="physicalDrive"></param>
		/// <returns></returns>
		public bool EjectMediaDrive(string physicalDrive)
		{
			bool result = false;
			bool IsOpen = false; 
			
			// The device path is "\\.\" plus the drive name with every backslash removed, so "E:\"
			// opens "\\.\E:".
			IntPtr handle = CreateFile("\\\\.\\" + physicalDrive.Replace("\\", ""),GENERIC_READ, FILE_SHARE_READ  | FILE_SHARE_WRITE, IntPtr.Zero,OPEN_EXISTING, 0, IntPtr.Zero);
			if (handle.ToInt32()==INVALID_HANDLE_VALUE)
			{
				return false;
			}
			
			// Locking fails while another handle is using the volume, so it is retried up to 10
			// times with 500 ms between attempts, about 5 seconds in all.
			for (int i = 0; i < 10; i++)
			{
				int tmp;
				result = DeviceIoControl(handle, FSCTL_LOCK_VOLUME, null, 0,null, 0, out tmp, IntPtr.Zero);
				if (result)
				{
					break;
				}
				Thread.Sleep(500);
			}

			if (result)
			{
				int tmp;
				result = DeviceIoControl(handle, FSCTL_DISMOUNT_VOLUME, null, 0,null, 0, out tmp, IntPtr.Zero);
				// Dismounting is attempted only while the volume lock is held.
				if (result)
				{
					// The return value becomes true as soon as the dismount succeeds, whatever the
					// removal and eject calls report afterwards.
					IsOpen = true;
					// The one-byte input of 0 asks the drive to allow media removal, which the
					// eject request needs.
					byte[] bytes = new byte[1];
					bytes[0] = 0;
					int bytesReturned;
					result = DeviceIoControl(handle, IOCTL_STORAGE_MEDIA_REMOVAL, bytes, 1, null, 0, out bytesReturned, IntPtr.Zero);
					if (result)
					{
						result = DeviceIoControl(handle, IOCTL_STORAGE_EJECT_MEDIA, null, 0,null, 0, out tmp, IntPtr.Zero);
					}
				}
			}
			// Closing the handle also releases the volume lock.
			CloseHandle(handle);
			return IsOpen;
		}
		#endregion
        public EjectMedia()
		{
		}
		
	}

}
