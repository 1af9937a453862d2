/*
 * Checks how MsgEncoder.Instance builds messages from a code and loose values. Values take the
 * names configured for that code, in order. A value past those names is keyed Param plus its
 * zero-based position and stored as text.
 */
using System.Collections.Generic;
using Keysight.Uxm.Platform.Messages.LogDataBuilders;
using Keysight.Uxm.Platform.Messages.Messages;
using Xunit;

namespace Keysight.Uxm.Platform.Messages.Tests
{
    public class EncoderTests
    {
        [Fact]
        public void GenericTextValuesTakeTheConfiguredNamesThenParamIndex()
        {
            var msg = Assert.IsType<MsgGenericText>(MsgEncoder.Instance.EncodGenericTextMsg((uint)GenericTextCode.InitSvcError, "SCPI", "timeout", 7));

            // InitSvcError names two values, so the third, 7, sits at index 2 and becomes Param2
            // with the text "7".
            Assert.Equal(new Dictionary<string, string> { { "Service", "SCPI" }, { "Error", "timeout" }, { "Param2", "7" } }, msg.parameters);
        }

        [Fact]
        public void AssertionEventValuesTakeTheConfiguredNamesThenParamIndex()
        {
            var msg = Assert.IsType<MsgAssertionEvent>(MsgEncoder.Instance.EncodeAssertEventMsg((uint)AssertionEventCode.TemperatureError, AssertState.Asserted, "CPU", 95, "extra"));

            Assert.Equal(AssertState.Asserted, msg.Assert);
            Assert.Equal(new Dictionary<string, string> { { "Sensor", "CPU" }, { "Temperature", "95" }, { "Param2", "extra" } }, msg.parameters);
        }

        [Fact]
        public void BoardStatusCarriesItsInstruments()
        {
            var instrument = new MsgBoardStatus.InstrumentInfo { Name = "DSP", OPER = 1, QUEST = 16 };

            // One InstrumentInfo fills the params array with a single item, and the message must
            // hold that same value.
            var msg = Assert.IsType<MsgBoardStatus>(MsgEncoder.Instance.EncodeBoardStatusMsg("SPM.APT1.POS2", "Ready", AssertState.Asserted, instrument));

            Assert.Equal(("SPM.APT1.POS2", "Ready", AssertState.Asserted), (msg.BoardName, msg.CurrentState, msg.Assert));
            Assert.Equal(new[] { instrument }, msg.InstrumentInformation);
        }
    }
}
