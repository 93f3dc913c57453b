/*
 * Stand-in for the vendor's native barcode library (BarCodeWrap.dll), which cannot be had here.
 * It exports the one function the library calls, GenerateBarCode, and hands the encoding and the
 * BMP writing on to libzint. Mono finds it as libBarCodeWrap.so beside the program.
 */
#include <string.h>
#include <zint.h>

/* Field by field as the C# BarCode_Paramater; a C# bool is marshalled as a 4-byte int. */
typedef struct {
    const char *strText;
    const char *strTextShow;
    int bShowText;
    int bRealShowText;
    int bCheckSum;
    const char *strFontStyle;
    float nFontSize;
    float nTextHeight;
    int eShowTextPosition;
    float nBmpWidth;
    float nBmpHeight;
    float fxDpi;
    float fyDpi;
    int barcodeGenType;
} BarCode_Paramater;

/* Code 128 and its subsets; subset C holds digit pairs only. */
static const struct {
    const char *name;
    int symbology;
    int digitPairs;
} symbologies[] = {
    { "Code 128", BARCODE_CODE128, 0 },
    { "Code 128_B", BARCODE_CODE128B, 0 },
    { "Code 128_C", BARCODE_CODE128, 1 },
};

/* Writes para.strText as a barcode BMP of about nBmpWidth x nBmpHeight pixels at path.
 * Returns 0, or a zint error code. */
int GenerateBarCode(const char *path, const char *name, BarCode_Paramater para)
{
    int count = sizeof(symbologies) / sizeof(symbologies[0]);
    int i, ret;
    size_t len = para.strText ? strlen(para.strText) : 0;
    struct zint_symbol *symbol;

    for (i = 0; i < count && strcmp(symbologies[i].name, name) != 0; i++)
        ;
    if (i == count || path == NULL || strlen(path) >= sizeof(symbol->outfile))
        return ZINT_ERROR_INVALID_OPTION;
    if (symbologies[i].digitPairs && (strspn(para.strText, "0123456789") != len || len % 2 != 0))
        return ZINT_ERROR_INVALID_DATA;

    symbol = ZBarcode_Create();
    if (symbol == NULL)
        return ZINT_ERROR_MEMORY;
    symbol->symbology = symbologies[i].symbology;
    symbol->show_hrt = para.bShowText ? 1 : 0;
    strcpy(symbol->outfile, path);
    ret = ZBarcode_Encode(symbol, (const unsigned char *) para.strText, (int) len);
    if (ret < ZINT_ERROR) {
        /* A raster module is 2 pixels wide at scale 1. The first buffer measures what the text
         * adds to the bars' height, so that the whole image comes out at the asked height. */
        symbol->scale = para.nBmpWidth / (2.0f * symbol->width);
        symbol->height = para.nBmpHeight / (2.0f * symbol->scale);
        ret = ZBarcode_Buffer(symbol, 0);
        if (ret < ZINT_ERROR) {
            symbol->height -= (symbol->bitmap_height - para.nBmpHeight) / (2.0f * symbol->scale);
            ret = ZBarcode_Print(symbol, 0);
        }
    }
    ZBarcode_Delete(symbol);
    return ret < ZINT_ERROR ? 0 : ret;
}
