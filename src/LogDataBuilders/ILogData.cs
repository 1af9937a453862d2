/*
 * Defines the log entry shape that every builder returns. It also defines the severity levels,
 * numbered from 0 for Debug up to 4 for Fatal, and the assertion states.
 */
using System;

namespace Keysight.Uxm.Platform.Messages.LogDataBuilders
{
    public enum LogDataLevel : int
    {
        Debug,
        Info,
        Warning,
        Error,
        Fatal
    }

    /// <summary>
    /// None is 0, so a new entry starts as None unless set.
    /// </summary>
    public enum AssertState : int { None , Deasserted , Asserted }

    public interface ILogData
    {
        AssertState Assert { get; set; }
        uint LoggerId { get; set; }
        LogDataLevel Level { get; set; }
        string StatusMessage { get; set; }
        string HistoryMessage { get; set; }
        DateTime TimeStamp { get; set; }
    }
}
