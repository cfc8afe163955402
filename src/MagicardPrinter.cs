/*
 * Gives a single shared Magicard printer object that runs on the common CMS printer DLL base class
 * and only sets the 32-bit and 64-bit DLL names. GetInstance builds and initializes it on first
 * use, and DestroyInstance uninitializes and clears it, both under one lock. The card operations
 * accept a printer name with a "[CONTACTLESS]" tag, matched in any letter case, and pass the bare
 * name on to the base class.
 */
using System;
using CMSPrinterTypes;
using HSUtils;
using PrinterInterface;

namespace MagicardPrinterUtility
{
    public class MagicardPrinter : CMSPrinterDLL
    {
        #region Singleton management
        // lock (_singletonGuard) is taken at the relevant points in the rest of the code to make it thread safe
        private static object _singletonGuard = new object();
        /// <summary>
        /// Stays null until GetInstance succeeds and again after DestroyInstance, so it never holds
        /// an instance whose Initialize failed.
        /// </summary>
        private static MagicardPrinter _MagicardPrinterInstance = null;

        public static MagicardPrinter GetInstance
        {
            get
            {
                lock (_singletonGuard)
                {
                    if (_MagicardPrinterInstance == null)
                    {
                        CommonReturnCode retB = CommonReturnCode.OK;
                        _MagicardPrinterInstance = new MagicardPrinter();
                        // Initialize runs inside the lock, so a second caller waits and cannot
                        // receive an object that is not yet initialized.
                        retB = _MagicardPrinterInstance.Initialize();

                        if (retB != CommonReturnCode.OK)
                        {
                            // A failed Initialize surfaces as a CommonException carrying the
                            // return code, not as a null instance.
                            // It is dropped so that the next call tries again.
                            _MagicardPrinterInstance = null;
                            throw new CommonException(MagicardRes.INITFAILED, retB);
                        }
                    }
                    return _MagicardPrinterInstance;
                }
            }
        }

        /// <summary>
        /// Returns a code instead of throwing. OK means there was no instance or Unitialize
        /// succeeded, a failed Unitialize gives its own code, and any other exception gives
        /// UNKNOWN.
        /// </summary>
        public static CommonReturnCode DestroyInstance()
        {
            CommonReturnCode retB = CommonReturnCode.OK;

            lock (_singletonGuard)
            {
                try
                {
                    if (_MagicardPrinterInstance != null)
                    {
                        retB = _MagicardPrinterInstance.Unitialize();
                        if (retB != CommonReturnCode.OK)
                        {
                            // Thrown only so the catch below logs it and turns it into the return
                            // code.
                            throw new CommonException(MagicardRes.UNINITFAILED, retB);
                        }
                    }
                }
                catch (CommonException ce)
                {
                    string errmsg = Utilities.__FUNCTION__ + " : Exception occurred - " + ce.Message + ".";
                    retB = ce.returnCode;
                    NLog.LogManager.GetCurrentClassLogger()?.Error(errmsg);
                    Utilities.DebugConsoleEntry(errmsg, true);
                }
                catch (Exception ex)
                {
                    retB = CommonReturnCode.UNKNOWN;
                    string errmsg = Utilities.__FUNCTION__ + " : Exception occurred - " + ex.Message + ".";
                    NLog.LogManager.GetCurrentClassLogger()?.Error(errmsg);
                    Utilities.DebugConsoleEntry(errmsg, true);
                }
                finally
                {
                    // Runs on success and on failure, so a failed uninitialize still clears the
                    // instance and the next GetInstance builds and initializes a new one.
                    _MagicardPrinterInstance = null;
                }
            }
            return retB;
        }
        #endregion

        private CMSPrintTypes _printerType = CMSPrintTypes.MAGICARD;
        /// <summary>
        /// Private so that objects can only be made through GetInstance.
        /// </summary>
        private MagicardPrinter()
        {
            _DLLName32Bit = MagicardRes.MAGIPRINT32DLL;
            _DLLName64Bit = MagicardRes.MAGIPRINT64DLL;
        }
        public override uint GetPrinterType
        {
            // Gives the numeric value of the MAGICARD enum member.
            get { return (uint)_printerType; }
        }
        public override string GetPrinterTypeString
        {
            get { return _printerType.ToStringValue(); }
        }

