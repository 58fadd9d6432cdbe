/*
 * Stand-in for the Windows kernel32 INI-file functions GetPrivateProfileString and
 * WritePrivateProfileString, for Mono on Linux (mapped with <dllmap dll="kernel32" ...>).
 * They work for real on the INI file: strings arrive as UTF-8 char* (Mono's default marshalling),
 * '\' in the path is read as '/', and missing folders are created when writing.
 * Sections and keys match case-insensitively (ASCII); lines are "[section]" and "key=value";
 * comments (';') and blank lines are kept when the file is rewritten.
 */
#include <ctype.h>
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>
#include <unistd.h>

typedef struct {
    char **lines;
    size_t count;
    size_t cap;
} LineList;

static char *dup_range(const char *s, size_t n)
{
    char *r = malloc(n + 1);
    if (r) {
        memcpy(r, s, n);
        r[n] = '\0';
    }
    return r;
}

static char *unix_path(const char *path)
{
    char *p = strdup(path);
    if (p)
        for (char *c = p; *c; c++)
            if (*c == '\\')
                *c = '/';
    return p;
}

static int add_line(LineList *list, char *line)
{
    if (!line)
        return -1;
    if (list->count == list->cap) {
        size_t cap = list->cap ? list->cap * 2 : 32;
        char **lines = realloc(list->lines, cap * sizeof(char *));
        if (!lines) {
            free(line);
            return -1;
        }
        list->lines = lines;
        list->cap = cap;
    }
    list->lines[list->count++] = line;
    return 0;
}

static void free_lines(LineList *list)
{
    for (size_t i = 0; i < list->count; i++)
        free(list->lines[i]);
    free(list->lines);
}

/* Reads the file into lines without their "\n" or "\r\n". A missing file gives no lines. */
static int read_lines(const char *path, LineList *list)
{
    memset(list, 0, sizeof(*list));
    FILE *f = fopen(path, "rb");
    if (!f)
        return errno == ENOENT ? 0 : -1;
    char *buf = NULL;
    size_t bufcap = 0;
    ssize_t n;
    while ((n = getline(&buf, &bufcap, f)) >= 0) {
        while (n > 0 && (buf[n - 1] == '\n' || buf[n - 1] == '\r'))
            n--;
        if (add_line(list, dup_range(buf, (size_t)n)) != 0) {
            free(buf);
            fclose(f);
            return -1;
        }
    }
    free(buf);
    fclose(f);
    /* A UTF-8 byte order mark is not part of the first line. */
    if (list->count > 0 && memcmp(list->lines[0], "\xEF\xBB\xBF", 3) == 0)
        memmove(list->lines[0], list->lines[0] + 3, strlen(list->lines[0] + 3) + 1);
    return 0;
}

static const char *skip_space(const char *s)
{
    while (*s && isspace((unsigned char)*s))
        s++;
    return s;
}

static size_t trimmed_len(const char *s, size_t n)
{
    while (n > 0 && isspace((unsigned char)s[n - 1]))
        n--;
    return n;
}

/* If the line is "[name]", returns the name (trimmed) through name and len. */
static int section_of(const char *line, const char **name, size_t *len)
{
    const char *s = skip_space(line);
    if (*s != '[')
        return 0;
    const char *end = strchr(s, ']');
    if (!end)
        return 0;
    s = skip_space(s + 1);
    *name = s;
    *len = end > s ? trimmed_len(s, (size_t)(end - s)) : 0;
    return 1;
}

/* If the line is "key=value", returns the key (trimmed) and where the value starts. */
static int key_of(const char *line, const char **key, size_t *len, const char **value)
{
    const char *s = skip_space(line);
    if (*s == ';' || *s == '#' || *s == '[')
        return 0;
    const char *eq = strchr(s, '=');
    if (!eq)
        return 0;
    *key = s;
    *len = trimmed_len(s, (size_t)(eq - s));
    *value = eq + 1;
    return 1;
}

static int same_name(const char *a, size_t alen, const char *b)
{
    return strlen(b) == alen && strncasecmp(a, b, alen) == 0;
}

