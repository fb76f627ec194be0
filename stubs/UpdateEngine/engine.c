/*
 * Stand-in for the updater engine's native library (outside code of another program), with the
 * functions PELVOVANUpdate binds. A folder of this machine plays the update source: the folder
 * the MITEVEL_UPDATE_SOURCE setting names, else UpdateSource beside this library. Its file
 * updates.lst names one update file of the folder per line; an update is available until it is
 * installed. DownloadSoftware copies the available updates into the source's "downloaded"
 * folder, InstallSoftware runs each downloaded update with sh and records it in
 * downloaded/installed.lst. CancelSSUAPI stops a download that runs or the next one to start.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <libgen.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

#define S_OK 0x00000000u
#define E_FAIL 0x80004005u
#define E_VU_INTERNETNOTAVAILABLE 0x801E0080u
#define E_VU_CANCELDOWNLOAD 0x801E008Du
#define STATUS_PATCH 0x00000001

static volatile int cancelled;

static void source_dir(char *dir, size_t size)
{
    const char *env = getenv("MITEVEL_UPDATE_SOURCE");
    Dl_info info;
    if (env && *env)
        snprintf(dir, size, "%s", env);
    else if (dladdr((void *)source_dir, &info) && info.dli_fname)
    {
        char *copy = strdup(info.dli_fname);
        snprintf(dir, size, "%s/UpdateSource", dirname(copy));
        free(copy);
    }
    else
        snprintf(dir, size, "UpdateSource");
}

/* Whether the line is in the list file. */
static int listed(const char *list, const char *name)
{
    char line[1024];
    int found = 0;
    FILE *f = fopen(list, "r");
    while (f && !found && fgets(line, sizeof line, f))
        found = strcmp(strtok(line, "\r\n") ? line : "", name) == 0;
    if (f)
        fclose(f);
    return found;
}

/* Calls each(dir, update) for every listed update not yet installed; returns how many there
 * are, or -1 when the source cannot be read. Stops early when each returns nonzero. */
static int for_each_available(int (*each)(const char *, const char *))
{
    char dir[4096], list[4200], installed[4200], line[1024];
    source_dir(dir, sizeof dir);
    snprintf(list, sizeof list, "%s/updates.lst", dir);
    snprintf(installed, sizeof installed, "%s/downloaded/installed.lst", dir);
    FILE *f = fopen(list, "r");
    if (!f)
        return -1;
    int count = 0;
    while (fgets(line, sizeof line, f))
    {
        char *name = strtok(line, "\r\n");
        if (!name || !*name || listed(installed, name))
            continue;
        count++;
        if (each && each(dir, name))
            break;
    }
    fclose(f);
    return count;
}

uint32_t GetUpdateAvailableStatus(const uint16_t *app, int mandatory, int *status, uint16_t *buffer, int *size, int *notifyDUN, int *needReboot)
{
    int count = for_each_available(NULL);
    *status = count > 0 ? STATUS_PATCH : 0;
    *size = 0;
    *notifyDUN = *needReboot = 0;
    return count < 0 ? E_VU_INTERNETNOTAVAILABLE : S_OK;
}

int IsMachineInfoUptodate(int *uptodate)
{
    int count = for_each_available(NULL);
    *uptodate = count == 0;
    return count < 0 ? (int)E_VU_INTERNETNOTAVAILABLE : (int)S_OK;
}

static int copy_failed;

static int download(const char *dir, const char *name)
{
    char from[4200], to[4200], buf[65536];
    size_t n;
    snprintf(from, sizeof from, "%s/%s", dir, name);
    snprintf(to, sizeof to, "%s/downloaded", dir);
    mkdir(to, 0755);
    snprintf(to, sizeof to, "%s/downloaded/%s", dir, name);
    FILE *in = fopen(from, "rb"), *out = in ? fopen(to, "wb") : NULL;
    copy_failed = !out;
    while (out && !cancelled && (n = fread(buf, 1, sizeof buf, in)) > 0)
        copy_failed |= fwrite(buf, 1, n, out) != n;
    if (in)
        fclose(in);
    if (out)
        fclose(out);
    if (cancelled)
        remove(to);
    return copy_failed || cancelled;
}

int DownloadSoftware(const uint16_t *app)
{
    copy_failed = 0;
    int count = cancelled ? 0 : for_each_available(download);
    uint32_t result = cancelled ? E_VU_CANCELDOWNLOAD : count < 0 || copy_failed ? E_FAIL : S_OK;
    cancelled = 0;
    return (int)result;
}

static int install_failed;

static int install(const char *dir, const char *name)
{
    char path[4200], cmd[8600], list[4200];
    snprintf(path, sizeof path, "%s/downloaded/%s", dir, name);
    snprintf(cmd, sizeof cmd, "sh \"%s\"", path);
    struct stat st;
    if (stat(path, &st) != 0 || system(cmd) != 0)
    {
        install_failed = 1;
        return 0;
    }
    snprintf(list, sizeof list, "%s/downloaded/installed.lst", dir);
    FILE *f = fopen(list, "a");
    if (f)
    {
        fprintf(f, "%s\n", name);
        fclose(f);
    }
    return 0;
}

uint32_t InstallSoftware(const uint16_t *app, const uint16_t *startPath, const uint16_t *startOption)
{
    install_failed = 0;
    int count = for_each_available(install);
    return count < 0 || install_failed ? E_FAIL : S_OK;
}

int CancelSSUAPI(const uint16_t *app)
{
    cancelled = 1;
    return 0;
}
