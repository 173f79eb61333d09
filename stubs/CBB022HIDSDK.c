/*
 * Stand-in for the device's library CBB022HIDSDK.dll, which talks to the USB HID device. The
 * device is not here: this file holds its 65536-byte memory map in memory instead. Connecting
 * loads the map from the file CBB022HIDSDK.rom in the current folder (the device's flash), or
 * zeroes it; flash writes the map back to that file; initialize zeroes the map. Values are stored
 * little-endian. ReadLog hands on the device's log, 1024 bytes, from the file CBB022HIDSDK.log in
 * the current folder (zero where the file is shorter or missing). While not connected, every call
 * but CWRC_Connect changes nothing and returns 0.
 * Built with gcc into libCBB022HIDSDK.so, where Mono's DllImport("CBB022HIDSDK.dll") finds it.
 */
#include <stdint.h>
#include <stdio.h>
#include <string.h>

#define ROM_FILE "CBB022HIDSDK.rom"
#define LOG_FILE "CBB022HIDSDK.log"
#define LOG_SIZE 1024

static unsigned char mem[65536];
static int connected;

/* Fills buf with the start of the file, zero past its end or where it does not exist. */
static void load(const char *name, unsigned char *buf, size_t size)
{
    FILE *f = fopen(name, "rb");
    memset(buf, 0, size);
    if (f) {
        fread(buf, 1, size, f);
        fclose(f);
    }
}

int CWRC_Connect(uint16_t pid)
{
    (void)pid;
    load(ROM_FILE, mem, sizeof mem);
    connected = 1;
    return 1;
}

void CWRC_Disconnect(void)
{
    connected = 0;
}

int CWRC_FlashExecute(void)
{
    FILE *f;
    if (!connected || !(f = fopen(ROM_FILE, "wb")))
        return 0;
    fwrite(mem, 1, sizeof mem, f);
    return fclose(f) == 0;
}

int CWRC_InitializeExecute(void)
{
    if (!connected)
        return 0;
    memset(mem, 0, sizeof mem);
    return 1;
}

static uint64_t get_bytes(uint16_t adr, int width)
{
    uint64_t v = 0;
    while (width-- > 0)
        v = (v << 8) | mem[(uint16_t)(adr + width)];
    return v;
}

static int set_bytes(uint16_t adr, int width, uint64_t v)
{
    int i;
    if (!connected)
        return 0;
    for (i = 0; i < width; i++, v >>= 8)
        mem[(uint16_t)(adr + i)] = (unsigned char)v;
    return 1;
}

#define MEM_FUNCTIONS(NAME, TYPE) \
    TYPE GetMem_##NAME(uint16_t adr) { return connected ? (TYPE)get_bytes(adr, sizeof(TYPE)) : 0; } \
    int SetMem_##NAME(uint16_t adr, TYPE data) { return set_bytes(adr, sizeof(TYPE), (uint64_t)data); }

MEM_FUNCTIONS(SByte, int8_t)
MEM_FUNCTIONS(UByte, uint8_t)
MEM_FUNCTIONS(SWord, int16_t)
MEM_FUNCTIONS(UWord, uint16_t)
MEM_FUNCTIONS(SLongLong, int64_t)
MEM_FUNCTIONS(ULongLong, uint64_t)

double GetMem_Double(uint16_t adr)
{
    uint64_t bits = connected ? get_bytes(adr, 8) : 0;
    double v;
    memcpy(&v, &bits, sizeof v);
    return v;
}

int SetMem_Double(uint16_t adr, double data)
{
    uint64_t bits;
    memcpy(&bits, &data, sizeof bits);
    return set_bytes(adr, 8, bits);
}

int ReadLog(unsigned char *log)
{
    if (!connected)
        return 0;
    load(LOG_FILE, log, LOG_SIZE);
    return 1;
}
