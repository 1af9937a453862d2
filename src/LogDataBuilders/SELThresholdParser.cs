/*
 * Builds log text for threshold events from the common SEL fields plus the ThresholdParser format
 * and overrides. The level depends on the event direction and the Data1 byte.
 */
using System.Linq;
using System.Xml.Linq;
using Keysight.Uxm.Platform.Messages.Messages;

namespace Keysight.Uxm.Platform.Messages.LogDataBuilders
{
    class SELThresholdParser : SELParser
    {
        public SELThresholdParser(XElement parsersConfig)
            : base(parsersConfig)
        {
            XElement parserInfo = parsersConfig.Descendants("ThresholdParser").Single();

            Format = parserInfo.Attribute("StringFormatStatus").Value;

            OverrideCustomFields(parserInfo);
        }

        protected override LogDataLevel GetLevel(MsgPlatformEvent msg)
        {
            // Direction 1 gives Info whatever Data1 holds. Otherwise Data1 0 or 6 gives Warning
            // and any other value gives Error, so direction 0 with Data1 2 gives Error.
            if (msg.EventDir == 1)
            {
                return LogDataLevel.Info;
            }

            byte threshold = msg.Data1;
            if (threshold == 0 || threshold == 6)
            {
                return LogDataLevel.Warning;
            }

            return LogDataLevel.Error;
        }
    }

}
