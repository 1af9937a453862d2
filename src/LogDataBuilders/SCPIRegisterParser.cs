/*
 * Reads Bit definitions from a given XML element and turns a register value into one log entry per
 * configured mask that shares a set bit with it. Entries keep configuration order and carry only
 * the matching definition's level and text.
 */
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

            IEnumerable<XElement> bitNodes = parserInfo.Descendants("Bit");

            foreach (XElement bitNode in bitNodes)
            {
                BitParseInfo bitInfo;

                bitInfo.Level = (LogDataLevel)System.Enum.Parse(typeof(LogDataLevel), bitNode.Attribute("Level").Value.Trim());

                string mask = bitNode.Attribute("Mask").Value.Trim();

                // A mask with a lowercase "0x" prefix is read as hex and anything else as decimal,
                // so "0x10" gives 16; unparsable text throws.
                bitInfo.Mask = mask.StartsWith("0x") ? System.Convert.ToUInt32(mask.Substring(2), 16) : System.Convert.ToUInt32(mask, 10);
                bitInfo.Message = bitNode.Attribute("StringFormatStatus").Value.Trim();
                _parseInfo.Add(bitInfo);
            }
        }

        /// <summary>
        /// Runs as an iterator, so nothing is evaluated until the caller enumerates the result.
        /// </summary>
        public IEnumerable<ILogData> GetLogData(uint value)
        {
            foreach (BitParseInfo bitInfo in _parseInfo)
            {
                // Any overlap counts: value 0x18 with mask 0x10 gives 0x10, so that entry is
                // emitted, and one value can match several masks.
                if ((value & bitInfo.Mask) > 0)
                {
                    ILogData logInfo = new LogData();

                    logInfo.Level = bitInfo.Level;
                    logInfo.StatusMessage = bitInfo.Message;

                    if (logInfo.Level == LogDataLevel.Error || logInfo.Level == LogDataLevel.Fatal)
                    {
                        if (logInfo.Assert == AssertState.Deasserted)
                        {
                            logInfo.Level = LogDataLevel.Warning;
                        }
                    }

                    yield return logInfo;
                }
            }
        }
    }
}
