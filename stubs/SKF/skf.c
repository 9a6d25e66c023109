/* Stand-in for an SKF (GM/T 0016) USB key: the SKF calls 001 makes, in libSKFAPI.so.
 * One device, one application, one container holding an SM2 signing and an SM2 encryption key pair with their
 * certificates (CN=<company>), and a user PIN. Encryption and decryption are real SM2 (OpenSSL 3).
 * The keys are kept in ~/.local/share/dalmelio-stubs/skf-usbkey.pem so that what one run encrypts, a later run
 * decrypts. */
#include <openssl/evp.h>
#include <openssl/core_names.h>
#include <openssl/param_build.h>
#include <openssl/pem.h>
#include <openssl/x509.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

typedef unsigned int ULONG;
typedef int BOOL;

#define SAR_OK 0
#define SAR_FAIL 0x0A000001
#define SAR_INVALIDHANDLEERR 0x0A000005
#define SAR_INVALIDPARAMERR 0x0A000006
#define SAR_BUFFER_TOO_SMALL 0x0A000020
#define SAR_PIN_INCORRECT 0x0A000024
#define SAR_PIN_LOCKED 0x0A000025
#define SAR_USER_NOT_LOGGED_IN 0x0A00002D

#define DEV 1
#define APP 2
#define CON 3
#define DEV_NAME "RalviLinKey0"
#define APP_NAME "RalviLinApp"
#define CON_NAME "RalviLinCon"
#define USER_PIN "123456"
#define COMPANY "新疆测试投标有限公司"

typedef struct { ULONG BitLen; unsigned char X[64]; unsigned char Y[64]; } ECCPUBLICKEYBLOB;
typedef struct { unsigned char X[64]; unsigned char Y[64]; unsigned char HASH[32]; ULONG CipherLen; unsigned char Cipher[256]; } ECCCIPHERBLOB;

static EVP_PKEY *sign_key, *enc_key;
static X509 *sign_cert, *enc_cert;
static int logged_in, retries = 10;

static X509 *make_cert(EVP_PKEY *key)
{
    X509 *x = X509_new();
    X509_set_version(x, 2);
    ASN1_INTEGER_set(X509_get_serialNumber(x), (long)(rand() & 0x7fffffff));
    X509_gmtime_adj(X509_getm_notBefore(x), -86400);
    X509_gmtime_adj(X509_getm_notAfter(x), 3650L * 86400);
    X509_NAME *name = X509_get_subject_name(x);
    X509_NAME_add_entry_by_txt(name, "CN", MBSTRING_UTF8, (const unsigned char *)COMPANY, -1, -1, 0);
    X509_set_issuer_name(x, name);
    X509_set_pubkey(x, key);
    X509_sign(x, key, EVP_sm3());
    return x;
}

static int load(void)
{
    if (sign_key) return 1;
    char path[1024];
    snprintf(path, sizeof path, "%s/.local/share/dalmelio-stubs", getenv("HOME"));
    mkdir(path, 0700);
    strcat(path, "/skf-usbkey.pem");
    FILE *f = fopen(path, "r");
    if (f) {
        sign_key = PEM_read_PrivateKey(f, NULL, NULL, NULL);
        enc_key = PEM_read_PrivateKey(f, NULL, NULL, NULL);
        fclose(f);
    } else {
        sign_key = EVP_PKEY_Q_keygen(NULL, NULL, "SM2");
        enc_key = EVP_PKEY_Q_keygen(NULL, NULL, "SM2");
        if (!(f = fopen(path, "w"))) return 0;
        PEM_write_PrivateKey(f, sign_key, NULL, NULL, 0, NULL, NULL);
        PEM_write_PrivateKey(f, enc_key, NULL, NULL, 0, NULL, NULL);
        fclose(f);
    }
    if (!sign_key || !enc_key) return 0;
    sign_cert = make_cert(sign_key);
    enc_cert = make_cert(enc_key);
    return 1;
}

static ULONG names(const char *name, unsigned char *list, ULONG *size)
{
    ULONG need = (ULONG)strlen(name) + 2;
    if (!list) { *size = need; return SAR_OK; }
    if (*size < need) { *size = need; return SAR_BUFFER_TOO_SMALL; }
    memset(list, 0, need);
    memcpy(list, name, need - 2);
    *size = need;
    return SAR_OK;
}

