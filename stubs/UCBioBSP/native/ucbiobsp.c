/* Stand-in for the reader's native library UCBioBSP.dll, which can't be had here; Mono loads it in
 * its place through the dllmap in Biometriadll.dll.config. It does not rebuild the reader: the
 * folder named by the environment variable UCBIOBSP_LEITOR stands for it.
 *   leitor.txt   present: a reader is connected (OpenDevice succeeds)
 *   cartao.txt   the card on the reader: its 5-byte serial as 10 hex digits; no file, no card
 * Built by .ci/run (through the build): cc -shared -fPIC -o libUCBioBSP.so ucbiobsp.c */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <stdint.h>

#define UCBIOAPI_NONE 0
#define UCBIOAPI_ERROR_INVALID_HANDLE 0x0102
#define UCBIOAPI_ERROR_DEVICE_OPEN_FAIL 0x0202
#define UCBIOAPI_ERROR_NO_CARD 0x0501

static int aberto = 0;

static FILE *abrir(const char *nome)
{
    const char *pasta = getenv("UCBIOBSP_LEITOR");
    char caminho[4096];
    if (pasta == NULL)
        return NULL;
    snprintf(caminho, sizeof caminho, "%s/%s", pasta, nome);
    return fopen(caminho, "r");
}

int32_t UCBioAPI_Init(int32_t *handle)
{
    *handle = 1;
    return UCBIOAPI_NONE;
}

uint32_t UCBioAPI_OpenDevice(int32_t handle, int16_t deviceId)
{
    FILE *f = abrir("leitor.txt");
    if (handle != 1)
        return UCBIOAPI_ERROR_INVALID_HANDLE;
    if (f == NULL)
        return UCBIOAPI_ERROR_DEVICE_OPEN_FAIL;
    fclose(f);
    aberto = deviceId;
    return UCBIOAPI_NONE;
}

uint32_t UCBioAPI_SC_ReadSerial(int32_t handle, uint32_t *resultado, uint16_t *tamanho, uint16_t led)
{
    char hex[64] = "";
    uint8_t b[5];
    int i;
    FILE *f;
    memset(resultado, 0, 5 * sizeof(uint32_t));
    *tamanho = 0;
    if (handle != 1 || aberto == 0)
        return UCBIOAPI_ERROR_INVALID_HANDLE;
    f = abrir("cartao.txt");
    if (f == NULL)
        return UCBIOAPI_ERROR_NO_CARD;
    if (fscanf(f, "%63s", hex) != 1 || strlen(hex) != 10) {
        fclose(f);
        return UCBIOAPI_ERROR_NO_CARD;
    }
    fclose(f);
    for (i = 0; i < 5; i++) {
        char par[3] = { hex[2 * i], hex[2 * i + 1], 0 };
        b[i] = (uint8_t)strtoul(par, NULL, 16);
    }
    /* The serial as the reader hands it: the first four bytes in a little-endian word, the fifth
     * in the next one. */
    resultado[0] = b[0] | (b[1] << 8) | (b[2] << 16) | ((uint32_t)b[3] << 24);
    resultado[1] = b[4];
    *tamanho = 5;
    return UCBIOAPI_NONE;
}

uint32_t UCBioAPI_CloseDevice(int32_t handle, int16_t deviceId)
{
    if (handle != 1 || aberto != deviceId)
        return UCBIOAPI_ERROR_INVALID_HANDLE;
    aberto = 0;
    return UCBIOAPI_NONE;
}

uint32_t UCBioAPI_Terminate(int32_t handle)
{
    return handle == 1 ? UCBIOAPI_NONE : UCBIOAPI_ERROR_INVALID_HANDLE;
}
