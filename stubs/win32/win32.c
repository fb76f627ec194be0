/*
 * Stand-in for the Windows system libraries (kernel32, gdi32) that running jobs of the suite
 * reach through [DllImport]. Each function keeps the signature the code declares and does the
 * real thing on this machine: the power supply state from the system's power-supply folder
 * (/sys/class/power_supply, or the folder the MITEVEL_POWER_SUPPLY setting names), free space
 * from the file system, INI files read and written, libraries loaded with the system loader,
 * the display's pixels per inch from the X display, and (user32) a window found by its title
 * and a message posted to it through the X display, in the form the runtime's window system
 * takes posted messages in. Mono sends kernel32, gdi32 and user32 here through the <dllmap>
 * entries of the programs' configs.
 *
 * Windows also knows a process by its program's name, where the kernel here names every
 * program the runtime runs "mono-sgen". Preloaded into the runtime (LD_PRELOAD, as the start
 * commands do), this library answers the runtime's question for a process's file with the
 * program that process runs, so that the suite's programs find each other by name.
 */
#define _GNU_SOURCE
#include <ctype.h>
#include <dirent.h>
#include <dlfcn.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/statvfs.h>
#include <unistd.h>

/* The program a runtime process runs: the first argument ending in ".exe" when the process is
 * "mono ...", copied without its folder and extension; 0 when it is no such process. */
static int program_of(const char *pid, char *name, size_t size)
{
    char path[64], cmdline[8192];
    snprintf(path, sizeof path, "/proc/%s/cmdline", pid);
    FILE *f = fopen(path, "rb");
    size_t n = f ? fread(cmdline, 1, sizeof cmdline - 1, f) : 0;
    if (f)
        fclose(f);
    cmdline[n] = 0;
    const char *argv0 = strrchr(cmdline, '/') ? strrchr(cmdline, '/') + 1 : cmdline;
    if (strncmp(argv0, "mono", 4) != 0)
        return 0;
    for (const char *arg = cmdline + strlen(cmdline) + 1; arg < cmdline + n; arg += strlen(arg) + 1)
    {
        size_t len = strlen(arg);
        if (len > 4 && strcasecmp(arg + len - 4, ".exe") == 0)
        {
            const char *base = strrchr(arg, '/') ? strrchr(arg, '/') + 1 : arg;
            snprintf(name, size, "%.*s", (int)(arg + len - 4 - base), base);
            return 1;
        }
    }
    return 0;
}

/* The runtime knows a process by the file its /proc/<pid>/exe link names: for another runtime
 * process that is the program it runs. A process's own link stays true, as the runtime starts
 * programs with the file it names. */
ssize_t readlink(const char *path, char *buf, size_t size)
{
    static ssize_t (*real)(const char *, char *, size_t);
    char pid[32], name[256];
    if (!real)
        real = (ssize_t (*)(const char *, char *, size_t))dlsym(RTLD_NEXT, "readlink");
    ssize_t n = real(path, buf, size);
    if (n > 0 && sscanf(path, "/proc/%31[0-9]/exe", pid) == 1 && strcmp(path + 6 + strlen(pid), "/exe") == 0
        && atoi(pid) != getpid() && program_of(pid, name, sizeof name))
    {
        n = snprintf(buf, size, "%s", name);
        n = n < (ssize_t)size ? n : (ssize_t)size;
    }
    return n;
}

typedef struct
{
    uint8_t ACLineStatus;
    uint8_t BatteryFlag;
    uint8_t BatteryLifePercent;
    uint8_t SystemStatusFlag;
    uint32_t BatteryLifeTime;
    uint32_t BatteryFullLifeTime;
} SYSTEM_POWER_STATUS;

/* Backslashes of Windows paths become slashes. */
static char *unix_path(const char *path)
{
    char *p = strdup(path ? path : "");
    for (char *c = p; *c; c++)
        if (*c == '\\')
            *c = '/';
    return p;
}

static int read_line(const char *dir, const char *entry, const char *name, char *buf, size_t size)
{
    char path[4096];
    snprintf(path, sizeof path, "%s/%s/%s", dir, entry, name);
    FILE *f = fopen(path, "r");
    if (!f)
        return 0;
    int ok = fgets(buf, (int)size, f) != NULL;
    fclose(f);
    buf[strcspn(buf, "\r\n")] = 0;
    return ok;
}

