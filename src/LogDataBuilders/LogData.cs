/*
 * Plain settable implementation of ILogData. Its two extra message properties are not on the
 * interface, so only code holding a LogData reference can reach them.
 */
using System;

namespace Keysight.Uxm.Platform.Messages.LogDataBuilders
{
    public class LogData : ILogData
    {
        public uint LoggerId { get; set; }
        public AssertState Assert { get; set; }
        public LogDataLevel Level { get; set; }
        public string StatusMessage { get; set; }
        public string HistoryMessage { get; set; }
        public string MessageAsserted { get; set; }
        public string MessageDesasserted { get; set; }
        public DateTime TimeStamp { get; set; }
    }

}
