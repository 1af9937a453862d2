/*
 * Turns service status messages into log entries through a list of state rules read once from the
 * ServiceStatus configuration node. GetLogData asks each rule in configuration order and
 * concatenates what they yield, so one message can produce several entries or none. A rule matches
 * on the exact state text, and also on the exact operation text unless its operation is empty. It
 * then fills %Operation% and %State% into its format.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Keysight.Uxm.Platform.Messages.Configuration;
using Keysight.Uxm.Platform.Messages.Messages;

namespace Keysight.Uxm.Platform.Messages.LogDataBuilders
{
    class ServiceStatusLogBuilder
    {
        private readonly List<ServiceStateParser> _serviceStateParsers;

        private ServiceStatusLogBuilder()
        {
            XElement config = MsgConfiguration.GetSingleNode(MsgType.ServiceStatus.ToString());
            _serviceStateParsers = new List<ServiceStateParser>();

            IEnumerable<XElement> stateNodes = config.Descendants("Msg");

            foreach (XElement stateNode in stateNodes)
            {
                // Every Msg entry needs all four attributes. An empty OnOperation is kept and
                // later acts as a wildcard, and the level name is matched case-sensitively.
                ServiceStateParser parser = new ServiceStateParser(stateNode.Attribute("OnState").Value, stateNode.Attribute("OnOperation").Value, stateNode.Attribute("StringFormatStatus").Value, 
                    (LogDataLevel)System.Enum.Parse(typeof(LogDataLevel), stateNode.Attribute("Level").Value));

                _serviceStateParsers.Add(parser);
            }
        }

        private static readonly ServiceStatusLogBuilder instance = new ServiceStatusLogBuilder();

        public static ServiceStatusLogBuilder Instance
        {
            get
            {
                return instance;
            }
        }

        public ILogData[] GetLogData(MsgServiceStatus msg)
        {
            List<ILogData> result = new List<ILogData>();

            foreach (ServiceStateParser parser in _serviceStateParsers)
            {
                // Rules are not deduplicated: two rules matching the same state and operation both
                // add an entry.
                result.AddRange(parser.GetLogData(msg));
            }

            return result.ToArray();
        }

        private class ServiceStateParser
        {
            private readonly string _state;
            private readonly string _operation;
            private readonly string _format;
            private readonly LogDataLevel _level;

            public ServiceStateParser(string state, string operation, string format, LogDataLevel level)
            {
                _state = state;
                _operation = operation;
                _format = format;
                _level = level;
            }

            public IEnumerable<LogData> GetLogData(MsgServiceStatus msg)
            {
                if (msg.State == _state)
                {
                    // A rule with state "Running" and an empty operation matches every Running
                    // message; with operation "Start", it matches only Running messages whose
                    // operation is "Start".
                    if (string.IsNullOrEmpty(_operation) || msg.Operation == _operation)
                    {
                        LogData logInfo = new LogData()
                        {
                            Level = _level,
                            StatusMessage = _format,
                            HistoryMessage = _format
                        };

                        // Both replacements run on the status text only. HistoryMessage is then
                        // overwritten to match, replacing the unfilled format it was given above.
                        logInfo.StatusMessage = Regex.Replace(logInfo.StatusMessage, "%Operation%", msg.Operation);
                        logInfo.StatusMessage = Regex.Replace(logInfo.StatusMessage, "%State%", msg.State);
                        logInfo.HistoryMessage = logInfo.StatusMessage;

                        if (logInfo.Level == LogDataLevel.Error || logInfo.Level == LogDataLevel.Fatal)
                        {
                            if (logInfo.Assert == AssertState.Deasserted)
                            {
                                logInfo.Level = LogDataLevel.Warning;
                            }
                        }

                        yield return logInfo;
                    }
                }
            }
        }
    }
}
