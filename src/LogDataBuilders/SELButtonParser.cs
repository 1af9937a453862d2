/*
 * Builds log text for button events. It keeps the common SEL fields, swaps in the ButtonParser
 * format and field overrides, and always reports Info level.
 */
using System.Linq;
using System.Xml.Linq;
using Keysight.Uxm.Platform.Messages.Messages;

namespace Keysight.Uxm.Platform.Messages.LogDataBuilders
{
    class SELButtonParser : SELParser
    {
        public SELButtonParser(XElement parsersConfig)
            : base(parsersConfig)
        {
            XElement parserInfo = parsersConfig.Descendants("ButtonParser").Single();

            Format = parserInfo.Attribute("StringFormatStatus").Value;

            OverrideCustomFields(parserInfo);
        }

        protected override LogDataLevel GetLevel(MsgPlatformEvent msg)
        {
            return LogDataLevel.Info;
        }
    }

}
