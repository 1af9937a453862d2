/*
 * A service status message with a state and an operation. It is stored as a ServiceStatus element
 * whose CurrentState and Operation attributes hold them, and its log entries come from the service
 * status builder.
 */
namespace Keysight.Uxm.Platform.Messages.Messages
{
    using System;
    using System.Xml.Linq;
    using LogDataBuilders;

    public class MsgServiceStatus : ILogDecoder
    {
        internal string State;
        internal string Operation;

        public MsgType MsgType
        {
            get { return privateType; }
        }

        private readonly MsgType privateType = MsgType.ServiceStatus;

        public MsgServiceStatus(string state, string operation)
        {
            State = state;
            Operation = operation;
        }

        public MsgServiceStatus(string xmlData)
        {
            var root = XElement.Parse(xmlData);
            if (root.Name != this.MsgType.ToString()) throw new ArgumentException("Invalid data");
            State = root.Attribute("CurrentState").Value;
            // Operation defaults to an empty string when the attribute is missing. ToXMLString
            // always writes it, so a round trip yields an empty Operation attribute rather than no
            // attribute.
            Operation = string.Empty;
            if (root.Attribute("Operation") != null)
            {
                Operation = root.Attribute("Operation").Value;
            }
        }

        public string ToXMLString()
        {
            return new XElement(this.MsgType.ToString(),
                new XAttribute("CurrentState", State),
                new XAttribute("Operation", Operation)).ToString();
        }

        public ILogData[] GetLogData()
        {
            return ServiceStatusLogBuilder.Instance.GetLogData(this);
        }
    }
}
