using System.Collections.Generic;
using System.Xml.Linq;
using Keysight.Uxm.Platform.Messages.Messages;

namespace Keysight.Uxm.Platform.Messages.LogDataBuilders
{
    class SCPIRegisterParser
    {
        struct BitParseInfo
        {
            internal uint Mask;
            internal LogDataLevel Level;
            internal string Message;
        }

        private readonly List<BitParseInfo> _parseInfo;

        public SCPIRegisterParser(XElement parserInfo)
        {
            _parseInfo = new List<BitParseInfo>();

            IEnumerable<XElement> pws = parserInfo.Descendants("Bit");

            foreach (XElement bitState in pws)
            {
                BitParseInfo parserInfo2;

                parserInfo2.Level = (LogDataLevel)System.Enum.Parse(typeof(LogDataLevel), bitState.Attribute("Level").Value.Trim());

                string mask = bitState.Attribute("Mask").Value.Trim();

                parserInfo2.Mask = mask.StartsWith("0x") ? System.Convert.ToUInt32(mask.Substring(2), 16) : System.Convert.ToUInt32(mask, 10);
                parserInfo2.Message = bitState.Attribute("StringFormatStatus").Value.Trim();
                _parseInfo.Add(parserInfo2);
            }
        }

        public IEnumerable<ILogData> GetLogData(uint value)
        {
            foreach (BitParseInfo bitInfo in _parseInfo)
            {
                uint tempValue = value & bitInfo.Mask;

                if (tempValue > 0)
                {
                    ILogData _logInfo = new LogData();

                    _logInfo.Level = bitInfo.Level;
                    _logInfo.StatusMessage = bitInfo.Message;

                    if (_logInfo.Level == LogDataLevel.Error || _logInfo.Level == LogDataLevel.Fatal)
                    {
                        if (_logInfo.Assert == AssertState.Deasserted)
                        {
                            _logInfo.Level = LogDataLevel.Warning;
                        }
                    }

                    yield return _logInfo;
                }
            }
        }
    }
}
