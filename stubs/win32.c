/* Stand-in for the Windows calls that BWScanner.cs imports from kernel32.dll and User32.dll
   (BWScanner.dll.config maps them here). The game's memory is the sparse file game.mem in the
   current directory, byte N standing for address N; the game's window exists while that file does. */
#include <fcntl.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

#define MEMORY "game.mem"

int FindWindow(const char *className, const char *caption)
{
	return access(MEMORY, F_OK) == 0;
}

int GetWindowThreadProcessId(int hwnd, int *id)
{
	*id = hwnd;
	return hwnd;
}

/* A handle is the memory file's descriptor plus one, so that 0 stays the failed handle. */
intptr_t OpenProcess(unsigned access, int inherit, unsigned pid)
{
	int fd = open(MEMORY, O_RDWR);
	return fd < 0 ? 0 : fd + 1;
}

int CloseHandle(intptr_t h)
{
	return h != 0 && close(h - 1) == 0;
}

/* Like the real call, a failed or short read leaves the buffer as it was. */
int ReadProcessMemory(intptr_t h, intptr_t address, unsigned char *buffer, unsigned size, intptr_t *done)
{
	unsigned char *read = malloc(size + 1);
	*done = h == 0 ? -1 : pread(h - 1, read, size, address);
	int ok = *done == (intptr_t)size;
	if (ok)
		memcpy(buffer, read, size);
	else
		*done = 0;
	free(read);
	return ok;
}

int WriteProcessMemory(intptr_t h, intptr_t address, unsigned char *buffer, unsigned size, intptr_t *done)
{
	*done = h == 0 ? -1 : pwrite(h - 1, buffer, size, address);
	int ok = *done == (intptr_t)size;
	if (!ok)
		*done = 0;
	return ok;
}

/* The rectangle's pointer was cut to 32 bits by the caller, so it is not read. */
int InvalidateRect(int hwnd, int rect, int erase)
{
	return 1;
}
