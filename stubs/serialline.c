/* Stand-in for the modem lines of a real serial port: a pseudo-terminal has none, and the kernel
 * answers their ioctls with ENOTTY, so Mono's SerialPort.Open fails on the stand-in of the Arduino.
 * Loaded with LD_PRELOAD, this library answers TIOCMGET, TIOCMSET, TIOCMBIS and TIOCMBIC with
 * success (and no lines set) when the real call fails with ENOTTY; every other call is untouched.
 * Build: gcc -shared -fPIC -o stubs/serialline.so stubs/serialline.c -ldl */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
	static int (*real_ioctl)(int, unsigned long, ...);
	va_list args;
	va_start(args, request);
	void *arg = va_arg(args, void *);
	va_end(args);
	if (!real_ioctl)
		real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
	int result = real_ioctl(fd, request, arg);
	if (result == -1 && errno == ENOTTY &&
	    (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC))
	{
		if (request == TIOCMGET)
			*(int *)arg = 0;
		return 0;
	}
	return result;
}
