/* Stand-in for the three kernel32 functions the code imports, for Mono on Linux.
 * WritePrivateProfileString / GetPrivateProfileString do real INI work on the file at the path;
 * GetVolumeInformation is a plain stand-in: the serial (statvfs f_fsid) and name (/proc/mounts)
 * of the file system holding the path, a drive such as "c:\" being the root. Strings are UTF-8. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <ctype.h>
#include <sys/statvfs.h>

static char *read_file(const char *path)
{
    FILE *f = fopen(path, "rb");
    long n = 0;
    char *buf;
    if (f) { fseek(f, 0, SEEK_END); n = ftell(f); rewind(f); }
    buf = calloc(n + 2, 1);
    if (f) { n = fread(buf, 1, n, f); buf[n] = 0; fclose(f); }
    return buf;
}

/* True when the line holds name then end: "name=" for a key, "[name]" for a section. */
static int line_is(const char *line, const char *name, char end)
{
    size_t len = strlen(name);
    while (*line == ' ' || *line == '\t') line++;
    if (end == ']') { if (*line++ != '[') return 0; }
    if (strncasecmp(line, name, len) != 0) return 0;
    line += len;
    while (*line == ' ' || *line == '\t') line++;
    return *line == end;
}

/* Finds section and key in text; sets *key_line to the key's line (or NULL) and *insert_at to
 * the end of the section's last line (or NULL when the section is missing). */
static void find_key(char *text, const char *section, const char *key, char **key_line, char **insert_at)
{
    int in_section = 0;
    char *line = text;
    *key_line = NULL;
    *insert_at = NULL;
    while (*line) {
        char *next = strchr(line, '\n');
        next = next ? next + 1 : line + strlen(line);
        const char *p = line;
        while (*p == ' ' || *p == '\t') p++;
        if (*p == '[') {
            if (in_section) return;
            in_section = line_is(line, section, ']');
            if (in_section) *insert_at = next;
        } else if (in_section) {
            if (*p && *p != '\r' && *p != '\n') *insert_at = next;
            if (line_is(line, key, '=')) { *key_line = line; return; }
        }
        line = next;
    }
}

long WritePrivateProfileString(const char *section, const char *key, const char *val, const char *path)
{
    char *text = read_file(path), *key_line, *insert_at, *rest;
    FILE *f;
    find_key(text, section, key, &key_line, &insert_at);
    f = fopen(path, "wb");
    if (!f) { free(text); return 0; }
    if (key_line) {
        rest = strchr(key_line, '\n');
        fwrite(text, 1, key_line - text, f);
        fprintf(f, "%s=%s\n", key, val);
        if (rest) fputs(rest + 1, f);
    } else if (insert_at) {
        fwrite(text, 1, insert_at - text, f);
        if (insert_at > text && insert_at[-1] != '\n') fputs("\n", f);
        fprintf(f, "%s=%s\n", key, val);
        fputs(insert_at, f);
    } else {
        fputs(text, f);
        if (*text && text[strlen(text) - 1] != '\n') fputs("\n", f);
        fprintf(f, "[%s]\n%s=%s\n", section, key, val);
    }
    fclose(f);
    free(text);
    return 1;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def, char *ret, int size, const char *path)
{
    char *text = read_file(path), *key_line, *insert_at;
    const char *value = def ? def : "";
    size_t len;
    find_key(text, section, key, &key_line, &insert_at);
    if (key_line) {
        value = strchr(key_line, '=') + 1;
        while (*value == ' ' || *value == '\t') value++;
    }
    len = strcspn(value, "\r\n");
    while (len > 0 && isspace((unsigned char)value[len - 1])) len--;
    if (size <= 0) { free(text); return 0; }
    if (len > (size_t)size - 1) len = size - 1;
    memcpy(ret, value, len);
    ret[len] = 0;
    free(text);
    return (int)len;
}

long GetVolumeInformation(const char *root, char *vol_name, unsigned int vol_name_size, unsigned int *serial,
                          unsigned int *max_component, unsigned int *flags, char *fs_name, unsigned int fs_name_size)
{
    char path[4096], dev[512], mnt[1024], type[256], best[256] = "";
    size_t best_len = 0, i;
    struct statvfs st;
    FILE *mounts;
    /* "c:\dir" -> "/dir"; backslashes become slashes */
    snprintf(path, sizeof path, "/%s", (root[0] && root[1] == ':') ? root + 2 : root);
    for (i = 0; path[i]; i++) if (path[i] == '\\') path[i] = '/';
    if (statvfs(path, &st) != 0) return 0;
    *serial = (unsigned int)(st.f_fsid ^ (st.f_fsid >> 32));
    *max_component = (unsigned int)st.f_namemax;
    *flags = 0;
    if (vol_name_size) vol_name[0] = 0;
    mounts = fopen("/proc/mounts", "r");
    while (mounts && fscanf(mounts, "%511s %1023s %255s %*[^\n]", dev, mnt, type) == 3) {
        size_t len = strlen(mnt);
        if (strncmp(path, mnt, len) == 0 && (len == 1 || path[len] == '/' || path[len] == 0) && len >= best_len) {
            best_len = len;
            snprintf(best, sizeof best, "%s", type);
        }
    }
    if (mounts) fclose(mounts);
    if (fs_name_size) snprintf(fs_name, fs_name_size, "%s", best);
    return 1;
}
