/*
 * Turns board status messages into log entries using a table read once from the StateParser
 * configuration node. The single shared instance loads every Msg entry, keyed by its OnState text,
 * with a level and a text format. GetLogData looks up the message's current state by exact,
 * case-sensitive key and returns at most one entry, with the board name filled in.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Keysight.Uxm.Platform.Messages.Configuration;
using Keysight.Uxm.Platform.Messages.Messages;

namespace Keysight.Uxm.Platform.Messages.LogDataBuilders
{
    public class BoardStatusLogBuilder
    {
        struct BoardStateParseInfo
        {
            public LogDataLevel Level;
            public string Format;
        }

        private readonly Dictionary<string, BoardStateParseInfo> _stateParser;

        private BoardStatusLogBuilder()
        {
            _stateParser = new Dictionary<string, BoardStateParseInfo>();

            IEnumerable<XElement> stateNodes = MsgConfiguration.GetSingleNode("StateParser").Descendants("Msg");

            foreach (XElement stateNode in stateNodes)
            {
                BoardStateParseInfo logInfo = new BoardStateParseInfo();

                // The level name is parsed ignoring case, so "error" and "Error" both give Error;
                // an unknown name or a missing attribute throws.
                logInfo.Level = (LogDataLevel)System.Enum.Parse(typeof(LogDataLevel), stateNode.Attribute("Level").Value,true);
                logInfo.Format = stateNode.Attribute("StringFormatStatus").Value;

                // A repeated OnState overwrites the earlier entry, so the last one in the
                // configuration wins.
                _stateParser[stateNode.Attribute("OnState").Value] = logInfo;
            }
        }

        private static readonly BoardStatusLogBuilder instance = new BoardStatusLogBuilder();

        public static BoardStatusLogBuilder Instance
        {
            get
            {
                return instance;
            }
        }

        public ILogData[] GetLogData(MsgBoardStatus msg)
        {
            List<ILogData> logs = new List<ILogData>();

            // A message carrying any instrument information produces no entries at all.
            if (msg.InstrumentInformation.Count > 0)
            {
                return logs.ToArray();
            }

            BoardStateParseInfo parserInfo;
            if (_stateParser.TryGetValue(msg.CurrentState, out parserInfo))
            {
                // The replacement is plain string replacement, so "%Board%" is matched literally;
                // with board "B2" and format "%Board% ready", the text becomes "B2 ready".
                ILogData logInfo = new LogData()
                {
                    Level = parserInfo.Level,
                    StatusMessage = parserInfo.Format.Replace("%Board%", msg.BoardName),
                    HistoryMessage = parserInfo.Format.Replace("%Board%", msg.BoardName)
                };

                if (logInfo.Level == LogDataLevel.Error || logInfo.Level == LogDataLevel.Fatal)
                {
                    if (logInfo.Assert == AssertState.Deasserted)
                    {
                        logInfo.Level = LogDataLevel.Warning;
                    }
                }

                logs.Add(logInfo);
            }

            return logs.ToArray();
        }
    }
}
