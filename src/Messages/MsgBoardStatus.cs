/*
 * A board status message holding a board name, the reported state, an assert state and the
 * OPER/QUEST register values of each instrument. It round-trips through XML with a BoardStatus
 * root, one attribute per field and one Instrument child per instrument. Its log entries come from
 * the board SCPI status builder.
 */
namespace Keysight.Uxm.Platform.Messages.Messages
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Linq;
    using LogDataBuilders;

    public class MsgBoardStatus : ILogDecoder
    {
        public string BoardName;
        public string CurrentState;
        public AssertState Assert;
        public List<InstrumentInfo> InstrumentInformation;

        public MsgType MsgType
        {
            get { return privateType; }
        }

        private readonly MsgType privateType = MsgType.BoardStatus;

        /// <summary>
        /// The instrument list is stored as given rather than copied, so later changes made by the
        /// caller show up in this message.
        /// </summary>
        public MsgBoardStatus(string boardName, string state, AssertState assert, List<InstrumentInfo> instruments)
        {
            BoardName = boardName;
            CurrentState = state;
            Assert = assert;
            InstrumentInformation = instruments;
        }

        public MsgBoardStatus(string xmlData)
        {
            var root = XElement.Parse(xmlData);
            if (root.Name != this.MsgType.ToString()) throw new ArgumentException("Invalid data");
            InstrumentInformation = new List<InstrumentInfo>();
            BoardName =  root.Attribute("Name").Value;
            // A missing Assert attribute is read as None, while Name and CurrentState are
            // required.
            var assertString  = root.Attribute("Assert") == null ? "None" : root.Attribute("Assert").Value;
            Assert = (AssertState)Enum.Parse(typeof(AssertState), assertString);
            CurrentState = root.Attribute("CurrentState").Value;
      
            foreach (var instrument in root.Descendants("Instrument"))
            {
                InstrumentInfo info;
                info.Name = instrument.Attribute("Name").Value;
                // Register values are parsed as decimal text, and a missing attribute or a
                // non-numeric value throws.
                info.OPER = Convert.ToUInt32(instrument.Attribute("OPER").Value);
                info.QUEST = Convert.ToUInt32(instrument.Attribute("QUEST").Value);
                InstrumentInformation.Add(info);
            }
        }

        public string ToXMLString()
        {
            var root = new XElement(privateType.ToString(),
                new XAttribute("Name", BoardName),
                new XAttribute("CurrentState", CurrentState),
                new XAttribute("Assert",Assert));

            foreach(var info in InstrumentInformation)
            {
                var item = new XElement("Instrument",
                    new XAttribute("Name", info.Name),
                    new XAttribute("OPER", info.OPER),
                    new XAttribute("QUEST", info.QUEST));

                root.Add(item);
            }

            return root.ToString();
        }

        public ILogData[] GetLogData()
        {
            return BoardSCPIStatusLogBuilder.Instance.GetLogData(this);
        }

        public struct InstrumentInfo
        {
            public string Name;
            public uint OPER;
            public uint QUEST;
        }
    }
}