/* Index of the "[section]" line, or -1. */
static long find_section(const LineList *list, const char *section)
{
    const char *name;
    size_t len;
    for (size_t i = 0; i < list->count; i++)
        if (section_of(list->lines[i], &name, &len) && same_name(name, len, section))
            return (long)i;
    return -1;
}

/* Index just past the last line of the section that starts at line `start`. */
static size_t section_end(const LineList *list, size_t start)
{
    const char *name;
    size_t len;
    size_t i = start + 1;
    while (i < list->count && !section_of(list->lines[i], &name, &len))
        i++;
    return i;
}

/* Copies n bytes of src into dst of the given size, cutting at a UTF-8 character boundary
 * and terminating; returns the bytes copied, or size - 1 when src was cut (as Windows does). */
static size_t copy_out(char *dst, size_t size, const char *src, size_t n)
{
    if (size == 0)
        return 0;
    size_t full = n;
    if (n > size - 1) {
        n = size - 1;
        while (n > 0 && ((unsigned char)src[n] & 0xC0) == 0x80)
            n--;
    }
    memcpy(dst, src, n);
    dst[n] = '\0';
    return n < full ? size - 1 : n;
}

/* Appends a name list entry ("a\0b\0...\0\0") while it fits; returns 0 when it did not fit. */
static int append_name(char *dst, size_t size, size_t *used, const char *name, size_t len)
{
    if (*used + len + 2 > size)
        return 0;
    memcpy(dst + *used, name, len);
    *used += len;
    dst[(*used)++] = '\0';
    dst[*used] = '\0';
    return 1;
}

/* Ends a name list that did not fit, as Windows does: returns size - 2. */
static int32_t list_truncated(char *dst, size_t size)
{
    if (size >= 2) {
        dst[size - 2] = '\0';
        dst[size - 1] = '\0';
        return (int32_t)(size - 2);
    }
    if (size == 1)
        dst[0] = '\0';
    return 0;
}

/*
 * Copies the value of key in [section] into retVal (at most size bytes with the terminating 0)
 * and returns its length; when the key or file is missing, copies def (trailing blanks removed).
 * A NULL section lists all section names, a NULL key all keys of the section (each 0-terminated,
 * the list ending with a second 0).
 */
int32_t GetPrivateProfileString(const char *section, const char *key, const char *def,
                                char *retVal, int32_t size, const char *filePath)
{
    if (!retVal || size <= 0)
        return 0;
    size_t cap = (size_t)size;
    retVal[0] = '\0';
    if (size >= 2)
        retVal[1] = '\0';

    LineList list;
    char *path = filePath ? unix_path(filePath) : NULL;
    int ok = path && read_lines(path, &list) == 0;
    free(path);
    if (!ok)
        memset(&list, 0, sizeof(list));

    int32_t result = -1;
    const char *name, *value;
    size_t len, used = 0;
    if (!section) {
        for (size_t i = 0; i < list.count && result < 0; i++)
            if (section_of(list.lines[i], &name, &len) && !append_name(retVal, cap, &used, name, len))
                result = list_truncated(retVal, cap);
        if (result < 0)
            result = (int32_t)used;
    } else {
        long start = find_section(&list, section);
        if (start >= 0) {
            size_t end = section_end(&list, (size_t)start);
            for (size_t i = (size_t)start + 1; i < end && result < 0; i++) {
                if (!key_of(list.lines[i], &name, &len, &value))
                    continue;
                if (!key) {
                    if (!append_name(retVal, cap, &used, name, len))
                        result = list_truncated(retVal, cap);
                } else if (same_name(name, len, key)) {
                    value = skip_space(value);
                    size_t vlen = trimmed_len(value, strlen(value));
                    if (vlen >= 2 && (value[0] == '"' || value[0] == '\'') && value[vlen - 1] == value[0]) {
                        value++;
                        vlen -= 2;
                    }
                    result = (int32_t)copy_out(retVal, cap, value, vlen);
                }
            }
            if (!key && result < 0)
                result = (int32_t)used;
        }
        if (result < 0) {
            const char *d = def ? def : "";
            result = (int32_t)copy_out(retVal, cap, d, trimmed_len(d, strlen(d)));
        }
    }
    free_lines(&list);
    return result;
}

