/*
 * Stand-in for the Windows profile functions GetPrivateProfileString and
 * WritePrivateProfileString, which Program.IniFile calls through
 * [DllImport("kernel32")] and which Mono does not have.  The build compiles it
 * into libkernel32.so beside DatafeedClient.exe where the OS is not Windows.
 *
 * Only what IniFile relies on: sections and keys are matched without regard to
 * case, backslashes in the path are taken as '/', Write creates the file (not
 * its folder) and the section when missing, replaces an existing key's value in
 * place and otherwise adds the key to its section.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <ctype.h>

static char *unix_path(const char *path)
{
    char *p = strdup(path);
    char *c;
    for (c = p; *c; c++)
        if (*c == '\\')
            *c = '/';
    return p;
}

/* The whole file, NUL-terminated, or NULL when it cannot be read. */
static char *read_file(const char *path, long *length)
{
    char *name = unix_path(path);
    FILE *f = fopen(name, "rb");
    char *text = NULL;
    free(name);
    *length = 0;
    if (!f)
        return NULL;
    fseek(f, 0, SEEK_END);
    *length = ftell(f);
    fseek(f, 0, SEEK_SET);
    text = malloc(*length + 1);
    *length = (long)fread(text, 1, *length, f);
    text[*length] = '\0';
    fclose(f);
    return text;
}

static void trim(const char **start, const char **end)
{
    while (*start < *end && isspace((unsigned char)**start))
        (*start)++;
    while (*end > *start && isspace((unsigned char)(*end)[-1]))
        (*end)--;
}

static int same(const char *start, const char *end, const char *name)
{
    size_t n = (size_t)(end - start);
    return strlen(name) == n && strncasecmp(start, name, n) == 0;
}

/*
 * Finds, in the first section named section, the line of key.  line_start and
 * line_end give that line (-1 when the key is missing), value_start and
 * value_end its trimmed value, insert_at the end of the section's last
 * non-blank line (-1 when the section is missing).
 */
static void find_key(const char *text, long length, const char *section, const char *key,
                     long *line_start, long *line_end, const char **value_start,
                     const char **value_end, long *insert_at)
{
    long pos = 0;
    int in_section = 0;
    *line_start = *line_end = *insert_at = -1;
    while (pos < length) {
        const char *newline = memchr(text + pos, '\n', length - pos);
        long next = newline ? (newline - text) + 1 : length;
        const char *start = text + pos, *end = text + next;
        trim(&start, &end);
        if (start < end && *start == '[') {
            const char *close = memchr(start, ']', end - start);
            in_section = *insert_at < 0 && close && same(start + 1, close, section);
            if (in_section)
                *insert_at = next;
        } else if (in_section && start < end) {
            const char *equals = memchr(start, '=', end - start);
            const char *name_end = equals;
            *insert_at = next;
            if (equals && *line_start < 0) {
                trim(&start, &name_end);
                if (same(start, name_end, key)) {
                    *line_start = pos;
                    *line_end = next;
                    *value_start = equals + 1;
                    *value_end = end;
                    trim(value_start, value_end);
                }
            }
        }
        pos = next;
    }
}

int GetPrivateProfileString(const char *section, const char *key, const char *def,
                            char *ret, int size, const char *path)
{
    long length, line_start, line_end, insert_at;
    const char *value = def, *value_end = def + strlen(def);
    char *text = read_file(path, &length);
    int n = 0;
    /* value stays the default unless the key is found. */
    if (text)
        find_key(text, length, section, key, &line_start, &line_end, &value, &value_end, &insert_at);
    if (size > 0) {
        n = (int)(value_end - value);
        if (n > size - 1)
            n = size - 1;
        memcpy(ret, value, n);
        ret[n] = '\0';
    }
    free(text);
    return n;
}

long WritePrivateProfileString(const char *section, const char *key, const char *val,
                               const char *path)
{
    long length, line_start, line_end, insert_at, keep_from;
    const char *value, *value_end;
    char *text = read_file(path, &length);
    char *name = unix_path(path);
    FILE *f = fopen(name, "wb");
    free(name);
    if (!f) {
        free(text);
        return 0;
    }
    if (!text)
        text = strdup("");
    find_key(text, length, section, key, &line_start, &line_end, &value, &value_end, &insert_at);
    if (line_start >= 0) {
        keep_from = line_end;
    } else if (insert_at >= 0) {
        line_start = keep_from = insert_at;
    } else {
        line_start = keep_from = length;
    }
    fwrite(text, 1, line_start, f);
    if (line_start > 0 && text[line_start - 1] != '\n')
        fputs("\r\n", f);
    if (insert_at < 0)
        fprintf(f, "[%s]\r\n", section);
    fprintf(f, "%s=%s\r\n", key, val);
    fwrite(text + keep_from, 1, length - keep_from, f);
    free(text);
    return fclose(f) == 0;
}
