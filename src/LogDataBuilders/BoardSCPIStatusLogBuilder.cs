/*
 * Builds log entries for board status messages from two configuration-driven tables held by a
 * singleton: register parsers per board type and instrument, and state templates per board state.
 * GetLogData adds at most one entry for the current state, plus whatever the OPER and QUEST
 * parsers return for each reported instrument. It then stamps every entry with the time, the
 * assert state, a history text and a logger ID. The logger ID adds the configured CodeOffset to a
 * packed value built from the board model and two numeric parts of the board name.
 */
namespace Keysight.Uxm.Platform.Messages.LogDataBuilders
{
    using System;
    using System.Collections.Generic;
    using Configuration;
    using Messages;

    using System.Linq;
    using System.Xml.Linq;

    public class BoardSCPIStatusLogBuilder
    {
        private static readonly BoardSCPIStatusLogBuilder instance = new BoardSCPIStatusLogBuilder();

        /// <summary>
        /// Keyed by board type, which is the text before the first '-' or '.' in a board name.
        /// </summary>
        private readonly Dictionary<string, BoardRegisterParsers> _registerParsers;
        /// <summary>
        /// Keyed by the state string that a board reports as CurrentState.
        /// </summary>
        private readonly Dictionary<string, BoardStateParseInfo>  _stateParser;
        private readonly uint _loggerIdOffset;
  
        public static BoardSCPIStatusLogBuilder Instance
        {
            get { return instance; }
        }

        private BoardSCPIStatusLogBuilder()
        {
            _registerParsers = new Dictionary<string, BoardRegisterParsers>();
            // Base value added to every logger ID this builder produces.
            _loggerIdOffset = uint.Parse(MsgConfiguration.GetSingleNode("BoardStatus").Attribute("CodeOffset").Value);
          
            var boardNodes = MsgConfiguration.GetSingleNode("SCPIRegisterParsers").Descendants("Board");

            foreach (var boardNode in boardNodes)
            {
                var boardType = boardNode.Attribute("Type").Value;
                // A board type may appear only once in the configuration. A second Board element
                // with the same Type aborts construction with an exception.
                if (_registerParsers.ContainsKey(boardType)) throw new ArgumentException("Configuration error");

                var boardRegisterParsers = new BoardRegisterParsers();
                boardRegisterParsers.QuestRegisterParsers = new Dictionary<string, SCPIRegisterParser>();
                boardRegisterParsers.OperRegisterParsers = new Dictionary<string, SCPIRegisterParser>();
                var registerParserNodes = boardNode.Descendants("RegisterParser");

                foreach (var registerParserNode in registerParserNodes)
                {
                    var instrumentName = registerParserNode.Attribute("Instrument").Value;
                    // Each RegisterParser goes into the OPER or QUEST table, keyed by its
                    // Instrument attribute. A repeated instrument for the same register overwrites
                    // the earlier parser, and any other Register value aborts construction.
                    switch (registerParserNode.Attribute("Register").Value)
                    {
                        case "OPER":
                            boardRegisterParsers.OperRegisterParsers[instrumentName] = new SCPIRegisterParser(registerParserNode);
                            break;
                        case "QUEST":
                            boardRegisterParsers.QuestRegisterParsers[instrumentName] = new SCPIRegisterParser(registerParserNode);
                            break;
                        default:
                            throw new ArgumentException("Configuration Error");
                    }
                }

                _registerParsers[boardType] = boardRegisterParsers;
            }

            //Create the board state parsers

            _stateParser = new Dictionary<string, BoardStateParseInfo>();
            var stateParserNodes = MsgConfiguration.GetSingleNode("StateParser").Descendants("Msg");
            foreach (var stateParserNode in stateParserNodes)
            {
                var stateParserInfo = new BoardStateParseInfo
                {
                    Level = (LogDataLevel)Enum.Parse(typeof(LogDataLevel), stateParserNode.Attribute("Level").Value, true),
                    Format = stateParserNode.Attribute("StringFormatStatus").Value
                };

                // A repeated OnState value overwrites the earlier template.
                _stateParser[stateParserNode.Attribute("OnState").Value] = stateParserInfo;
            }
        }

