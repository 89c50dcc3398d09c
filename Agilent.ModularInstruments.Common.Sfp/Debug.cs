using System;
using System.Diagnostics;

namespace Agilent.ModularInstruments.Common.Sfp
{
    /// <summary>
    /// Writes diagnostic text to the trace output.
    /// </summary>
    public static class Debug
    {
        public static void Print(string message)
        {
            Trace.WriteLine(message);
        }

        public static void PrintException(Exception ex)
        {
            Trace.WriteLine(ex.ToString());
        }
    }
}
