/*
 * Defines return codes, an exception that carries one, and helpers that get the calling method's
 * name from the stack and write a line to standard output or standard error.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace HSUtils
{
    // The card refusals carry the same numbers as the printer library's.
    public enum CommonReturnCode
    {
        OK = 0,
        UNKNOWN = 1,
        LIBRARY_NOT_FOUND = 2,
        FUNCTION_NOT_FOUND = 3,
        CARD_IN_PRINTER = 4,
        NO_CARD_IN_PRINTER = 5
    }

    public class CommonException : Exception
    {
        public readonly CommonReturnCode returnCode;

        public CommonException(string message, CommonReturnCode code) : base(message)
        {
            returnCode = code;
        }
    }

    public static class Utilities
    {
        // The name of the method that reads it.
        public static string __FUNCTION__
        {
            // NoInlining keeps this getter in its own stack frame, so frame 1 is the method that
            // read it; inlined, frame 1 would be one level too high.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return new StackFrame(1).GetMethod().Name; }
        }

        public static void DebugConsoleEntry(string entry, bool isError)
        {
            (isError ? Console.Error : Console.Out).WriteLine(entry);
        }
    }
}
