/* Stand-in for the app's native compression library "CybeVanLib" (called by ZipInterface through
 * DllImport), rewritten over zlib for this build. Output is a zlib (deflate) stream; DeCompress
 * reads exactly what Compress writes.
 *
 * Calling protocol (see ZipInterface.cs):
 *   Compress/DeCompress(in, inLen, out, outLen, &swap, &outlength) -> true once the stream is done.
 *   swap = 1 on return: all input taken, pass fresh input next call (inLen 0 = end of input).
 *   swap = 0 on return: more output is pending from the same input; the next call's input is
 *   ignored (callers pass the same buffer again or a length of 0), a private copy is used instead.
 *   FreeMemory() drops the state; the next call starts a new stream. C# marshals bool as a 4-byte
 *   int, so swap and the return value are ints here. */
#include <stdlib.h>
#include <string.h>
#include <zlib.h>

enum { MODE_NONE, MODE_DEFLATE, MODE_INFLATE };

static z_stream zs;
static int mode = MODE_NONE;
static int want_input = 1; /* what swap said on the last return */
static int finishing = 0;  /* end of input seen */
static int done = 0;       /* stream finished (returned true) */
static unsigned char *pend = NULL; /* private copy of the input being worked on */
static size_t pend_cap = 0;

void FreeMemory(void)
{
    if (mode == MODE_DEFLATE) deflateEnd(&zs);
    else if (mode == MODE_INFLATE) inflateEnd(&zs);
    mode = MODE_NONE;
    free(pend);
    pend = NULL;
    pend_cap = 0;
    want_input = 1;
    finishing = 0;
    done = 0;
}

/* Starts a fresh stream when there is none, when the other direction is active, when the last one
 * finished, or when the caller says swap=true although we asked it to repeat (a new stream began
 * without FreeMemory). Returns 0 on failure. */
static int begin(int m, int caller_swap)
{
    if (mode == m && !done && (want_input || !caller_swap))
        return 1;
    FreeMemory();
    memset(&zs, 0, sizeof zs);
    if (m == MODE_DEFLATE ? deflateInit(&zs, Z_DEFAULT_COMPRESSION) != Z_OK
                          : inflateInit(&zs) != Z_OK)
        return 0;
    mode = m;
    return 1;
}

/* Takes fresh input into the private copy when the last return asked for it. */
static int take_input(const unsigned char *in, unsigned int inLen)
{
    if (!want_input)
        return 1;
    if (inLen == 0) {
        finishing = 1;
        zs.next_in = pend;
        zs.avail_in = 0;
        return 1;
    }
    if (inLen > pend_cap) {
        unsigned char *p = realloc(pend, inLen);
        if (!p) return 0;
        pend = p;
        pend_cap = inLen;
    }
    memcpy(pend, in, inLen);
    zs.next_in = pend;
    zs.avail_in = inLen;
    return 1;
}

static int finish(int *swap, unsigned int *outlength, unsigned int produced)
{
    *outlength = produced;
    *swap = 1;
    want_input = 1;
    done = 1;
    return 1;
}

int Compress(const unsigned char *in, unsigned int inLen, unsigned char *out, unsigned int outLen,
             int *swap, unsigned int *outlength)
{
    int rc;
    *outlength = 0;
    if (!begin(MODE_DEFLATE, *swap) || !take_input(in, inLen))
        return finish(swap, outlength, 0);
    zs.next_out = out;
    zs.avail_out = outLen;
    rc = deflate(&zs, finishing ? Z_FINISH : Z_NO_FLUSH);
    if (rc == Z_STREAM_END || rc == Z_STREAM_ERROR)
        return finish(swap, outlength, outLen - zs.avail_out);
    *outlength = outLen - zs.avail_out;
    /* While finishing, keep being called until Z_STREAM_END; otherwise ask for input once the
     * current chunk is used up (deflate keeps any unflushed output internally). */
    want_input = finishing ? 0 : (zs.avail_in == 0);
    *swap = want_input;
    return 0;
}

int DeCompress(const unsigned char *in, unsigned int inLen, unsigned char *out, unsigned int outLen,
               int *swap, unsigned int *outlength)
{
    int rc;
    *outlength = 0;
    if (!begin(MODE_INFLATE, *swap) || !take_input(in, inLen))
        return finish(swap, outlength, 0);
    zs.next_out = out;
    zs.avail_out = outLen;
    rc = inflate(&zs, Z_NO_FLUSH);
    *outlength = outLen - zs.avail_out;
    if (rc == Z_STREAM_END || rc == Z_DATA_ERROR || rc == Z_NEED_DICT || rc == Z_MEM_ERROR
        || rc == Z_STREAM_ERROR)
        return finish(swap, outlength, *outlength);
    if (zs.avail_out == 0) {
        /* Output full: more may be pending from the same input. */
        want_input = 0;
    } else {
        /* All input used and all output flushed. With no more input there is nothing left to
         * do, so a truncated stream ends here with what it gave. */
        if (finishing)
            return finish(swap, outlength, *outlength);
        want_input = 1;
    }
    *swap = want_input;
    return 0;
}