static int make_parent_dirs(char *path)
{
    for (char *c = path + 1; *c; c++) {
        if (*c != '/')
            continue;
        *c = '\0';
        int r = mkdir(path, 0777);
        *c = '/';
        if (r != 0 && errno != EEXIST)
            return -1;
    }
    return 0;
}

static int write_lines(char *path, const LineList *list)
{
    if (make_parent_dirs(path) != 0)
        return -1;
    size_t n = strlen(path);
    char *tmp = malloc(n + 16);
    if (!tmp)
        return -1;
    snprintf(tmp, n + 16, "%s.tmp%d", path, (int)getpid());
    FILE *f = fopen(tmp, "wb");
    if (!f) {
        free(tmp);
        return -1;
    }
    int ok = 1;
    for (size_t i = 0; i < list->count && ok; i++)
        ok = fputs(list->lines[i], f) >= 0 && fputc('\n', f) != EOF;
    ok = fclose(f) == 0 && ok;
    ok = ok && rename(tmp, path) == 0;
    if (!ok)
        unlink(tmp);
    free(tmp);
    return ok ? 0 : -1;
}

static char *make_line(const char *a, const char *b, const char *c)
{
    size_t n = strlen(a) + strlen(b) + strlen(c);
    char *r = malloc(n + 1);
    if (r)
        snprintf(r, n + 1, "%s%s%s", a, b, c);
    return r;
}

static int insert_line(LineList *list, size_t at, char *line)
{
    if (add_line(list, line) != 0)
        return -1;
    memmove(list->lines + at + 1, list->lines + at, (list->count - 1 - at) * sizeof(char *));
    list->lines[at] = line;
    return 0;
}

static void remove_lines(LineList *list, size_t from, size_t to)
{
    for (size_t i = from; i < to; i++)
        free(list->lines[i]);
    memmove(list->lines + from, list->lines + to, (list->count - to) * sizeof(char *));
    list->count -= to - from;
}

/*
 * Sets key=value in [section] of the file, creating the file, its folder and the section when
 * missing. A NULL value deletes the key, a NULL key deletes the whole section.
 * Returns nonzero on success, 0 on failure.
 */
int64_t WritePrivateProfileString(const char *section, const char *key, const char *value,
                                  const char *filePath)
{
    if (!section || !filePath)
        return 0;
    char *path = unix_path(filePath);
    if (!path)
        return 0;
    LineList list;
    if (read_lines(path, &list) != 0) {
        free(path);
        return 0;
    }

    int r = 0;
    long start = find_section(&list, section);
    if (!key) {
        if (start >= 0)
            remove_lines(&list, (size_t)start, section_end(&list, (size_t)start));
    } else {
        long found = -1;
        size_t end = 0;
        if (start >= 0) {
            const char *name, *v;
            size_t len;
            end = section_end(&list, (size_t)start);
            for (size_t i = (size_t)start + 1; i < end && found < 0; i++)
                if (key_of(list.lines[i], &name, &len, &v) && same_name(name, len, key))
                    found = (long)i;
        }
        if (!value) {
            if (found >= 0)
                remove_lines(&list, (size_t)found, (size_t)found + 1);
        } else if (found >= 0) {
            char *line = make_line(key, "=", value);
            if (line) {
                free(list.lines[found]);
                list.lines[found] = line;
            } else {
                r = -1;
            }
        } else {
            if (start < 0) {
                r = add_line(&list, make_line("[", section, "]"));
                end = list.count;
            } else {
                /* Insert after the section's last key, before trailing blank lines. */
                while (end > (size_t)start + 1 && *skip_space(list.lines[end - 1]) == '\0')
                    end--;
            }
            if (r == 0)
                r = insert_line(&list, end, make_line(key, "=", value));
        }
    }
    if (r == 0)
        r = write_lines(path, &list);
    free_lines(&list);
    free(path);
    return r == 0 ? 1 : 0;
}
