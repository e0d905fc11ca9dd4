/* Stand-in for a serial port's modem lines on a pseudo terminal, preloaded with LD_PRELOAD: Mono's
   SerialPort.Open sets DTR and RTS with TIOCMGET/TIOCMBIS/TIOCMBIC, which a pty refuses with
   ENOTTY. Those requests report success here (TIOCMGET giving 0); every call goes to libc first. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
	static int (*real)(int, unsigned long, ...);
	va_list ap;
	va_start(ap, request);
	void *arg = va_arg(ap, void *);
	va_end(ap);
	if (!real) real = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
	int r = real(fd, request, arg);
	if (r < 0 && errno == ENOTTY && (request == TIOCMGET || request == TIOCMBIS || request == TIOCMBIC)) {
		if (request == TIOCMGET) *(int *)arg = 0;
		return 0;
	}
	return r;
}
