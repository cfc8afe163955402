/*
 * Drives one card through feed, a status check, print and eject, a second status check and a final
 * eject on the shared Magicard printer. It prints each result code, then releases the shared
 * instance.
 */
using System;
using CMSPrinterTypes;
using MagicardPrinterUtility;

namespace Example
{
    // Issues one card as a card issuing program would: Example "printer name" [log file path]
    public static class Program
    {
        public static void Main(string[] args)
        {
            // At least one argument is required; with none, args[0] throws
            // IndexOutOfRangeException.
            string printerName = args[0];
            string logFilePath = args.Length > 1 ? args[1] : null;
            PrintStringContainer line = new PrintStringContainer { Text = "Jo Bloggs" };

            MagicardPrinter printer = MagicardPrinter.GetInstance;
            Console.WriteLine("Type: " + printer.GetPrinterType + " " + printer.GetPrinterTypeString);
            Console.WriteLine("Feed: " + printer.FeedSmartCardToPrinter(printerName, logFilePath));
            Console.WriteLine("Status: " + printer.CheckPrinterStatus(printerName, out PrinterStatus status, logFilePath) + " " + status);
            // The one container fills all three text lines, and true marks the card as good.
            Console.WriteLine("Print and eject: " + printer.PrintAndEjectCard(printerName, true, new ImageDetailsContainer { ImagePath = "photo.png" }, line, line, line, logFilePath));
            Console.WriteLine("Status: " + printer.CheckPrinterStatus(printerName, out status, logFilePath) + " " + status);
            Console.WriteLine("Eject: " + printer.EjectCardFromPrinter(printerName, logFilePath));
            Console.WriteLine("Destroy: " + MagicardPrinter.DestroyInstance());
        }
    }
}
