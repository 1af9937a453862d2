/*
 * Decodes SEL event bytes into one log entry by filling a text format with named fields. The
 * constructor reads the common format and fields from the single SELCommonParser element.
 * Subclasses then replace Format and call OverrideCustomFields with their own element, which
 * replaces fields by name. GetLevel picks the severity and is overridden by subclasses. GetLogData
 * then fills each %Name% placeholder in field order with that field's decoded value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Keysight.Uxm.Platform.Messages.Messages;

namespace Keysight.Uxm.Platform.Messages.LogDataBuilders
{
    class SELParser
    {
        /// <summary>
        /// Describes one field: its start in the event bytes, how many bytes it spans, which bits
        /// to keep, and an optional table mapping values to text.
        /// </summary>
        protected class SELFieldParser
        {
            public NumberParser Converter { get; set; }

            public string Name;
            public uint FieldIndex;
            public uint FieldLength;
            public uint FieldMask;

            public SELFieldParser(string name, uint index, uint length, uint mask = uint.MaxValue, NumberParser converter = null)
            {
                Converter = converter;
                Name = name;
                FieldIndex = index;
                FieldLength = length;
                FieldMask = mask;
            }

            /// <summary>
            /// Copies FieldLength bytes from FieldIndex into a zeroed 4-byte buffer, reads them as
            /// a uint in machine byte order, and applies the mask. On a little-endian machine,
            /// bytes 05 A0 01 with index 1, length 2 and mask 0xFF give 0x01A0 &amp; 0xFF = 160. A
            /// length over 4, or a range past the end of the data, throws.
            /// </summary>
            public String Parse(byte[] eventData)
            {
                byte[] parsedData = new byte[4];
                Array.Copy(eventData, FieldIndex, parsedData, 0, FieldLength);
                uint num = BitConverter.ToUInt32(parsedData, 0) & FieldMask;
                if (Converter != null)
                    return Converter.Parse(num);

                return num.ToString();
            }
        }

        /// <summary>
        /// Maps numbers to text. A null table or an unmapped number falls back to the decimal
        /// string, so with {1: "On"}, 1 gives "On" and 2 gives "2".
        /// </summary>
        protected class NumberParser
        {
            private readonly Dictionary<uint, string> _textValues;

            public NumberParser(Dictionary<uint, string> converterInfo = null)
            {
                _textValues = converterInfo;
            }

            internal string Parse(uint val)
            {
                string text;
                if (_textValues != null && _textValues.TryGetValue(val, out text))
                {
                    return text;
                }

                return val.ToString();
            }
        }

        protected string Format;
        protected List<SELFieldParser> Fields;

        public SELParser(XElement parsersConfig)
        {
            // Single throws unless exactly one SELCommonParser element exists below the given
            // configuration.
            XElement parserInfo = parsersConfig.Descendants("SELCommonParser").Single();

            Format = parserInfo.Attribute("StringFormatStatus").Value;
            Fields = new List<SELFieldParser>();

            IEnumerable<XElement> fieldsInfo = parserInfo.Descendants("Field");

            foreach (XElement fieldInfo in fieldsInfo)
            {
                string name = fieldInfo.Attribute("Name").Value;

                string strIndex = fieldInfo.Attribute("Index").Value;
                // Numbers in this configuration are hex when they have a lowercase "0x" prefix and
                // decimal otherwise, so "0x1A" gives 26.
                uint index = strIndex.StartsWith("0x") ? Convert.ToUInt32(strIndex.Substring(2), 16) : Convert.ToUInt32(strIndex, 10);

                string strLength = fieldInfo.Attribute("Length").Value;
                uint length = strLength.StartsWith("0x") ? Convert.ToUInt32(strLength.Substring(2), 16) : Convert.ToUInt32(strLength, 10);

                // Without a Mask attribute, a common field keeps all 32 bits.
                uint mask = uint.MaxValue;
                if (fieldInfo.Attribute("Mask") != null)
                {
                    string strMask = fieldInfo.Attribute("Mask").Value;
                    mask = strMask.StartsWith("0x") ? Convert.ToUInt32(strMask.Substring(2), 16) : Convert.ToUInt32(strMask, 10);
                }

                // More than one NumberParser under a field throws; with none, the value is printed
                // as a plain number.
                XElement converter = fieldInfo.Descendants("NumberParser").SingleOrDefault();
                NumberParser numberConverter = null;
                if (converter != null)
                {
                    var converterInfo = new Dictionary<uint, string>();

                    foreach (var value in converter.Descendants("Value"))
                    {
                        string strValue = value.Attribute("Number").Value;
                        uint num = strValue.StartsWith("0x") ? Convert.ToUInt32(strValue.Substring(2), 16) : Convert.ToUInt32(strValue, 10);

                        converterInfo[num] = value.Attribute("Text").Value;

                        numberConverter = new NumberParser(converterInfo);
                    }
                }

                SELFieldParser field = new SELFieldParser(name, index, length, mask, numberConverter);

                Fields.Add(field);
            }
        }

        protected void OverrideCustomFields(XElement config)
        {
            IEnumerable<XElement> fieldsInfo = config.Descendants("Field");

            foreach (XElement fieldInfo in fieldsInfo)
            {
                string name = fieldInfo.Attribute("Name").Value;

                string strIndex = fieldInfo.Attribute("Index").Value;
                uint index = strIndex.StartsWith("0x") ? Convert.ToUInt32(strIndex.Substring(2), 16) : Convert.ToUInt32(strIndex, 10);

                string strLength = fieldInfo.Attribute("Length").Value;
                uint length = strLength.StartsWith("0x") ? Convert.ToUInt32(strLength.Substring(2), 16) : Convert.ToUInt32(strLength, 10);

                // Override fields default to the low 8 bits, unlike common fields, which keep all
                // 32.
                uint mask = 0xFF;
                if (fieldInfo.Attribute("Mask") != null)
                {
                    string strMask = fieldInfo.Attribute("Mask").Value;
                    mask = strMask.StartsWith("0x") ? Convert.ToUInt32(strMask.Substring(2), 16) : Convert.ToUInt32(strMask, 10);
                }
                XElement converter = fieldInfo.Descendants("NumberParser").SingleOrDefault();
                NumberParser numberConverter = null;
                if (converter != null)
                {
                    var converterInfo = new Dictionary<uint, string>();

                    foreach (var value in converter.Descendants("Value"))
                    {
                        string strValue = value.Attribute("Number").Value;
                        uint num = strValue.StartsWith("0x") ? Convert.ToUInt32(strValue.Substring(2), 16) : Convert.ToUInt32(strValue, 10);

                        converterInfo[num] = value.Attribute("Text").Value;

                        numberConverter = new NumberParser(converterInfo);
                    }
                }
                SELFieldParser field = new SELFieldParser(name, index, length, mask, numberConverter);

                // An override drops the same-named field, if there is one, and appends the new
                // field. Overridden and added fields are therefore substituted after the remaining
                // common fields.
                Fields.Remove(Fields.Find(f => f.Name == field.Name));
                Fields.Add(field);
            }
        }

        /// <summary>
        /// This is the base parser's default severity; subclasses choose the level from message
        /// content.
        /// </summary>
        protected virtual LogDataLevel GetLevel(MsgPlatformEvent msg)
        {
            return LogDataLevel.Error;
        }

        public ILogData[] GetLogData(MsgPlatformEvent msg)
        {
            ILogData logInfo = new LogData();

            logInfo.Level = GetLevel(msg);
            logInfo.StatusMessage = Format;

            foreach (var field in Fields)
            {
                string paramPattern = "%" + field.Name + "%";
                // The field name goes into the regex pattern unescaped, so metacharacters in a
                // name act as pattern syntax. A placeholder with no matching field stays in the
                // text.
                logInfo.StatusMessage = System.Text.RegularExpressions.Regex.Replace(logInfo.StatusMessage, paramPattern, field.Parse(msg.eventData));
            }

            if (logInfo.Level == LogDataLevel.Error || logInfo.Level == LogDataLevel.Fatal)
            {
                if (logInfo.Assert == AssertState.Deasserted)
                {
                    logInfo.Level = LogDataLevel.Warning;
                }
            }

            return new ILogData[] { logInfo };
        }
    }
}