        public override CommonReturnCode FeedSmartCardToPrinter(string printerName, string logFilePath = null)
        {
            // ToUpper makes the match ignore case.
            if (printerName.ToUpper().Contains("[CONTACTLESS]"))
            {
                // Cuts the last 14 characters, which are the 13-character tag and the one
                // character before it, usually a space. For example, "Desk1 [contactless]" has 19
                // characters and keeps the first 5, "Desk1". The Trim then removes any space left
                // over.
                string barePrinterName = printerName.Substring(0, printerName.Length - 14);
                barePrinterName = barePrinterName.Trim();
                // A contactless printer is fed front and back even though the caller gave no feed
                // type. Calling base. sends it to the base class method directly, not to the
                // override below, so the name is not checked a second time.
                return base.FeedSmartCardToPrinter(barePrinterName, PrinterFeedType.FRONT_AND_BACK, logFilePath);
            }
            else
            {
                // Without the tag, the base class handles the call without a feed type.
                return base.FeedSmartCardToPrinter(printerName, logFilePath);
            }
        }

        public override CommonReturnCode FeedSmartCardToPrinter(string printerName, PrinterFeedType feedType, string logFilePath = null)
        {
            // The tag is handled the same way as in the overload above, but the caller's feedType
            // is passed on unchanged.
            if (printerName.ToUpper().Contains("[CONTACTLESS]"))
            {
                string barePrinterName = printerName.Substring(0, printerName.Length - 14);
                barePrinterName = barePrinterName.Trim();
                return base.FeedSmartCardToPrinter(barePrinterName, feedType, logFilePath);
            }
            else
            {
                return base.FeedSmartCardToPrinter(printerName, feedType, logFilePath);
            }
        }

        public override CommonReturnCode CheckPrinterStatus(string printerName, out PrinterStatus status, string logFilePath = null)
        {
            if (printerName.ToUpper().Contains("[CONTACTLESS]"))
            {
                string barePrinterName = printerName.Substring(0, printerName.Length - 14);
                barePrinterName = barePrinterName.Trim();
                // Only the name changes here. The status comes straight from the base class
                // through the out parameter.
                return base.CheckPrinterStatus(barePrinterName, out status, logFilePath);
            }
            else
            {
                return base.CheckPrinterStatus(printerName, out status, logFilePath);
            }
        }

        public override CommonReturnCode EjectCardFromPrinter(string printerName, string logFilePath = null)
        {
            if (printerName.ToUpper().Contains("[CONTACTLESS]"))
            {
                string barePrinterName = printerName.Substring(0, printerName.Length - 14);
                barePrinterName = barePrinterName.Trim();
                // The tag is removed for eject in the same way, so every card operation reaches
                // the base class with the bare name.
                return base.EjectCardFromPrinter(barePrinterName, logFilePath);
            }
            else
            {
                return base.EjectCardFromPrinter(printerName, logFilePath);
            }
        }

        public override CommonReturnCode PrintAndEjectCard(string printerName, bool isSmartCardGood, ImageDetailsContainer imgDetailCont, PrintStringContainer prntStrCont1, PrintStringContainer prntStrCont2, PrintStringContainer prntStrCont3, string logFilePath = null)
        {
            // The smart card result, the image and the three string containers go on unchanged.
            // Only the printer name is shortened.
            if (printerName.ToUpper().Contains("[CONTACTLESS]"))
            {
                string barePrinterName = printerName.Substring(0, printerName.Length - 14);
                barePrinterName = barePrinterName.Trim();

                return base.PrintAndEjectCard(barePrinterName, isSmartCardGood, imgDetailCont, prntStrCont1, prntStrCont2, prntStrCont3, logFilePath);
            }
            else
                return base.PrintAndEjectCard(printerName, isSmartCardGood, imgDetailCont, prntStrCont1, prntStrCont2, prntStrCont3, logFilePath);
        }
    }
}