        private enum BoardModel { Unknown = 0, ICM = 1, AUXM = 2, SPM = 3, PPM = 4, RFM = 5, SPC = 6, CCTAMC14 = 7, VDTAMC592 = 8, DCB = 9, MSB = 10, VDTAMC702 = 11 }
        /// <summary>
        /// Packs a name of the form Model.xxxN.xxxM into one number: the model's enum value goes in
        /// bits 16 and up, N in bits 8-15 and M in the low byte. For "SPM.abc2.abc5", SPM is 3,
        /// which gives (3 &lt;&lt; 16) | (2 &lt;&lt; 8) | 5 = 0x030205. An unknown model, fewer
        /// than three segments or a non-numeric remainder throws.
        /// </summary>
        private uint GetBoardIdOffset(string boardName)
        {
            var nameArray = boardName.Split('.');
            var boardModel = (BoardModel)Enum.Parse(typeof(BoardModel), nameArray[0], true);

            // The first three characters of the second and third segments are dropped, and the
            // rest is parsed as an unsigned number.
            var apt = uint.Parse(nameArray[1].Remove(0, 3));          
            var aptPosition = uint.Parse(nameArray[2].Remove(0, 3));

            return ((uint)boardModel << 16) | (apt << 8) | aptPosition;
        }

        struct BoardRegisterParsers
        {
            internal Dictionary<string, SCPIRegisterParser> OperRegisterParsers;
            internal Dictionary<string, SCPIRegisterParser> QuestRegisterParsers;
        }

        struct BoardStateParseInfo
        {
            public LogDataLevel Level;
            public string Format;
        }

        internal ILogData[] GetLogData(MsgBoardStatus msg)
        {
            var logdata = new List<ILogData>();

            BoardStateParseInfo stateInfo;
            // An unknown CurrentState adds no state entry.
            if (_stateParser.TryGetValue(msg.CurrentState, out stateInfo))
            {
                var item = new LogData();
                item.Level = stateInfo.Level;
                item.LoggerId = _loggerIdOffset + GetBoardIdOffset(msg.BoardName);
                item.StatusMessage = stateInfo.Format.Replace("%Board%", msg.BoardName);
                item.HistoryMessage = stateInfo.Format.Replace("%Board%", msg.BoardName);

                logdata.Add(item);
            }

            // The board class is the text before the first '-' or '.', for example "SPM" for
            // "SPM.abc2.abc5".
            var boardClass = msg.BoardName.Split(new char[]{'-', '.'})[0];
            BoardRegisterParsers boardRegisterParsers;
            
            if (_registerParsers.TryGetValue(boardClass, out boardRegisterParsers))
            {
                // Each parser receives only the value of its own register. An instrument with no
                // parser for a register is skipped for that register.
                foreach (var info in msg.InstrumentInformation)
                {
                    if (boardRegisterParsers.OperRegisterParsers.ContainsKey(info.Name))
                    {
                        logdata.AddRange(boardRegisterParsers.OperRegisterParsers[info.Name].GetLogData(info.OPER));
                    }
                    if (boardRegisterParsers.QuestRegisterParsers.ContainsKey(info.Name))
                    {
                        logdata.AddRange(boardRegisterParsers.QuestRegisterParsers[info.Name].GetLogData(info.QUEST));
                    }
                }
            }

            // This pass runs over every entry, including the state entry. It overwrites the logger
            // ID and history text set above, and it replaces %Board% in the status texts returned
            // by the register parsers.
            logdata.ForEach( l =>
            {
                l.TimeStamp = DateTime.Now;
                l.Assert = msg.Assert;
                l.LoggerId = _loggerIdOffset + GetBoardIdOffset(msg.BoardName);
                l.StatusMessage = l.StatusMessage.Replace("%Board%", msg.BoardName);
                // History text is the status text when the entry is asserted, and "\"<status>\"
                // cleared" for any other state.
                l.HistoryMessage = msg.Assert == AssertState.Asserted ? l.StatusMessage : String.Format(@"""{0}"" cleared", l.StatusMessage);
                // As with assertion events, a deasserted Error or Fatal entry is downgraded to
                // Warning.
                if (l.Level == LogDataLevel.Error || l.Level == LogDataLevel.Fatal)
                {
                    if (l.Assert == AssertState.Deasserted) l.Level = LogDataLevel.Warning;
                }
            });

            return logdata.ToArray();          
        }
    }
}
