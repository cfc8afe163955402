/*
 * Holds the Magicard driver's failure messages and the file names of its 32-bit and 64-bit native
 * libraries.
 */
namespace MagicardPrinterUtility
{
    public static class MagicardRes
    {
        public const string INITFAILED = "Magicard printer initialization failed";
        public const string UNINITFAILED = "Magicard printer uninitialization failed";
        public const string MAGIPRINT32DLL = "MagiPrint32.dll";
        public const string MAGIPRINT64DLL = "MagiPrint64.dll";
    }
}
