/* Stand-in for the device on the USB link and the vendor library that drives it (liblowApi.so).
 * It is not the real library: the device's flash is the file named by LOWAPI_FLASH, made when
 * missing; without that variable no device is plugged in. SHA-256 hands on to libcrypto.
 * Build: gcc -shared -fPIC -o stubs/liblowApi.so stubs/lowApi.c -lcrypto */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <openssl/evp.h>

static FILE *flash;
static EVP_MD_CTX *sha;

void bcUsbClose(void)
{
    if (flash != NULL)
        fclose(flash);
    flash = NULL;
}

int bcUsbOpen(void)
{
    const char *path = getenv("LOWAPI_FLASH");
    bcUsbClose();
    if (path == NULL)
        return 1;
    if ((flash = fopen(path, "r+b")) == NULL)
        flash = fopen(path, "w+b");
    return flash == NULL;
}

int bcUsbSyncTest(void) { return flash == NULL; }
void bcUsbSync(void) {}
void bcCpubReset(void) {}

/* Every erase and write reaches the file at once, before the caller closes the device. */
void bcWriteFlash(unsigned int addr, int len, const unsigned char *buf)
{
    fseek(flash, addr, SEEK_SET);
    fwrite(buf, 1, len, flash);
    fflush(flash);
}

void bcEraseFlash(unsigned int addr)
{
    unsigned char sector[4096];
    memset(sector, 0xFF, sizeof sector);
    bcWriteFlash(addr, sizeof sector, sector);
}

void sha256_init(void)
{
    if (sha == NULL)
        sha = EVP_MD_CTX_new();
    EVP_DigestInit_ex(sha, EVP_sha256(), NULL);
}

void sha256_update(const unsigned char *data, int len) { EVP_DigestUpdate(sha, data, len); }
void sha256_final(unsigned char *hash) { EVP_DigestFinal_ex(sha, hash, NULL); }
