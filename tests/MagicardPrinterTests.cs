/*
 * Checks the shared Magicard driver against its native library: the singleton lifecycle, the error
 * raised when the 64-bit library is missing, the type values, and the log lines written by feed,
 * status, eject and print. xUnit builds a new instance for each test, so every test gets its own
 * temp log and the shared printer is destroyed afterwards.
 */
using System;
using System.IO;
using CMSPrinterTypes;
using HSUtils;
using MagicardPrinterUtility;
using Xunit;

public class MagicardPrinterTests : IDisposable
{
    private const string Contactless = "Printer A [Contactless]";
    /// <summary>
    /// GetTempFileName creates the file empty, so ReadAllLines returns only what the calls under
    /// test write.
    /// </summary>
    private readonly string _log = Path.GetTempFileName();
    private readonly MagicardPrinter _printer = MagicardPrinter.GetInstance;

    public void Dispose()
    {
        MagicardPrinter.DestroyInstance();
        File.Delete(_log);
    }

    [Fact]
    public void GetInstanceSharesOneInstanceUntilDestroyed()
    {
        Assert.Same(_printer, MagicardPrinter.GetInstance);
        Assert.Equal(CommonReturnCode.OK, MagicardPrinter.DestroyInstance());
        Assert.NotSame(_printer, MagicardPrinter.GetInstance);
    }

    [Fact]
    public void GetInstanceThrowsOnEachCallWhileTheLibraryIsMissing()
    {
        // The field initializer has already created the instance, so it is destroyed first to
        // force a fresh load.
        MagicardPrinter.DestroyInstance();
        string dll = Path.Combine(AppContext.BaseDirectory, MagicardRes.MAGIPRINT64DLL);
        // Only the 64-bit name is moved, so this test expects a 64-bit process.
        File.Move(dll, dll + ".moved");
        // Two calls show that the failure is raised again rather than remembered.
        Exception first = Record.Exception(() => MagicardPrinter.GetInstance), again = Record.Exception(() => MagicardPrinter.GetInstance);
        // The library is restored before any assertion, so a failing check cannot leave it missing
        // for later tests.
        File.Move(dll + ".moved", dll);
        Assert.Equal(MagicardRes.INITFAILED, first.Message);
        Assert.Equal(CommonReturnCode.LIBRARY_NOT_FOUND, Assert.IsType<CommonException>(first).returnCode);
        Assert.IsType<CommonException>(again);
    }

    [Fact]
    public void PrinterTypeIsMagicard()
    {
        Assert.Equal((uint)CMSPrintTypes.MAGICARD, _printer.GetPrinterType);
        Assert.Equal("Magicard", _printer.GetPrinterTypeString);
    }

    [Fact]
    public void FeedGivesAContactlessNameBareAndFrontAndBackUnlessTold()
    {
        // A contactless name is expected in the log with its suffix dropped and fed FRONT_AND_BACK
        // when no feed type is given, while a plain name gets FRONT_ONLY.
        _printer.FeedSmartCardToPrinter(Contactless, _log);
        // The ejects pass no log path, so only feed lines reach the log.
        _printer.EjectCardFromPrinter("A");
        _printer.FeedSmartCardToPrinter("B", _log);
        _printer.EjectCardFromPrinter("B");
        _printer.FeedSmartCardToPrinter(Contactless, PrinterFeedType.FRONT_ONLY, _log);
        _printer.EjectCardFromPrinter("A");
        Assert.Equal(new[] { "Printer A: card fed FRONT_AND_BACK", "B: card fed FRONT_ONLY", "Printer A: card fed FRONT_ONLY" }, File.ReadAllLines(_log));
    }

    [Fact]
    public void StatusAndEjectFollowTheCard()
    {
        PrinterStatus status;
        _printer.FeedSmartCardToPrinter("A");
        Assert.Equal(CommonReturnCode.OK, _printer.CheckPrinterStatus(Contactless, out status, _log));
        Assert.Equal(PrinterStatus.CARD_IN, status);
        Assert.Equal(CommonReturnCode.OK, _printer.EjectCardFromPrinter(Contactless, _log));
        // The card fed under A was ejected through the contactless name, so a second eject finds
        // the printer empty.
        Assert.Equal(CommonReturnCode.NO_CARD_IN_PRINTER, _printer.EjectCardFromPrinter("A"));
        _printer.CheckPrinterStatus("A", out status);
        Assert.Equal(PrinterStatus.NO_CARD, status);
        Assert.Equal(new[] { "Printer A: status card in", "Printer A: card ejected" }, File.ReadAllLines(_log));
    }

    [Fact]
    public void PrintAndEjectPrintsOnlyAGoodCard()
    {
        ImageDetailsContainer image = new ImageDetailsContainer { ImagePath = "photo.png" };
        PrintStringContainer a = new PrintStringContainer { Text = "a" }, b = new PrintStringContainer { Text = "b" };
        _printer.FeedSmartCardToPrinter("A");
        Assert.Equal(CommonReturnCode.OK, _printer.PrintAndEjectCard(Contactless, true, image, a, b, a, _log));
        _printer.FeedSmartCardToPrinter("A");
        // false marks the card as bad, so it is expected to come out unprinted.
        _printer.PrintAndEjectCard("A", false, image, a, b, a, _log);
        Assert.Equal(new[] { "Printer A: printed photo.png, a / b / a", "A: card rejected unprinted" }, File.ReadAllLines(_log));
    }
}
