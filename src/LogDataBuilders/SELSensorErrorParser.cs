/*
 * Builds log text for sensor error events from the common SEL fields plus the SensorErrorParser
 * format and field overrides. A nonzero event direction gives Info, and zero gives Error.
 */
using System.Linq;
using System.Xml.Linq;
using Keysight.Uxm.Platform.Messages.Messages;

namespace Keysight.Uxm.Platform.Messages.LogDataBuilders
{
    class SELSensorErrorParser : SELParser
    {
        public SELSensorErrorParser(XElement parsersConfig)
            : base(parsersConfig)
        {
            // Single throws unless exactly one SensorErrorParser element exists below the given
            // configuration.
            XElement parserInfo = parsersConfig.Descendants("SensorErrorParser").Single();

            Format = parserInfo.Attribute("StringFormatStatus").Value;

            OverrideCustomFields(parserInfo);
        }

        protected override LogDataLevel GetLevel(MsgPlatformEvent msg)
        {
            if (msg.EventDir != 0)
                return LogDataLevel.Info;
            else
                return LogDataLevel.Error;
        }
    }
}
