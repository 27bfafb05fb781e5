/*
 * Stand-in for the few Windows kernel32 functions that the C# code imports (LoadLibraryW,
 * LoadLibraryExW, GetProcAddress, FreeLibrary), built as libkernel32.so so that Mono finds it
 * for DllImport("kernel32"). It works over dlopen/dlsym/dlclose; failures set errno, which
 * Marshal.GetLastWin32Error reports under Mono.
 */
#include <dlfcn.h>
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

/* Each handle that dlopen gave out, with the load references it still holds. */
struct loaded { void *handle; int refs; struct loaded *next; };
static struct loaded *loaded_list;

static char *utf16_to_utf8(const uint16_t *w)
{
    size_t n = 0, i = 0;
    while (w[n]) n++;
    char *s = malloc(n * 4 + 1);
    char *p = s;
    for (i = 0; i < n; i++) {
        uint32_t c = w[i];
        if (c >= 0xD800 && c < 0xDC00 && w[i + 1] >= 0xDC00 && w[i + 1] < 0xE000) {
            c = 0x10000 + ((c - 0xD800) << 10) + (w[++i] - 0xDC00);
        }
        if (c < 0x80) *p++ = (char)c;
        else if (c < 0x800) { *p++ = 0xC0 | (c >> 6); *p++ = 0x80 | (c & 0x3F); }
        else if (c < 0x10000) { *p++ = 0xE0 | (c >> 12); *p++ = 0x80 | ((c >> 6) & 0x3F); *p++ = 0x80 | (c & 0x3F); }
        else { *p++ = 0xF0 | (c >> 18); *p++ = 0x80 | ((c >> 12) & 0x3F); *p++ = 0x80 | ((c >> 6) & 0x3F); *p++ = 0x80 | (c & 0x3F); }
    }
    *p = 0;
    return s;
}

static void *load_utf8(const char *path)
{
    void *h = dlopen(path, RTLD_NOW | RTLD_LOCAL);
    if (!h && !strchr(path, '/')) {
        /* A bare file name is also looked for in the current folder, as Windows does. */
        char local[4096];
        snprintf(local, sizeof local, "./%s", path);
        h = dlopen(local, RTLD_NOW | RTLD_LOCAL);
    }
    if (!h) { errno = ENOENT; return NULL; }
    struct loaded *l;
    for (l = loaded_list; l; l = l->next) {
        if (l->handle == h) { l->refs++; return h; }
    }
    l = malloc(sizeof *l);
    l->handle = h; l->refs = 1; l->next = loaded_list;
    loaded_list = l;
    return h;
}

void *LoadLibraryW(const uint16_t *fileName)
{
    if (!fileName) { errno = EINVAL; return NULL; }
    char *path = utf16_to_utf8(fileName);
    void *h = load_utf8(path);
    free(path);
    return h;
}

void *LoadLibraryExW(const uint16_t *fileName, void *file, uint32_t flags)
{
    (void)file; (void)flags;
    return LoadLibraryW(fileName);
}

void *GetProcAddress(void *module, const char *procName)
{
    void *f = module ? dlsym(module, procName) : NULL;
    if (!f) errno = ENOENT;
    return f;
}

int FreeLibrary(void *module)
{
    struct loaded **pl;
    for (pl = &loaded_list; *pl; pl = &(*pl)->next) {
        struct loaded *l = *pl;
        if (l->handle != module) continue;
        dlclose(module);
        if (--l->refs == 0) { *pl = l->next; free(l); }
        return 1;
    }
    errno = EINVAL;
    return 0;
}
