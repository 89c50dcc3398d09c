using System;
using System.Collections.Generic;

namespace Agilent.ModularInstruments.Common.Sfp
{
    /// <summary>
    /// The driver call log: one call a line, such as "Alarm.MinRPM(Fan, 1000)", keeping only the
    /// newest MaxHistoryBufferSize lines.
    /// </summary>
    public class CommandHistory
    {
        private IStatus mStatus;
        private List<string> mCalls = new List<string>();

        public CommandHistory(IStatus status)
        {
            mStatus = status;
        }

        public void AddComCall(string call, params object[] args)
        {
            mCalls.Add(call + "(" + String.Join(", ", args) + ")");
            // The oldest lines are dropped once the buffer is full.
            while (mCalls.Count > mStatus.MaxHistoryBufferSize)
            {
                mCalls.RemoveAt(0);
            }
        }

        public string History
        {
            get { return String.Join(Environment.NewLine, mCalls); }
        }

        public void Clear()
        {
            mCalls.Clear();
        }
    }
}
