/*
 * A coded text message with named string parameters. It is stored as a root element named after
 * MsgType, with a Code attribute and one Param child per parameter. Derived messages reuse this
 * layout by overriding MsgType.
 */
namespace Keysight.Uxm.Platform.Messages.Messages
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Linq;
    using LogDataBuilders;

    public class MsgGenericText : ILogDecoder
    {
        public Dictionary<string, string> parameters; 
        public uint Code;
 
        public virtual MsgType MsgType
        {
            get { return MsgType.GenericText; } 
        }

        public MsgGenericText(uint code, Dictionary<string, string> parameters)
        {
            this.parameters = parameters;
            Code = code;
        }

        public MsgGenericText(string xmlData)
        {
            var root = XElement.Parse(xmlData);
            // MsgType is virtual, so a derived class that calls this constructor checks the root
            // against its own type name.
            if (root.Name != this.MsgType.ToString()) throw new ArgumentException("Invalid data");

            parameters = new Dictionary<string, string>();
            // Descendants also finds nested Param elements, and a repeated Name keeps the last
            // Value.
            foreach( var param in root.Descendants("Param"))
            {
                parameters[param.Attribute("Name").Value] = param.Attribute("Value").Value;
            }

            Code = uint.Parse(root.Attribute("Code").Value);
        }

        public virtual string ToXMLString()
        {
            // Code is written as decimal text, which the XML constructor reads back with
            // uint.Parse.
            var root = new XElement(this.MsgType.ToString(), new XAttribute("Code", Convert.ToString(Code)));
            foreach (var keyPair in parameters)
            {
                root.Add(new XElement("Param", new XAttribute("Name",keyPair.Key), new XAttribute("Value",keyPair.Value)));
            }
            
            return root.ToString();
        }

        public virtual ILogData[] GetLogData()
        {
           return GenericTextLogBuilder.Instance.GetLogData(this);
        }
    }
}
