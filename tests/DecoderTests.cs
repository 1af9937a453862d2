/*
 * Checks that MsgDecoder picks the message class from the XML root element and that each class
 * reads its attributes and child elements into properties. It also checks that writing a decoded
 * message back with ToXMLString and decoding it again keeps the type and values. Unknown roots,
 * and roots handed to another type's constructor, must throw ArgumentException.
 */
using System;
using System.Collections.Generic;
using Keysight.Uxm.Platform.Messages.LogDataBuilders;
using Keysight.Uxm.Platform.Messages.Messages;
using Xunit;

namespace Keysight.Uxm.Platform.Messages.Tests
{
    public class DecoderTests
    {
        /// <summary>
        /// Bytes in the dash-separated form BitConverter.ToString produces, so the round trip can
        /// compare the decoded eventData array against this same text.
        /// </summary>
        private const string SelRecord = "34-12-02-00-00-00-00-20-00-04-01-30-81-09-5A-50-2C-01-00-00";

        /// <summary>
        /// Requires exactly T from both the first decode and the decode of its written-back XML,
        /// and returns only the second, so a value lost in writing fails the caller's checks.
        /// </summary>
        private static T RoundTrip<T>(string xml) where T : ILogDecoder
        {
            var msg = Assert.IsType<T>(MsgDecoder.Decode(xml));
            return Assert.IsType<T>(MsgDecoder.Decode(msg.ToXMLString()));
        }

        [Fact]
        public void EachMessageTypeDecodesAndWritesBack()
        {
            var text = RoundTrip<MsgGenericText>("<GenericText Code=\"2\"><Param Name=\"Service\" Value=\"SCPI\" /></GenericText>");
            Assert.Equal(MsgType.GenericText, text.MsgType);
            Assert.Equal(2u, text.Code);
            // Each Param child becomes one entry of parameters, keyed by its Name attribute.
            Assert.Equal(new Dictionary<string, string> { { "Service", "SCPI" } }, text.parameters);

            var assertion = RoundTrip<MsgAssertionEvent>("<AssertionEvent Code=\"1016\" Assert=\"Asserted\"><Param Name=\"Device\" Value=\"fan\" /></AssertionEvent>");
            Assert.Equal(MsgType.AssertionEvent, assertion.MsgType);
            Assert.Equal(1016u, assertion.Code);
            Assert.Equal(AssertState.Asserted, assertion.Assert);
            Assert.Equal("fan", assertion.parameters["Device"]);

            var service = RoundTrip<MsgServiceStatus>("<ServiceStatus CurrentState=\"Running\" Operation=\"Upgrade\" />");
            Assert.Equal("Running", service.State);
            Assert.Equal("Upgrade", service.Operation);

            var board = RoundTrip<MsgBoardStatus>("<BoardStatus Name=\"SPM.APT1.POS2\" CurrentState=\"Ready\" Assert=\"Deasserted\"><Instrument Name=\"DSP\" OPER=\"17\" QUEST=\"256\" /></BoardStatus>");
            Assert.Equal("SPM.APT1.POS2", board.BoardName);
            Assert.Equal("Ready", board.CurrentState);
            Assert.Equal(AssertState.Deasserted, board.Assert);
            // Single also fails if an Instrument child was dropped or added in the round trip.
            var instrument = Assert.Single(board.InstrumentInformation);
            Assert.Equal(("DSP", 17u, 256u), (instrument.Name, instrument.OPER, instrument.QUEST));

            var platform = RoundTrip<MsgPlatformEvent>("<PlatformEvent Data=\"" + SelRecord + "\" />");
            Assert.Equal(SelRecord, BitConverter.ToString(platform.eventData));
        }

        [Fact]
        public void PlatformEventReadsTheSelRecordFields()
        {
            // Uses the type's own constructor, so the field reads are tested apart from
            // root-element dispatch.
            var msg = new MsgPlatformEvent("<PlatformEvent Data=\"" + SelRecord + "\" />");

            Assert.Equal(0x1234, msg.Id);
            Assert.Equal(0x20, msg.GeneratorId);
            Assert.Equal(0x01, msg.SensorType);
            Assert.Equal(0x30, msg.SensorNumber);
            Assert.Equal(1, msg.EventDir);
            Assert.Equal(0x01, msg.EventType);
            Assert.Equal(0x09, msg.Data1);
            Assert.Equal(300u, msg.Value);
        }

        [Fact]
        public void BoardStatusWithoutAssertIsNone()
        {
            var msg = new MsgBoardStatus("<BoardStatus Name=\"RFM.APT1.POS1\" CurrentState=\"Ready\" />");

            // A missing Assert attribute maps to None, and with no Instrument children the list is
            // empty, not null.
            Assert.Equal(AssertState.None, msg.Assert);
            Assert.Empty(msg.InstrumentInformation);
        }

        [Fact]
        public void WrongRootElementThrows()
        {
            // ThrowsAny accepts any ArgumentException subclass for an unknown root, while the
            // constructor checks below need exactly ArgumentException.
            Assert.ThrowsAny<ArgumentException>(() => MsgDecoder.Decode("<Unknown Code=\"1\" />"));
            Assert.Throws<ArgumentException>(() => new MsgGenericText("<AssertionEvent Code=\"1000\" Assert=\"Asserted\" />"));
            Assert.Throws<ArgumentException>(() => new MsgServiceStatus("<BoardStatus Name=\"SPM.APT1.POS1\" CurrentState=\"Ready\" />"));
            Assert.Throws<ArgumentException>(() => new MsgBoardStatus("<ServiceStatus CurrentState=\"Running\" />"));
            Assert.Throws<ArgumentException>(() => new MsgPlatformEvent("<GenericText Code=\"1\" />"));
        }
    }
}
