namespace Keysight.Uxm.Platform.Messages.Messages
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;
    using LogDataBuilders;

    /// <summary>
    /// Represent platform event read from the SEL
    /// Followed IPMI version 2.0 standard, time referenced http://www.intel.com/content/www/us/en/servers/ipmi/ipmi-info.html
    /// </summary>
    public class MsgPlatformEvent : ILogDecoder
    {
        public byte[] eventData;

        public MsgType MsgType { get; } = MsgType.PlatformEvent;
        /// <summary>
        /// nextId Next SEL record ID. 0xFFFF Only valid for retrieval operations.
        /// </summary>
        public ushort nextId;
        /// <summary>
        /// Record ID value passed in request to MsgPlatformEvent - typically FFFFh to mean get last record
        /// </summary>
        public ushort Id;
        /// <summary>
        /// Record type. For standard SEL, record type is always 02h.
        /// </summary>
        public byte Type;
        /// <summary>
        /// A standard 32-bit timestamp indicating number of seconds since Jan 1st 1970.
        /// </summary>
        public uint Timestamp;
        /// <summary>
        /// Generator ID for event via Platform Event (PEF) Message ( ID of software that creates the event). Used if Generator ID is not a slave address
        /// </summary>
        public ushort GeneratorId;
        /// <summary>
        /// format revision. For IPMI 2.0 - Event Messages
        /// </summary>
        public byte Revision;
        /// <summary>
        /// The sensor type (component generating the event)
        /// </summary>
        public byte SensorType;
        /// <summary>
        /// The event number
        /// </summary>
        public byte SensorNumber;
        /// <summary>
        /// client assert or deassert. 80h - Deassert, 00h – Assert
        /// </summary>
        public byte EventDir;
        /// <summary>
        /// The aggregated event offset into the event reading type table. Represents a context specific value of the
        /// sensor and how to translate the event data in bytes 13-14
        /// </summary>
        public byte EventType;
        /// <summary>
        /// Event Data 1 - 3. A context specific three bytes, used in conjust with the <see cref="EventType"/> field
        /// </summary>
        public byte Data1;
        public byte Data2;
        public byte Data3;
        public uint Value;


        public MsgPlatformEvent(byte[] data)
        {
            // The array is kept by reference, not copied. ToXMLString writes all of it, including
            // any bytes past the 20 that fillAttributes reads.
            eventData = data;
            fillAttributes();
        }

        public MsgPlatformEvent(string xmlData)
        {
            var root = XElement.Parse(xmlData);
            if (root.Name != this.MsgType.ToString()) throw new ArgumentException("Invalid data");
            // Data holds hex pairs joined by '-', as BitConverter.ToString writes them. For
            // example, "0A-FF" gives {0x0A, 0xFF}, so it round-trips with ToXMLString.
            eventData = root.Attribute("Data").Value.Split(new char[] {'-'}).Select(
                b => Convert.ToByte(b, 16)).ToArray();
            fillAttributes();
        }

        /// <summary>
        /// BinaryReader reads little-endian: Id 2 bytes, Type 1, Timestamp 4, GeneratorId 2, seven
        /// single bytes, then Value 4, 20 bytes in all. A shorter array throws
        /// EndOfStreamException.
        /// </summary>
        private void fillAttributes()
        {
            var reader = new BinaryReader(new MemoryStream(eventData));
            Id = reader.ReadUInt16();
            Type = reader.ReadByte();

            Timestamp = reader.ReadUInt32();
            GeneratorId = reader.ReadUInt16();
            Revision = reader.ReadByte();
            SensorType = reader.ReadByte();
            SensorNumber = reader.ReadByte();

            // One byte packs the direction in bit 7 and the type in bits 0-6. For example, 0x81
            // gives EventDir 1 and EventType 0x01, so EventDir is only ever 0 or 1.
            byte eventDirType = reader.ReadByte();
            EventDir = (byte)((eventDirType >> 7) & 0xFF);
            EventType = (byte)(eventDirType & 0x7F);
            Data1 = reader.ReadByte();
            Data2 = reader.ReadByte();
            Data3 = reader.ReadByte();
            Value = reader.ReadUInt32();
        }
       
        public string ToXMLString()
        {
            return new XElement(this.MsgType.ToString(), new XAttribute("Data", BitConverter.ToString(eventData))).ToString();
        }

        public ILogData[] GetLogData()
        {
            return SELLogBuilder.Instance.GetLogData(this);
        }
    }
}