/* AC online or not (255 when the system names no mains supply and has a battery), the first
 * battery's charge and state (BatteryFlag 128 when there is none). */
int GetSystemPowerStatus(SYSTEM_POWER_STATUS *status)
{
    const char *dir = getenv("MITEVEL_POWER_SUPPLY");
    if (!dir || !*dir)
        dir = "/sys/class/power_supply";
    int mains = -1, battery = 0;
    char type[64], value[64];
    memset(status, 0, sizeof *status);
    status->BatteryFlag = 128;
    status->BatteryLifePercent = 255;
    status->BatteryLifeTime = status->BatteryFullLifeTime = 0xFFFFFFFFu;
    DIR *d = opendir(dir);
    struct dirent *e;
    while (d && (e = readdir(d)) != NULL)
    {
        if (e->d_name[0] == '.' || !read_line(dir, e->d_name, "type", type, sizeof type))
            continue;
        if (strcmp(type, "Mains") == 0 && read_line(dir, e->d_name, "online", value, sizeof value))
            mains = mains == 1 ? 1 : atoi(value) != 0;
        else if (strcmp(type, "Battery") == 0 && !battery && read_line(dir, e->d_name, "capacity", value, sizeof value))
        {
            int percent = atoi(value);
            battery = 1;
            status->BatteryLifePercent = (uint8_t)percent;
            status->BatteryFlag = percent > 66 ? 1 : percent < 5 ? 4 : percent < 33 ? 2 : 0;
            if (read_line(dir, e->d_name, "status", value, sizeof value) && strcmp(value, "Charging") == 0)
                status->BatteryFlag |= 8;
        }
    }
    if (d)
        closedir(d);
    status->ACLineStatus = mains >= 0 ? (uint8_t)mains : battery ? 255 : 1;
    return 1;
}

/* The free space of the file system that holds the place: the path, or the nearest folder above
 * it that exists (a Windows drive root such as "C:\" is the root here). */
int GetDiskFreeSpaceEx(const char *dir, uint64_t *freeAvailable, uint64_t *total, uint64_t *totalFree)
{
    char *p = unix_path(dir);
    struct statvfs s;
    int ok;
    while (!(ok = statvfs(*p ? p : "/", &s) == 0) && *p)
    {
        char *slash = strrchr(p, '/');
        if (slash)
            *slash = 0;
        else
            *p = 0;
    }
    free(p);
    if (!ok)
        return 0;
    if (freeAvailable)
        *freeAvailable = (uint64_t)s.f_bavail * s.f_frsize;
    if (total)
        *total = (uint64_t)s.f_blocks * s.f_frsize;
    if (totalFree)
        *totalFree = (uint64_t)s.f_bfree * s.f_frsize;
    return 1;
}

void *LoadLibrary(const char *file)
{
    char *p = unix_path(file);
    void *h = dlopen(p, RTLD_NOW | RTLD_LOCAL);
    free(p);
    return h;
}

void *GetProcAddress(void *module, const char *name)
{
    return module ? dlsym(module, name) : NULL;
}

int FreeLibrary(void *module)
{
    return module && dlclose(module) == 0;
}

/* Pixels per inch of the X display (LOGPIXELSX 88, LOGPIXELSY 90); 96 without a display. */
int GetDeviceCaps(void *hdc, int index)
{
    int dpi = 96;
    if (index != 88 && index != 90)
        return 0;
    void *x11 = dlopen("libX11.so.6", RTLD_NOW | RTLD_LOCAL);
    if (!x11)
        return dpi;
    void *(*open)(const char *) = (void *(*)(const char *))dlsym(x11, "XOpenDisplay");
    int (*pixels)(void *, int) = (int (*)(void *, int))dlsym(x11, index == 88 ? "XDisplayWidth" : "XDisplayHeight");
    int (*mm)(void *, int) = (int (*)(void *, int))dlsym(x11, index == 88 ? "XDisplayWidthMM" : "XDisplayHeightMM");
    int (*close)(void *) = (int (*)(void *))dlsym(x11, "XCloseDisplay");
    void *display = open && pixels && mm && close ? open(NULL) : NULL;
    if (display)
    {
        int millimetres = mm(display, 0);
        if (millimetres > 0)
            dpi = (int)(pixels(display, 0) * 25.4 / millimetres + 0.5);
        close(display);
    }
    dlclose(x11);
    return dpi;
}

