/* Stand-in for the programming cable's modem lines, not a real cable: a pseudo-terminal has no
 * modem lines, so Mono's SerialPort fails to open one. Loaded with LD_PRELOAD, this answers the
 * modem-line ioctls (TIOCMGET: no lines set) with success where the real call fails with ENOTTY,
 * and passes every other call through.
 * Build: gcc -shared -fPIC -o stubs/ptyline.so stubs/ptyline.c -ldl */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list ap;
    void *arg;
    int r;

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    r = real_ioctl(fd, request, arg);
    if (r == -1 && errno == ENOTTY && (request == TIOCMGET || request == TIOCMSET
            || request == TIOCMBIS || request == TIOCMBIC)) {
        if (request == TIOCMGET && arg)
            *(int *)arg = 0;
        return 0;
    }
    return r;
}
