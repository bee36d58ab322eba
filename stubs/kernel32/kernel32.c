/*
 * Stand-in for the Windows file-mapping calls that Module1 declares from kernel32.dll
 * (CreateFileW, GetFileSize, CreateFileMappingW, MapViewOfFile, UnmapViewOfFile, CloseHandle,
 * GetLastError), which Linux lacks. It does the real work with POSIX calls: open, size, map
 * read-only, unmap, close and the last error. Mono finds it through the dllmap in the program's
 * configuration file (App.config).
 */
#include <errno.h>
#include <fcntl.h>
#include <stdint.h>
#include <stdlib.h>
#include <sys/mman.h>
#include <sys/stat.h>
#include <unistd.h>

#define INVALID_HANDLE_VALUE ((void *)(intptr_t)-1)
#define ERROR_FILE_NOT_FOUND 2
#define ERROR_ACCESS_DENIED 5
#define ERROR_INVALID_HANDLE 6
#define ERROR_NOT_ENOUGH_MEMORY 8
#define ERROR_FILE_INVALID 1006

/* A handle is one of these: a file, or a mapping of one. */
typedef struct handle {
    int fd;
    int is_mapping;
    off_t size;
} handle;

/* A mapped view remembers its length for munmap. */
typedef struct view {
    void *address;
    size_t length;
    struct view *next;
} view;

static __thread uint32_t last_error;
static view *views;

static void set_error_from_errno(void)
{
    switch (errno) {
    case ENOENT: case ENOTDIR: last_error = ERROR_FILE_NOT_FOUND; break;
    case EACCES: case EPERM: last_error = ERROR_ACCESS_DENIED; break;
    case ENOMEM: last_error = ERROR_NOT_ENOUGH_MEMORY; break;
    default: last_error = (uint32_t)errno; break;
    }
}

uint32_t GetLastError(void)
{
    return last_error;
}

/* fileName is UTF-16; access and sharing are read-only here, as the browser only reads. */
void *CreateFileW(const uint16_t *fileName, uint32_t desiredAccess, uint32_t shareMode, void *securityAttributes,
                  uint32_t creationDisposition, uint32_t flagsAndAttributes, void *templateFile)
{
    char path[4096];
    size_t n = 0;
    const uint16_t *p;
    handle *h;
    int fd;

    for (p = fileName; *p && n < sizeof(path) - 4; p++) {
        uint32_t c = *p;
        if (c >= 0xD800 && c < 0xDC00 && p[1] >= 0xDC00 && p[1] < 0xE000) {
            c = 0x10000 + ((c - 0xD800) << 10) + (p[1] - 0xDC00);
            p++;
        }
        if (c < 0x80) {
            path[n++] = (char)c;
        } else if (c < 0x800) {
            path[n++] = (char)(0xC0 | (c >> 6));
            path[n++] = (char)(0x80 | (c & 0x3F));
        } else if (c < 0x10000) {
            path[n++] = (char)(0xE0 | (c >> 12));
            path[n++] = (char)(0x80 | ((c >> 6) & 0x3F));
            path[n++] = (char)(0x80 | (c & 0x3F));
        } else {
            path[n++] = (char)(0xF0 | (c >> 18));
            path[n++] = (char)(0x80 | ((c >> 12) & 0x3F));
            path[n++] = (char)(0x80 | ((c >> 6) & 0x3F));
            path[n++] = (char)(0x80 | (c & 0x3F));
        }
    }
    path[n] = 0;

    fd = open(path, O_RDONLY);
    if (fd < 0) {
        set_error_from_errno();
        return INVALID_HANDLE_VALUE;
    }
    h = calloc(1, sizeof(handle));
    h->fd = fd;
    last_error = 0;
    return h;
}

uint32_t GetFileSize(void *file, uint32_t *fileSizeHigh)
{
    struct stat st;
    handle *h = file;

    if (h == NULL || h == INVALID_HANDLE_VALUE || fstat(h->fd, &st) != 0) {
        last_error = ERROR_INVALID_HANDLE;
        return 0xFFFFFFFF;
    }
    if (fileSizeHigh)
        *fileSizeHigh = (uint32_t)((uint64_t)st.st_size >> 32);
    last_error = 0;
    return (uint32_t)st.st_size;
}

/* The mapping covers the whole file; an empty file cannot be mapped. */
void *CreateFileMappingW(void *file, void *attributes, uint32_t protect, uint32_t maximumSizeHigh,
                         uint32_t maximumSizeLow, const uint16_t *name)
{
    struct stat st;
    handle *h = file, *m;

    if (h == NULL || h == INVALID_HANDLE_VALUE || h->is_mapping || fstat(h->fd, &st) != 0) {
        last_error = ERROR_INVALID_HANDLE;
        return NULL;
    }
    if (st.st_size == 0) {
        last_error = ERROR_FILE_INVALID;
        return NULL;
    }
    m = calloc(1, sizeof(handle));
    m->fd = dup(h->fd);
    m->is_mapping = 1;
    m->size = st.st_size;
    last_error = 0;
    return m;
}

void *MapViewOfFile(void *fileMapping, uint32_t desiredAccess, uint32_t fileOffsetHigh, uint32_t fileOffsetLow,
                    uint64_t bytesToMap)
{
    handle *m = fileMapping;
    off_t offset = ((off_t)fileOffsetHigh << 32) | fileOffsetLow;
    size_t length;
    void *address;
    view *v;

    if (m == NULL || !m->is_mapping || offset >= m->size) {
        last_error = ERROR_INVALID_HANDLE;
        return NULL;
    }
    length = bytesToMap ? (size_t)bytesToMap : (size_t)(m->size - offset);
    address = mmap(NULL, length, PROT_READ, MAP_PRIVATE, m->fd, offset);
    if (address == MAP_FAILED) {
        set_error_from_errno();
        return NULL;
    }
    v = malloc(sizeof(view));
    v->address = address;
    v->length = length;
    v->next = views;
    views = v;
    last_error = 0;
    return address;
}

int UnmapViewOfFile(void *baseAddress)
{
    view **link, *v;

    for (link = &views; (v = *link) != NULL; link = &v->next) {
        if (v->address == baseAddress) {
            *link = v->next;
            munmap(v->address, v->length);
            free(v);
            last_error = 0;
            return 1;
        }
    }
    last_error = ERROR_INVALID_HANDLE;
    return 0;
}

int CloseHandle(void *object)
{
    handle *h = object;

    if (h == NULL || h == INVALID_HANDLE_VALUE) {
        last_error = ERROR_INVALID_HANDLE;
        return 0;
    }
    close(h->fd);
    free(h);
    last_error = 0;
    return 1;
}