ULONG SKF_EnumDev(BOOL present, unsigned char *list, ULONG *size) { return names(DEV_NAME, list, size); }
ULONG SKF_EnumApplication(ULONG dev, unsigned char *list, ULONG *size) { return dev == DEV ? names(APP_NAME, list, size) : SAR_INVALIDHANDLEERR; }
ULONG SKF_EnumContainer(ULONG app, unsigned char *list, ULONG *size) { return app == APP ? names(CON_NAME, list, size) : SAR_INVALIDHANDLEERR; }

ULONG SKF_ConnectDev(const char *name, ULONG *dev)
{
    if (!name || strcmp(name, DEV_NAME) || !load()) return SAR_FAIL;
    *dev = DEV;
    logged_in = 0;
    return SAR_OK;
}

ULONG SKF_OpenApplication(ULONG dev, const char *name, ULONG *app)
{
    if (dev != DEV || !name || strcmp(name, APP_NAME)) return SAR_INVALIDPARAMERR;
    *app = APP;
    return SAR_OK;
}

ULONG SKF_OpenContainer(ULONG app, const char *name, ULONG *con)
{
    if (app != APP || !name || strcmp(name, CON_NAME)) return SAR_INVALIDPARAMERR;
    *con = CON;
    return SAR_OK;
}

ULONG SKF_VerifyPIN(ULONG app, ULONG type, const char *pin, ULONG *retry)
{
    if (app != APP) return SAR_INVALIDHANDLEERR;
    if (retries == 0) { *retry = 0; return SAR_PIN_LOCKED; }
    if (!pin || strcmp(pin, USER_PIN)) { *retry = --retries; logged_in = 0; return SAR_PIN_INCORRECT; }
    retries = 10;
    *retry = retries;
    logged_in = 1;
    return SAR_OK;
}

ULONG SKF_ExportPublicKey(ULONG con, BOOL sign, unsigned char *blob, ULONG *size)
{
    if (con != CON) return SAR_INVALIDHANDLEERR;
    if (*size < sizeof(ECCPUBLICKEYBLOB)) { *size = sizeof(ECCPUBLICKEYBLOB); return SAR_BUFFER_TOO_SMALL; }
    ECCPUBLICKEYBLOB pub;
    memset(&pub, 0, sizeof pub);
    pub.BitLen = 256;
    BIGNUM *x = NULL, *y = NULL;
    EVP_PKEY *key = sign ? sign_key : enc_key;
    EVP_PKEY_get_bn_param(key, OSSL_PKEY_PARAM_EC_PUB_X, &x);
    EVP_PKEY_get_bn_param(key, OSSL_PKEY_PARAM_EC_PUB_Y, &y);
    BN_bn2binpad(x, pub.X + 32, 32);
    BN_bn2binpad(y, pub.Y + 32, 32);
    BN_free(x);
    BN_free(y);
    memcpy(blob, &pub, sizeof pub);
    *size = sizeof pub;
    return SAR_OK;
}

ULONG SKF_ExportCertificate(ULONG con, BOOL sign, unsigned char *cert, ULONG *size)
{
    if (con != CON) return SAR_INVALIDHANDLEERR;
    int len = i2d_X509(sign ? sign_cert : enc_cert, NULL);
    if (!cert || *size < (ULONG)len) { *size = len; return cert ? SAR_BUFFER_TOO_SMALL : SAR_OK; }
    unsigned char *p = cert;
    *size = i2d_X509(sign ? sign_cert : enc_cert, &p);
    return SAR_OK;
}

/* SM2 ciphertext as OpenSSL writes it: SEQUENCE { INTEGER x, INTEGER y, OCTET STRING hash, OCTET STRING cipher } */
static const unsigned char *der_item(const unsigned char *p, int *tag, size_t *len)
{
    *tag = *p++;
    size_t n = *p++;
    if (n & 0x80) { int k = n & 0x7f; n = 0; while (k--) n = (n << 8) | *p++; }
    *len = n;
    return p;
}

static unsigned char *der_head(unsigned char *p, int tag, size_t len)
{
    *p++ = tag;
    if (len < 0x80) *p++ = len;
    else if (len < 0x100) { *p++ = 0x81; *p++ = len; }
    else { *p++ = 0x82; *p++ = len >> 8; *p++ = len & 0xff; }
    return p;
}