/* The X library's calls, bound at run time; 0 where there is no X library or display. */
typedef struct
{
    int type;
    unsigned long serial;
    int send_event;
    void *display;
    unsigned long window;
    unsigned long message_type;
    int format;
    long data[5];
    long pad[14];
} x_client_message;

static void *x_display(void **lib)
{
    *lib = dlopen("libX11.so.6", RTLD_NOW | RTLD_LOCAL);
    void *(*open)(const char *) = *lib ? (void *(*)(const char *))dlsym(*lib, "XOpenDisplay") : NULL;
    void *display = open ? open(NULL) : NULL;
    if (!display && *lib)
        dlclose(*lib);
    return display;
}

static void x_close(void *lib, void *display)
{
    ((int (*)(void *))dlsym(lib, "XCloseDisplay"))(display);
    dlclose(lib);
}

/* Depth first below window: the first window whose name is title (any case). */
static unsigned long x_find(void *lib, void *display, unsigned long window, const char *title)
{
    int (*fetch)(void *, unsigned long, char **) = (int (*)(void *, unsigned long, char **))dlsym(lib, "XFetchName");
    int (*query)(void *, unsigned long, unsigned long *, unsigned long *, unsigned long **, unsigned int *) =
        (int (*)(void *, unsigned long, unsigned long *, unsigned long *, unsigned long **, unsigned int *))dlsym(lib, "XQueryTree");
    int (*xfree)(void *) = (int (*)(void *))dlsym(lib, "XFree");
    char *name = NULL;
    unsigned long root, parent, found = 0, *children = NULL;
    unsigned int count = 0;
    if (fetch(display, window, &name) && name)
    {
        found = strcasecmp(name, title) == 0 ? window : 0;
        xfree(name);
    }
    if (query(display, window, &root, &parent, &children, &count))
    {
        /* A titled window's first child is the one the window system knows the form by. */
        if (found && count > 0)
            found = children[0];
        for (unsigned int i = 0; !found && i < count; i++)
            found = x_find(lib, display, children[i], title);
        if (children)
            xfree(children);
    }
    return found;
}

int FindWindow(const char *className, const char *windowName)
{
    void *lib, *display = x_display(&lib);
    if (!display || !windowName)
        return 0;
    unsigned long root = ((unsigned long (*)(void *))dlsym(lib, "XDefaultRootWindow"))(display);
    unsigned long found = x_find(lib, display, root, windowName);
    x_close(lib, display);
    return (int)found;
}

int PostMessage(int hWnd, int msg, int wParam, int lParam)
{
    void *lib, *display = x_display(&lib);
    if (!display)
        return 0;
    x_client_message event;
    memset(&event, 0, sizeof event);
    event.type = 33; /* ClientMessage */
    event.window = (unsigned long)(unsigned int)hWnd;
    event.message_type = ((unsigned long (*)(void *, const char *, int))dlsym(lib, "XInternAtom"))(display, "_SWF_PostMessageAtom", 0);
    event.format = 32;
    event.data[0] = (long)(unsigned int)hWnd;
    event.data[1] = msg;
    event.data[2] = wParam;
    event.data[3] = lParam;
    int sent = ((int (*)(void *, unsigned long, int, long, void *))dlsym(lib, "XSendEvent"))(display, event.window, 0, 0, &event);
    /* Windows queues a posted message before the poster's next one; here the runtime's own
     * queue would overtake it, so the window gets a moment to take it first. */
    ((int (*)(void *, int))dlsym(lib, "XSync"))(display, 0);
    x_close(lib, display);
    usleep(1000000);
    return sent != 0;
}

/* The INI file's lines, with the line range of a section and of a key in it. */
typedef struct
{
    char **lines;
    int count;
} ini_file;

static void ini_load(const char *file, ini_file *ini)
{
    char *p = unix_path(file), buf[4096];
    FILE *f = fopen(p, "r");
    free(p);
    ini->lines = NULL;
    ini->count = 0;
    while (f && fgets(buf, sizeof buf, f))
    {
        buf[strcspn(buf, "\r\n")] = 0;
        ini->lines = realloc(ini->lines, sizeof(char *) * (ini->count + 1));
        ini->lines[ini->count++] = strdup(buf);
    }
    if (f)
        fclose(f);
}

static const char *trim(const char *s, size_t *len)
{
    while (isspace((unsigned char)*s))
        s++;
    *len = strlen(s);
    while (*len && isspace((unsigned char)s[*len - 1]))
        (*len)--;
    return s;
}

