/*
 * Turns assertion-event messages into log entries using per-code templates that a shared singleton
 * reads once from the AssertionEvent configuration section. The constructor fills a table that
 * maps each code to its template. GetLogData looks up the message code, picks the asserted or
 * cleared text, fills in the message parameters and lowers the severity when the event is
 * deasserted.
 */
namespace Keysight.Uxm.Platform.Messages.LogDataBuilders
{
    using System;
    using System.Collections.Generic;
    using System.Text.RegularExpressions;
    using System.Xml.Linq;
    using Configuration;
    using Messages;

    public class AssertionEventLogBuilder
    {
        private static readonly AssertionEventLogBuilder instance = new AssertionEventLogBuilder();
        private readonly Dictionary<uint, LogData> _logDataFormats;
       
        public static AssertionEventLogBuilder Instance
        {
            get { return instance; }
        }

        private AssertionEventLogBuilder()
        {
            _logDataFormats = new Dictionary<uint, LogData>();
            // Each Msg element yields one template keyed by its Code attribute, and a repeated
            // code overwrites the earlier template. Level must match an enum member name exactly,
            // because this parse is case-sensitive.
            foreach (var node in MsgConfiguration.GetSingleNode(MsgType.AssertionEvent.ToString()).Descendants("Msg"))
            {
                var data = new LogData();
                data.Level = (LogDataLevel)Enum.Parse(typeof(LogDataLevel), node.Attribute("Level").Value);
                data.StatusMessage = node.Attribute("StringFormatStatus").Value;
                // Missing assert text falls back to the status text. Missing cleared text becomes
                // the status text in quotes followed by "cleared", so "Fan %Id% stopped" gives
                // "\"Fan %Id% stopped\" cleared".
                data.MessageAsserted = node.Attribute("StringFormatAssert")==null ? data.StatusMessage :node.Attribute("StringFormatAssert").Value ;
                data.MessageDesasserted = node.Attribute("StringFormatDesassert") == null ? String.Format(@"""{0}"" cleared", data.StatusMessage) : node.Attribute("StringFormatDesassert").Value;

                _logDataFormats[uint.Parse(node.Attribute("Code").Value)] = data;
            }
        }

        public ILogData[] GetLogData(MsgAssertionEvent msg)
        {
            // A code without a template produces no log entries rather than an error.
            if (!_logDataFormats.ContainsKey(msg.Code))  return new ILogData[0];
            var logDataFormat = _logDataFormats[msg.Code];

            var data = new LogData
            {
                LoggerId = msg.Code,
                Level = logDataFormat.Level,
                StatusMessage = logDataFormat.StatusMessage,
                HistoryMessage = msg.Assert == AssertState.Asserted ? logDataFormat.MessageAsserted : logDataFormat.MessageDesasserted,
                Assert = msg.Assert,
                TimeStamp = DateTime.Now
            };

            // Each parameter replaces its %Name% placeholder in both texts, so with Id=2, "Fan
            // %Id% stopped" becomes "Fan 2 stopped". A placeholder with no matching parameter
            // stays in the text.
            foreach (var param in msg.parameters)
            {
                var replace = "%" + param.Key + "%";
                data.StatusMessage  = Regex.Replace(data.StatusMessage, replace, param.Value);
                data.HistoryMessage = Regex.Replace(data.HistoryMessage, replace, param.Value);
            }

            // A deasserted Error or Fatal entry is logged as Warning instead.
            if (data.Level == LogDataLevel.Error || data.Level == LogDataLevel.Fatal)
            {
                if (data.Assert == AssertState.Deasserted) data.Level = LogDataLevel.Warning;
            }

            return new ILogData[] { data };
        }
    }
}
