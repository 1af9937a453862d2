/*
 * Rebuilds a message object from its XML text, choosing the class from the root element's name.
 */
namespace Keysight.Uxm.Platform.Messages.Messages
{
    using System;
    using System.Xml.Linq;

    public class MsgDecoder
    {
        public static ILogDecoder Decode(string xmlString)
        {
            var root = XElement.Parse(xmlString);
            // Enum.Parse throws for a root name that is not a MsgType member, and a member without
            // a case below reaches the final ArgumentException.
            switch ((MsgType)Enum.Parse(typeof(MsgType), root.Name.ToString()))
            {
                case MsgType.GenericText:
                    return new MsgGenericText(xmlString);
                case MsgType.ServiceStatus:
                    return new MsgServiceStatus(xmlString);
                case MsgType.BoardStatus:
                    return new MsgBoardStatus(xmlString);
                case MsgType.PlatformEvent:
                    return new MsgPlatformEvent(xmlString);
                case MsgType.AssertionEvent:
                    return new MsgAssertionEvent(xmlString);
            }

            throw new ArgumentException("xmlString");
        }
    }
}
