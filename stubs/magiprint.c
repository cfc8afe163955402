/* Stand-in for the printer and its native library: one printer holding at most one card. Each
 * call logs the name it got and what it did, and returns CommonReturnCode numbers. */
#include <stdarg.h>
#include <stdio.h>

enum { OK = 0, CARD_IN_PRINTER = 4, NO_CARD_IN_PRINTER = 5 };

static int cardIn = 0;

static int Log(int ret, const char *logFilePath, const char *format, ...)
{
    va_list args;
    FILE *f = logFilePath ? fopen(logFilePath, "a") : NULL;

    if (f)
    {
        va_start(args, format);
        vfprintf(f, format, args);
        va_end(args);
        fclose(f);
    }
    return ret;
}

int FeedCard(const char *printerName, int feedType, const char *logFilePath)
{
    if (cardIn)
        return Log(CARD_IN_PRINTER, logFilePath, "%s: feed refused, a card is in\n", printerName);
    cardIn = 1;
    return Log(OK, logFilePath, "%s: card fed %s\n", printerName, feedType ? "FRONT_AND_BACK" : "FRONT_ONLY");
}

int CheckStatus(const char *printerName, int *status, const char *logFilePath)
{
    *status = cardIn;
    return Log(OK, logFilePath, "%s: status %s\n", printerName, cardIn ? "card in" : "no card");
}

int EjectCard(const char *printerName, const char *logFilePath)
{
    if (!cardIn)
        return Log(NO_CARD_IN_PRINTER, logFilePath, "%s: eject refused, no card in\n", printerName);
    cardIn = 0;
    return Log(OK, logFilePath, "%s: card ejected\n", printerName);
}

int PrintAndEject(const char *printerName, int isSmartCardGood, const char *imagePath, const char *line1,
                  const char *line2, const char *line3, const char *logFilePath)
{
    if (!cardIn)
        return Log(NO_CARD_IN_PRINTER, logFilePath, "%s: print refused, no card in\n", printerName);
    cardIn = 0;
    if (!isSmartCardGood)
        return Log(OK, logFilePath, "%s: card rejected unprinted\n", printerName);
    return Log(OK, logFilePath, "%s: printed %s, %s / %s / %s\n", printerName, imagePath, line1, line2, line3);
}