/* Index of the line "[section]", or -1. */
static int ini_section(const ini_file *ini, const char *section)
{
    for (int i = 0; i < ini->count; i++)
    {
        size_t n;
        const char *s = trim(ini->lines[i], &n);
        if (n >= 2 && s[0] == '[' && s[n - 1] == ']' && n - 2 == strlen(section) && strncasecmp(s + 1, section, n - 2) == 0)
            return i;
    }
    return -1;
}

/* Index of the first line after the section's lines. */
static int ini_section_end(const ini_file *ini, int start)
{
    int i = start + 1;
    while (i < ini->count && ini->lines[i][strspn(ini->lines[i], " \t")] != '[')
        i++;
    return i;
}

/* Index of the line "key=..." in the section, or -1; value points after the '='. */
static int ini_key(const ini_file *ini, int start, const char *key, const char **value)
{
    for (int i = start + 1; i < ini_section_end(ini, start); i++)
    {
        char *eq = strchr(ini->lines[i], '=');
        size_t n;
        const char *k = eq ? trim(ini->lines[i], &n) : NULL;
        if (k && (size_t)(eq - k) >= strlen(key))
        {
            size_t klen = (size_t)(eq - k);
            while (klen && isspace((unsigned char)k[klen - 1]))
                klen--;
            if (klen == strlen(key) && strncasecmp(k, key, klen) == 0)
            {
                *value = eq + 1;
                return i;
            }
        }
    }
    return -1;
}

static void ini_free(ini_file *ini)
{
    for (int i = 0; i < ini->count; i++)
        free(ini->lines[i]);
    free(ini->lines);
}

/* Copies the key's value (or def) into the buffer; returns the number of characters copied. */
int GetPrivateProfileString(const char *section, const char *key, const char *def, char *buf, int size, const char *file)
{
    ini_file ini;
    const char *value = def ? def : "";
    size_t n;
    ini_load(file, &ini);
    int s = section ? ini_section(&ini, section) : -1;
    if (s >= 0 && key && ini_key(&ini, s, key, &value) >= 0)
        value = trim(value, &n);
    n = strlen(value);
    while (n && isspace((unsigned char)value[n - 1]))
        n--;
    if (size > 0)
    {
        if ((int)n > size - 1)
            n = (size_t)(size - 1);
        memcpy(buf, value, n);
        buf[n] = 0;
    }
    ini_free(&ini);
    return (int)n;
}

/* Sets key=val in the section (adding either), removes the key when val is null and the
 * section when key is null; returns nonzero when the file was written. */
long long WritePrivateProfileString(const char *section, const char *key, const char *val, const char *file)
{
    ini_file ini;
    const char *old;
    char line[4096];
    ini_load(file, &ini);
    int s = ini_section(&ini, section);
    if (s < 0 && key && val)
    {
        snprintf(line, sizeof line, "[%s]", section);
        ini.lines = realloc(ini.lines, sizeof(char *) * (ini.count + 1));
        ini.lines[ini.count++] = strdup(line);
        s = ini.count - 1;
    }
    if (s >= 0)
    {
        int from = s, to = ini_section_end(&ini, s), k = key ? ini_key(&ini, s, key, &old) : -1;
        if (key && val)
        {
            snprintf(line, sizeof line, "%s=%s", key, val);
            if (k < 0)
            {
                ini.lines = realloc(ini.lines, sizeof(char *) * (ini.count + 1));
                memmove(ini.lines + to + 1, ini.lines + to, sizeof(char *) * (ini.count - to));
                ini.count++;
                k = to;
            }
            else
                free(ini.lines[k]);
            ini.lines[k] = strdup(line);
        }
        else
        {
            if (key)
            {
                from = k;
                to = k + 1;
            }
            if (from >= 0)
            {
                for (int i = from; i < to; i++)
                    free(ini.lines[i]);
                memmove(ini.lines + from, ini.lines + to, sizeof(char *) * (ini.count - to));
                ini.count -= to - from;
            }
        }
    }
    char *p = unix_path(file);
    FILE *f = fopen(p, "w");
    free(p);
    for (int i = 0; f && i < ini.count; i++)
        fprintf(f, "%s\n", ini.lines[i]);
    ini_free(&ini);
    return f && fclose(f) == 0;
}
