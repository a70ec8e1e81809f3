/* Stand-in for the game program. Its process name is the one that BWScanner.getNick(0) and
   redraw look up, and it maps the file battle.snp (made in its current directory) at 0x10000000,
   where getNick(0) finds that module's base. It prints "ready" once mapped and waits until ended. */
#define _GNU_SOURCE
#include <fcntl.h>
#include <stdio.h>
#include <sys/mman.h>
#include <unistd.h>

int main(void)
{
	int fd = open("battle.snp", O_RDWR | O_CREAT, 0644);
	if (fd < 0 || ftruncate(fd, 4096) != 0
	    || mmap((void *)0x10000000, 4096, PROT_READ, MAP_SHARED | MAP_FIXED_NOREPLACE, fd, 0) == MAP_FAILED) {
		perror("battle.snp");
		return 1;
	}
	puts("ready");
	fflush(stdout);
	pause();
	return 0;
}
