/*
 * Stand-in for the two profile-file functions of Windows' kernel32 that IniProcessor imports,
 * built as libkernel32.so so that IniProcessor runs on Linux under Mono. Not part of the program
 * on Windows, where the real kernel32 serves them.
 *
 * Sections and keys match case-insensitively. Strings are char strings, as Mono marshals Ansi.
 */
#include <ctype.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

/* Reads the whole file into a NUL-terminated buffer; a missing file reads as empty. */
static char *read_file( const char *path, size_t *length )
{
    FILE *f = fopen( path, "rb" );
    char *data;
    size_t n = 0, got;

    data = malloc( 1 );
    if ( f != NULL )
    {
        char chunk[4096];
        while ( ( got = fread( chunk, 1, sizeof chunk, f ) ) > 0 )
        {
            data = realloc( data, n + got + 1 );
            memcpy( data + n, chunk, got );
            n += got;
        }
        fclose( f );
    }
    data[n] = '\0';
    *length = n;
    return data;
}

/* Trims blanks from both ends of [*start, *end). */
static void trim( const char **start, const char **end )
{
    while ( *start < *end && isspace( (unsigned char)**start ) ) ( *start )++;
    while ( *end > *start && isspace( (unsigned char)( *end )[-1] ) ) ( *end )--;
}

/* True when [start, end) equals name, ignoring case. */
static int same( const char *start, const char *end, const char *name )
{
    size_t n = strlen( name );
    return (size_t)( end - start ) == n && strncasecmp( start, name, n ) == 0;
}

/*
 * Walks the lines of data. For the section, sets *section_end to the end of its last non-blank
 * line (-1 when the section is absent); for the key in it, sets the line's bounds and the value's.
 */
static void find( const char *data, const char *section, const char *key,
                  long *section_end, long *line_start, long *line_end,
                  const char **value, const char **value_end )
{
    const char *p = data;
    int inside = 0;

    *section_end = *line_start = *line_end = -1;
    while ( *p != '\0' )
    {
        const char *eol = strchr( p, '\n' );
        const char *next = eol != NULL ? eol + 1 : p + strlen( p );
        const char *s = p, *e = eol != NULL ? eol : next;

        trim( &s, &e );
        if ( s < e && *s == '[' )
        {
            const char *name = s + 1, *close = memchr( s, ']', e - s );
            const char *name_end = close != NULL ? close : e;
            trim( &name, &name_end );
            inside = same( name, name_end, section );
        }
        else if ( inside && s < e )
        {
            const char *eq = memchr( s, '=', e - s );
            if ( eq != NULL && *line_start < 0 )
            {
                const char *k = s, *k_end = eq;
                trim( &k, &k_end );
                if ( same( k, k_end, key ) )
                {
                    *line_start = p - data;
                    *line_end = next - data;
                    *value = eq + 1;
                    *value_end = e;
                    trim( value, value_end );
                }
            }
        }
        if ( inside && s < e )
        {
            *section_end = next - data;
        }
        p = next;
    }
}

int GetPrivateProfileString( const char *section, const char *key, const char *def,
                             char *retVal, int size, const char *filePath )
{
    size_t length, n;
    long section_end, line_start, line_end;
    const char *value = NULL, *value_end = NULL;
    char *data = read_file( filePath, &length );

    find( data, section, key, &section_end, &line_start, &line_end, &value, &value_end );
    if ( line_start < 0 )
    {
        value = def != NULL ? def : "";
        value_end = value + strlen( value );
    }
    n = value_end - value;
    if ( size <= 0 )
    {
        free( data );
        return 0;
    }
    if ( n > (size_t)size - 1 )
    {
        n = size - 1;
    }
    memcpy( retVal, value, n );
    retVal[n] = '\0';
    free( data );
    return (int)n;
}

int64_t WritePrivateProfileString( const char *section, const char *key, const char *val,
                                   const char *filePath )
{
    size_t length;
    long section_end, line_start, line_end, cut_start, cut_end;
    const char *value = NULL, *value_end = NULL;
    char *data = read_file( filePath, &length );
    char *entry;
    FILE *f;

    find( data, section, key, &section_end, &line_start, &line_end, &value, &value_end );
    entry = malloc( strlen( section ) + strlen( key ) + strlen( val ) + 16 );
    if ( line_start >= 0 )
    {
        /* Replace the key's line. */
        sprintf( entry, "%s=%s\r\n", key, val );
        cut_start = line_start;
        cut_end = line_end;
    }
    else if ( section_end >= 0 )
    {
        /* Add the key after the section's last line. */
        sprintf( entry, "%s%s=%s\r\n", data[section_end - 1] == '\n' ? "" : "\r\n", key, val );
        cut_start = cut_end = section_end;
    }
    else
    {
        /* Append the section. */
        sprintf( entry, "%s[%s]\r\n%s=%s\r\n",
                 length > 0 && data[length - 1] != '\n' ? "\r\n" : "", section, key, val );
        cut_start = cut_end = length;
    }

    f = fopen( filePath, "wb" );
    if ( f == NULL )
    {
        free( entry );
        free( data );
        return 0;
    }
    fwrite( data, 1, cut_start, f );
    fputs( entry, f );
    fwrite( data + cut_end, 1, length - cut_end, f );
    fclose( f );
    free( entry );
    free( data );
    return 1;
}
