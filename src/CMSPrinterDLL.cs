/*
 * Loads a printer's native library for the process's bitness and binds four of its exports to
 * delegates. After that, each public card call passes its arguments straight to the bound function
 * and returns that function's code. Derived drivers supply the two library names and the printer
 * type. Initialize must return OK before any card call, and Unitialize releases the library.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using CMSPrinterTypes;
using HSUtils;

namespace PrinterInterface
{
    // Base of the printer drivers: loads the printer's native library and hands each card call to it.
    public abstract class CMSPrinterDLL
    {
        // Each delegate binds the library function of its name.
        private delegate CommonReturnCode FeedCard(string printerName, PrinterFeedType feedType, string logFilePath);
        private delegate CommonReturnCode CheckStatus(string printerName, out PrinterStatus status, string logFilePath);
        private delegate CommonReturnCode EjectCard(string printerName, string logFilePath);
        private delegate CommonReturnCode PrintAndEject(string printerName, bool isSmartCardGood, string imagePath, string line1, string line2, string line3, string logFilePath);

        /// <summary>
        /// Derived classes must set both names before Initialize, since the one chosen by
        /// Environment.Is64BitProcess is combined into the load path.
        /// </summary>
        protected string _DLLName32Bit;
        protected string _DLLName64Bit;
        private IntPtr _dllHandle;
        private FeedCard _feedCard;
        private CheckStatus _checkStatus;
        private EjectCard _ejectCard;
        private PrintAndEject _printAndEject;

        public abstract uint GetPrinterType { get; }
        public abstract string GetPrinterTypeString { get; }

        public CommonReturnCode Initialize()
        {
            // Loads the library named for the process's bitness from this assembly's folder.
            string dllPath = Path.Combine(Path.GetDirectoryName(typeof(CMSPrinterDLL).Assembly.Location), Environment.Is64BitProcess ? _DLLName64Bit : _DLLName32Bit);
            // A failed load leaves every delegate unbound and reports LIBRARY_NOT_FOUND.
            if (!NativeLibrary.TryLoad(dllPath, out _dllHandle))
            {
                return CommonReturnCode.LIBRARY_NOT_FOUND;
            }
            try
            {
                _feedCard = GetFunction<FeedCard>();
                _checkStatus = GetFunction<CheckStatus>();
                _ejectCard = GetFunction<EjectCard>();
                _printAndEject = GetFunction<PrintAndEject>();
            }
            catch (EntryPointNotFoundException)
            {
                // GetExport throws EntryPointNotFoundException for a missing export, and the
                // library is freed here so that a partial binding does not keep it loaded.
                Unitialize();
                return CommonReturnCode.FUNCTION_NOT_FOUND;
            }
            return CommonReturnCode.OK;
        }

        private T GetFunction<T>()
        {
            // The export is looked up by the delegate type's simple name, so renaming a delegate
            // changes which function is bound; for example, CheckStatus binds the export
            // CheckStatus.
            return Marshal.GetDelegateForFunctionPointer<T>(NativeLibrary.GetExport(_dllHandle, typeof(T).Name));
        }

        public CommonReturnCode Unitialize()
        {
            NativeLibrary.Free(_dllHandle);
            return CommonReturnCode.OK;
        }

        public virtual CommonReturnCode FeedSmartCardToPrinter(string printerName, string logFilePath = null)
        {
            // Callers that give no feed type get FRONT_ONLY, and derived drivers may override
            // either overload.
            return FeedSmartCardToPrinter(printerName, PrinterFeedType.FRONT_ONLY, logFilePath);
        }

        public virtual CommonReturnCode FeedSmartCardToPrinter(string printerName, PrinterFeedType feedType, string logFilePath = null)
        {
            // If Initialize has not returned OK, the delegate is null and the call throws
            // NullReferenceException.
            return _feedCard(printerName, feedType, logFilePath);
        }

        public virtual CommonReturnCode CheckPrinterStatus(string printerName, out PrinterStatus status, string logFilePath = null)
        {
            return _checkStatus(printerName, out status, logFilePath);
        }

        public virtual CommonReturnCode EjectCardFromPrinter(string printerName, string logFilePath = null)
        {
            return _ejectCard(printerName, logFilePath);
        }

        public virtual CommonReturnCode PrintAndEjectCard(string printerName, bool isSmartCardGood, ImageDetailsContainer imgDetailCont, PrintStringContainer prntStrCont1, PrintStringContainer prntStrCont2, PrintStringContainer prntStrCont3, string logFilePath = null)
        {
            // Each container is dereferenced here, so a null container throws before the library
            // is reached.
            return _printAndEject(printerName, isSmartCardGood, imgDetailCont.ImagePath, prntStrCont1.Text, prntStrCont2.Text, prntStrCont3.Text, logFilePath);
        }
    }
}
