/*
 * Trace levels, the delegate for trace events, and the event arguments that carry a level, time
 * stamp, message and sender tag.
 */
using System;

namespace MethodManager.Common
{
    // same numbering as Warp3Core.MagellanTraceMsgLevel (0 off .. 5 everything).
    public enum TraceMsgLevel
    {
        /// <summary>
        /// The members after this one count up from 1, so TraceEverything is 5.
        /// </summary>
        TraceErrors = 1,
        TraceWarnings,
        TraceStatus,
        TraceChatter,
        TraceEverything
    }

    public delegate void MMTraceMsgDelegate(object sender, MMTraceMsgEventArgs e);

    public class MMTraceMsgEventArgs : EventArgs
    {
        /// <summary>
        /// Only the constructor sets the properties, so a handler sees the values that were fixed
        /// when the event was raised.
        /// </summary>
        public MMTraceMsgEventArgs(TraceMsgLevel level, DateTime timeStamp, string message, string senderTag)
        {
            TraceMsgLevel = level;
            TimeStamp = timeStamp;
            Message = message;
            SenderTag = senderTag;
        }

        public TraceMsgLevel TraceMsgLevel { get; private set; }
        public DateTime TimeStamp { get; private set; }
        public string SenderTag { get; private set; }
        public string Message { get; private set; }
    }
}
