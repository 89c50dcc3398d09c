using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Agilent.ModularInstruments.Common.Sfp
{
    /// <summary>
    /// Keeps the reported errors in order and tells the main window of each one through
    /// ErrorReported, so that it names no window type itself.
    /// </summary>
    public static class ErrorReporter
    {
        private static List<string> mErrors = new List<string>();

        public static event Action<string> ErrorReported;

        public static ReadOnlyCollection<string> Errors
        {
            get { return mErrors.AsReadOnly(); }
        }

        public static void ReportError(Exception ex)
        {
            ReportError(ex.Message, ex);
        }

        /// <summary>
        /// The exception's message is added to the text unless the text already holds it.
        /// </summary>
        public static void ReportError(string message, Exception ex)
        {
            string text = message.Contains(ex.Message) ? message : message + " " + ex.Message;
            mErrors.Add(text);
            Debug.Print(text);
            if (ErrorReported != null)
            {
                ErrorReported(text);
            }
        }

        public static void ClearErrors()
        {
            mErrors.Clear();
        }
    }
}
