/*
 * A generic text message that also carries an assert state, stored as an extra Assert attribute on
 * the same XML layout and turned into log entries by the assertion-event builder.
 */
namespace Keysight.Uxm.Platform.Messages.Messages
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Linq;
    using LogDataBuilders;

    public class MsgAssertionEvent : MsgGenericText
    {
        public AssertState  Assert;

        public override MsgType MsgType
        {
            get { return MsgType.AssertionEvent; }
        }

        public MsgAssertionEvent(uint code, Dictionary<string, string> parameters, AssertState assertState) :
            base(code, parameters)
        {
            Assert = assertState;
        }

        /// <summary>
        /// The base constructor checks that the root element is named AssertionEvent, because
        /// MsgType is virtual and resolves to this override. Unlike board status, the Assert
        /// attribute is required here.
        /// </summary>
        public MsgAssertionEvent(string xmlData):base(xmlData)
        {
            var root = XElement.Parse(xmlData);
            Assert = (AssertState)Enum.Parse(typeof(AssertState), root.Attribute("Assert").Value);
        }

        public override string ToXMLString()
        {
            var root = XElement.Parse(base.ToXMLString());
            root.Add(new XAttribute("Assert", Assert.ToString()));
            return root.ToString();
        }

        public override ILogData[] GetLogData()
        {
            return AssertionEventLogBuilder.Instance.GetLogData(this);
        }
    }
}
