/*
 * Stand-in for a CD drive, for ExtractCDA under Mono (not part of the program).
 * Built as a shared library and loaded with LD_PRELOAD into the Mono process only: Mono binds
 * the kernel32.dll P/Invokes of NativeMethods to these exported functions. The "drive" is a raw
 * CD-DA image (2352-byte sectors, sector N at byte N * 2352) named by CDROM_IMAGE.
 */
#include <fcntl.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

#define IOCTL_CDROM_READ_TOC 0x00024000
#define IOCTL_CDROM_RAW_READ 0x0002403E
#define RAW_SECTOR_SIZE 2352
#define MAX_HANDLES 1024

static char opened[MAX_HANDLES];

/* Opens the image read-only whatever drive is named; its descriptor is the handle. */
intptr_t CreateFile(const char *name, uint32_t access, uint32_t share, void *security,
                    uint32_t disposition, uint32_t flags, void *template_file)
{
    const char *image = getenv("CDROM_IMAGE");
    int fd = image ? open(image, O_RDONLY) : -1;
    if (fd < 0 || fd >= MAX_HANDLES) {
        if (fd >= 0)
            close(fd);
        return -1;
    }
    opened[fd] = 1;
    return fd;
}

int CloseHandle(intptr_t handle)
{
    if (handle >= 0 && handle < MAX_HANDLES && opened[handle]) {
        opened[handle] = 0;
        close((int)handle);
    }
    return 1;
}

/* RAW_READ_INFO: int64 DiskOffset (sector * 2048), uint32 SectorCount, uint32 TrackMode. */
int DeviceIoControl(intptr_t handle, uint32_t code, void *in, uint32_t in_size, void *out,
                    uint32_t out_size, uint32_t *returned, void *overlapped)
{
    int64_t offset;
    uint32_t count;
    size_t bytes;

    if (handle < 0 || handle >= MAX_HANDLES || !opened[handle])
        return 0;
    if (code == IOCTL_CDROM_READ_TOC)
        return 1;
    if (code != IOCTL_CDROM_RAW_READ || in == NULL || in_size < 16)
        return 0;

    memcpy(&offset, in, 8);
    memcpy(&count, (char *)in + 8, 4);
    bytes = (size_t)count * RAW_SECTOR_SIZE;
    if (offset < 0 || bytes > out_size)
        return 0;
    if (pread((int)handle, out, bytes, (offset / 2048) * RAW_SECTOR_SIZE) != (ssize_t)bytes)
        return 0;
    if (returned)
        *returned = (uint32_t)bytes;
    return 1;
}
