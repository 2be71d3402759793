/* Stand-in for the system's URL handler that Process.Start(url) reaches on Windows.
 * Mono 6.8 here never hands a URL to xdg-open (it fails with "Cannot find the specified file"),
 * so this preload library catches Mono's look-up of the URL as a program and runs
 * "xdg-open URL" instead. Build: gcc -shared -fPIC -o openurl.so openurl.c -ldl
 * Use: LD_PRELOAD=/abs/path/openurl.so mono Program.exe ... (xdg-open from PATH; the one beside
 * this file writes each URL to $OPENURL_LOG and standard error). */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <string.h>
#include <unistd.h>
#include <sys/stat.h>

static const char *url_in(const char *path)
{
    const char *u = path ? strstr(path, "http:/") : NULL;
    return u ? u : (path ? strstr(path, "https:/") : NULL);
}

int access(const char *path, int mode)
{
    static int (*real)(const char *, int);
    if (url_in(path)) return 0;
    if (!real) real = dlsym(RTLD_NEXT, "access");
    return real(path, mode);
}

int stat(const char *path, struct stat *st)
{
    static int (*real)(const char *, struct stat *);
    if (url_in(path)) { memset(st, 0, sizeof *st); st->st_mode = S_IFREG | 0755; return 0; }
    if (!real) real = dlsym(RTLD_NEXT, "stat");
    return real(path, st);
}

int execve(const char *path, char *const argv[], char *const envp[])
{
    static int (*real)(const char *, char *const[], char *const[]);
    if (!real) real = dlsym(RTLD_NEXT, "execve");
    const char *u = url_in(path);
    if (u) {
        char url[4096];
        strncpy(url, u, sizeof url - 1); url[sizeof url - 1] = 0;
        char *p = strstr(url, ":/");
        if (p && p[2] != '/') memmove(p + 2, p + 1, strlen(p + 1) + 1), p[2] = '/';
        char *args[] = { "xdg-open", url, NULL };
        return execvpe("xdg-open", args, envp);
    }
    return real(path, argv, envp);
}