static unsigned char *der_int(unsigned char *p, const unsigned char *v, size_t n)
{
    while (n > 1 && *v == 0) { v++; n--; }
    int pad = *v & 0x80 ? 1 : 0;
    p = der_head(p, 0x02, n + pad);
    if (pad) *p++ = 0;
    memcpy(p, v, n);
    return p + n;
}

static void copy_right(unsigned char *dst, size_t room, const unsigned char *v, size_t n)
{
    while (n > room) { v++; n--; }
    memset(dst, 0, room);
    memcpy(dst + room - n, v, n);
}

ULONG SKF_ExtECCEncrypt(ULONG dev, ECCPUBLICKEYBLOB *pub, const unsigned char *plain, ULONG plainLen, ECCCIPHERBLOB *out)
{
    if (dev != DEV) return SAR_INVALIDHANDLEERR;
    if (plainLen > sizeof out->Cipher) return SAR_INVALIDPARAMERR;
    unsigned char point[65];
    point[0] = 4;
    memcpy(point + 1, pub->X + 32, 32);
    memcpy(point + 33, pub->Y + 32, 32);
    OSSL_PARAM params[] = {
        OSSL_PARAM_utf8_string(OSSL_PKEY_PARAM_GROUP_NAME, "SM2", 0),
        OSSL_PARAM_octet_string(OSSL_PKEY_PARAM_PUB_KEY, point, sizeof point),
        OSSL_PARAM_END };
    EVP_PKEY *key = NULL;
    EVP_PKEY_CTX *ctx = EVP_PKEY_CTX_new_from_name(NULL, "SM2", NULL);
    ULONG rc = SAR_FAIL;
    unsigned char der[512];
    size_t derLen = sizeof der;
    if (EVP_PKEY_fromdata_init(ctx) > 0 && EVP_PKEY_fromdata(ctx, &key, EVP_PKEY_PUBLIC_KEY, params) > 0) {
        EVP_PKEY_CTX *enc = EVP_PKEY_CTX_new(key, NULL);
        if (EVP_PKEY_encrypt_init(enc) > 0 && EVP_PKEY_encrypt(enc, der, &derLen, plain, plainLen) > 0) {
            int tag; size_t n;
            const unsigned char *p = der_item(der, &tag, &n);
            p = der_item(p, &tag, &n); copy_right(out->X, 64, p, n); p += n;
            p = der_item(p, &tag, &n); copy_right(out->Y, 64, p, n); p += n;
            p = der_item(p, &tag, &n); memcpy(out->HASH, p, 32); p += n;
            p = der_item(p, &tag, &n); memcpy(out->Cipher, p, n); out->CipherLen = n;
            rc = SAR_OK;
        }
        EVP_PKEY_CTX_free(enc);
    }
    EVP_PKEY_free(key);
    EVP_PKEY_CTX_free(ctx);
    return rc;
}

ULONG SKF_ECCPrvKeyDecryptEx(ULONG con, BOOL sign, ECCCIPHERBLOB *in, unsigned char *plain, ULONG *plainLen)
{
    if (con != CON) return SAR_INVALIDHANDLEERR;
    if (!logged_in) return SAR_USER_NOT_LOGGED_IN;
    if (in->CipherLen > sizeof in->Cipher) return SAR_INVALIDPARAMERR;
    unsigned char body[512], der[520];
    unsigned char *p = der_int(body, in->X + 32, 32);
    p = der_int(p, in->Y + 32, 32);
    p = der_head(p, 0x04, 32); memcpy(p, in->HASH, 32); p += 32;
    p = der_head(p, 0x04, in->CipherLen); memcpy(p, in->Cipher, in->CipherLen); p += in->CipherLen;
    unsigned char *q = der_head(der, 0x30, p - body);
    memcpy(q, body, p - body);
    size_t derLen = q - der + (p - body), outLen = *plainLen;
    EVP_PKEY_CTX *ctx = EVP_PKEY_CTX_new(sign ? sign_key : enc_key, NULL);
    ULONG rc = EVP_PKEY_decrypt_init(ctx) > 0 && EVP_PKEY_decrypt(ctx, plain, &outLen, der, derLen) > 0 ? SAR_OK : SAR_FAIL;
    EVP_PKEY_CTX_free(ctx);
    if (rc == SAR_OK) *plainLen = outLen;
    return rc;
}
