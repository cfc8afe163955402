namespace CMSPrinterTypes
{
    public enum CMSPrintTypes
    {
        MAGICARD = 1
    }

    public static class CMSPrintTypesExtensions
    {
        // The display name of a printer type.
        public static string ToStringValue(this CMSPrintTypes printType)
        {
            return printType == CMSPrintTypes.MAGICARD ? "Magicard" : printType.ToString();
        }
    }

    // FRONT_ONLY is the feed type used when none is given.
    public enum PrinterFeedType
    {
        FRONT_ONLY = 0,
        FRONT_AND_BACK = 1
    }

    public enum PrinterStatus
    {
        NO_CARD = 0,
        CARD_IN = 1
    }

    public class ImageDetailsContainer
    {
        public string ImagePath;
    }

    public class PrintStringContainer
    {
        public string Text;
    }
}
