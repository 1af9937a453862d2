/*
 * Turns generic text messages into log entries using a table keyed by numeric code, read once from
 * the GenericText configuration node. GetLogData looks up the message's code and copies the stored
 * level and text. It stamps the entry with the code and the current local time, then fills %name%
 * placeholders from the message parameters.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Keysight.Uxm.Platform.Messages.Configuration;
using Keysight.Uxm.Platform.Messages.Messages;

namespace Keysight.Uxm.Platform.Messages.LogDataBuilders
{
    public class GenericTextLogBuilder
    {
        private readonly Dictionary<uint, LogData> _logDataFormats;

        private GenericTextLogBuilder()
        {
            _logDataFormats = new Dictionary<uint, LogData>();

            IEnumerable<XElement> msgNodes = MsgConfiguration.GetSingleNode(MsgType.GenericText.ToString()).Descendants("Msg");

            foreach (XElement msgNode in msgNodes)
            {
                LogData logInfo = new LogData();

                // Unlike the board status table, this table matches the level name
                // case-sensitively, and an unknown name throws.
                logInfo.Level = (LogDataLevel)System.Enum.Parse(typeof(LogDataLevel), msgNode.Attribute("Level").Value);
                logInfo.StatusMessage = msgNode.Attribute("StringFormatStatus").Value;

                // Code must be a decimal unsigned integer; a repeated code replaces the earlier
                // entry.
                _logDataFormats[uint.Parse(msgNode.Attribute("Code").Value)] = logInfo;
            }
        }

        private static readonly GenericTextLogBuilder instance = new GenericTextLogBuilder();

        public static GenericTextLogBuilder Instance
        {
            get
            {
                return instance;
            }
        }

        public ILogData[] GetLogData(MsgGenericText msg)
        {
            // An unknown code yields an empty array rather than an error.
            if (!_logDataFormats.ContainsKey(msg.Code))
            {
                return new ILogData[0];
            }

            LogData logDataFormat = _logDataFormats[msg.Code];
            ILogData logInfo = new LogData()
            {
                LoggerId = msg.Code,
                Level = logDataFormat.Level, 
                StatusMessage = logDataFormat.StatusMessage,
                HistoryMessage = logDataFormat.StatusMessage,
                Assert = AssertState.None,
                TimeStamp = System.DateTime.Now
            };

            // Each key goes into a regex pattern unescaped, and each value is used as a regex
            // replacement, so $ sequences in it act as substitutions. With format "Slot %Slot%
            // lost" and parameter Slot=3, the text becomes "Slot 3 lost".
            foreach (KeyValuePair<string, string> kvp in msg.parameters)
            {
                string paramPattern = "%" + kvp.Key + "%";
                logInfo.StatusMessage = Regex.Replace(logInfo.StatusMessage, paramPattern, kvp.Value);
                logInfo.HistoryMessage = logInfo.StatusMessage;
            }

            if (logInfo.Level == LogDataLevel.Error || logInfo.Level == LogDataLevel.Fatal)
            {
                if (logInfo.Assert == AssertState.Deasserted)
                {
                    logInfo.Level = LogDataLevel.Warning;
                }
            }

            return new ILogData[] { logInfo };
        }
    }
}
