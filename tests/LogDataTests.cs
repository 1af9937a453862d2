/*
 * Checks the level, logger id, status text and history text of the entries GetLogData gives for
 * each message type. Generic text and assertion events take their entry from per-code
 * configuration and give none for an unconfigured code. A deasserted event either uses the code's
 * own wording or quotes the asserted text followed by cleared. Service status gives an entry for
 * the state and another for a configured operation. Board status gives a state entry plus one per
 * set register bit. Platform events go by sensor type to a parser that sets level and text.
 */
using System.Collections.Generic;
using System.Linq;
using Keysight.Uxm.Platform.Messages.LogDataBuilders;
using Keysight.Uxm.Platform.Messages.Messages;
using Xunit;

namespace Keysight.Uxm.Platform.Messages.Tests
{
    public class LogDataTests
    {
        /// <summary>
        /// Expected logger id of every entry for board SPM.APT1.POS2.
        /// </summary>
        private const uint BoardLoggerId = 2000 + 0x030102;

        private static MsgBoardStatus Board(string name, string state, AssertState assert, params MsgBoardStatus.InstrumentInfo[] instruments)
        {
            // The cast reaches MsgBoardStatus members, and the params array lets callers pass zero
            // or more instruments.
            return (MsgBoardStatus)MsgEncoder.Instance.EncodeBoardStatusMsg(name, state, assert, instruments);
        }

        private static ILogData Sel(string data)
        {
            // Wraps a dash-separated record in a PlatformEvent element and requires exactly one
            // entry from it.
            return Assert.Single(MsgDecoder.Decode("<PlatformEvent Data=\"" + data + "\" />").GetLogData());
        }

        [Fact]
        public void GenericTextGivesTheConfiguredEntry()
        {
            var log = Assert.Single(MsgEncoder.Instance.EncodGenericTextMsg((uint)GenericTextCode.EPCCPUTemperatureWarning, 85).GetLogData());

            Assert.Equal(LogDataLevel.Warning, log.Level);
            Assert.Equal(10u, log.LoggerId);
            Assert.Equal("EPC CPU temperature high: 85 C", log.StatusMessage);
            // With no assert state involved, the history repeats the status text.
            Assert.Equal(log.StatusMessage, log.HistoryMessage);
        }

        [Fact]
        public void UnconfiguredCodeGivesNoEntry()
        {
            // Code 7 has no configured entry for either type, so both give an empty list rather
            // than throwing.
            Assert.Empty(new MsgGenericText(7, new Dictionary<string, string>()).GetLogData());
            Assert.Empty(new MsgAssertionEvent(7, new Dictionary<string, string>(), AssertState.Asserted).GetLogData());
        }

        [Fact]
        public void AssertionEventHistoryFollowsTheAssertState()
        {
            var asserted = Assert.Single(MsgEncoder.Instance.EncodeAssertEventMsg((uint)AssertionEventCode.BoardUpgradingFirmware, AssertState.Asserted, "SPM.APT1.POS2").GetLogData());
            Assert.Equal("Upgrading firmware of SPM.APT1.POS2", asserted.StatusMessage);
            // This code has its own history wording for each assert state, and the deasserted
            // entry carries its state through Assert.
            Assert.Equal("Firmware upgrade of SPM.APT1.POS2 started", asserted.HistoryMessage);
            Assert.Equal(1020u, asserted.LoggerId);

            var deasserted = Assert.Single(MsgEncoder.Instance.EncodeAssertEventMsg((uint)AssertionEventCode.BoardUpgradingFirmware, AssertState.Deasserted, "SPM.APT1.POS2").GetLogData());
            Assert.Equal("Firmware upgrade of SPM.APT1.POS2 finished", deasserted.HistoryMessage);
            Assert.Equal(AssertState.Deasserted, deasserted.Assert);
        }

        [Fact]
        public void DeassertedAssertionEventWithoutOwnWordingIsClearedAndError()
        {
            var asserted = Assert.Single(MsgEncoder.Instance.EncodeAssertEventMsg((uint)AssertionEventCode.I2CError, AssertState.Asserted, "fan").GetLogData());
            Assert.Equal(LogDataLevel.Error, asserted.Level);
            Assert.Equal("I2C error on fan", asserted.HistoryMessage);

            var deasserted = Assert.Single(MsgEncoder.Instance.EncodeAssertEventMsg((uint)AssertionEventCode.I2CError, AssertState.Deasserted, "fan").GetLogData());
            // Without own wording, the deasserted history quotes the asserted one and appends
            // cleared, and the level drops from Error to Warning.
            Assert.Equal(LogDataLevel.Warning, deasserted.Level);
            Assert.Equal("\"I2C error on fan\" cleared", deasserted.HistoryMessage);
        }

        [Fact]
        public void ServiceStatusGivesAnEntryPerMatchingStateAndOperation()
        {
            var logs = new MsgServiceStatus("Running", "Upgrade").GetLogData();
            // Running and the Upgrade operation are both configured, giving two entries in that
            // order. Calibration adds none, and Paused gives no entry at all.
            Assert.Equal(new[] { "Service Running", "Service Running: Upgrade in progress" }, logs.Select(l => l.StatusMessage));
            Assert.Equal(new[] { LogDataLevel.Info, LogDataLevel.Warning }, logs.Select(l => l.Level));

            Assert.Equal("Service Running", Assert.Single(new MsgServiceStatus("Running", "Calibration").GetLogData()).StatusMessage);
            Assert.Empty(new MsgServiceStatus("Paused", "").GetLogData());
        }

        [Fact]
        public void BoardStatusGivesTheStateAndEverySetRegisterBit()
        {
            // OPER 0x11 has two bits set and QUEST 0x10 one, so the state entry is followed by
            // three register entries.
            var msg = Board("SPM.APT1.POS2", "Ready", AssertState.Asserted, new MsgBoardStatus.InstrumentInfo { Name = "DSP", OPER = 0x11, QUEST = 0x10 });

            var logs = msg.GetLogData();

            Assert.Equal(new[] { "SPM.APT1.POS2 ready", "SPM.APT1.POS2 calibrating", "SPM.APT1.POS2 measuring", "SPM.APT1.POS2 temperature out of range" }, logs.Select(l => l.StatusMessage));
            Assert.Equal(new[] { LogDataLevel.Info, LogDataLevel.Info, LogDataLevel.Info, LogDataLevel.Error }, logs.Select(l => l.Level));
            Assert.All(logs, l => Assert.Equal(BoardLoggerId, l.LoggerId));
            Assert.All(logs, l => Assert.Equal(l.StatusMessage, l.HistoryMessage));
            // The same state on SPM.APT2.POS1 gives a different logger id, so the id varies with
            // the board name.
            Assert.NotEqual(logs[0].LoggerId, Assert.Single(Board("SPM.APT2.POS1", "Ready", AssertState.Asserted).GetLogData()).LoggerId);
        }

        [Fact]
        public void DeassertedBoardStatusIsClearedAndErrorBecomesWarning()
        {
            // OPER 0 adds nothing, so only the Failed state and the single QUEST bit give entries.
            var msg = Board("SPM.APT1.POS2", "Failed", AssertState.Deasserted, new MsgBoardStatus.InstrumentInfo { Name = "DSP", OPER = 0, QUEST = 0x10 });

            var logs = msg.GetLogData();

            Assert.Equal(new[] { "\"SPM.APT1.POS2 failed\" cleared", "\"SPM.APT1.POS2 temperature out of range\" cleared" }, logs.Select(l => l.HistoryMessage));
            // Deasserting gives every entry cleared wording at Warning, the QUEST entry included.
            Assert.All(logs, l => Assert.Equal(LogDataLevel.Warning, l.Level));
        }

        [Fact]
        public void BoardWithoutRegisterParsersGivesTheStateAlone()
        {
            // For this board the same nonzero OPER and QUEST that added three entries above add
            // none.
            var msg = Board("PPM.APT1.POS1", "Off", AssertState.Asserted, new MsgBoardStatus.InstrumentInfo { Name = "DSP", OPER = 0x11, QUEST = 0x10 });

            var log = Assert.Single(msg.GetLogData());

            Assert.Equal("PPM.APT1.POS1 powered off", log.StatusMessage);
            Assert.Equal(2000u + 0x040101, log.LoggerId);
        }

        [Fact]
        public void BoardStatusLogBuilderGivesTheStateOnlyWithoutInstruments()
        {
            // Called directly, the builder gives the state entry only for a message without
            // instruments. With one instrument, even with zero registers, it gives nothing.
            var log = Assert.Single(BoardStatusLogBuilder.Instance.GetLogData(Board("RFM.APT2.POS1", "Booting", AssertState.Asserted)));
            Assert.Equal("RFM.APT2.POS1 booting", log.StatusMessage);
            Assert.Equal(LogDataLevel.Info, log.Level);

            Assert.Empty(BoardStatusLogBuilder.Instance.GetLogData(Board("RFM.APT2.POS1", "Booting", AssertState.Asserted, new MsgBoardStatus.InstrumentInfo { Name = "RF" })));
        }

        [Fact]
        public void PlatformEventGoesToTheParserOfItsSensorType()
        {
            var threshold = Sel("01-00-02-00-00-00-00-20-00-04-01-30-01-09-5A-50-2C-01-00-00");
            Assert.Equal("Temperature sensor 48: upper critical going high, reading 90, threshold 80, value 300", threshold.StatusMessage);
            Assert.Equal(LogDataLevel.Error, threshold.Level);
            Assert.Equal(AssertState.Asserted, threshold.Assert);
            Assert.Equal(threshold.StatusMessage, threshold.HistoryMessage);
            Assert.Equal(0x7F002030u, threshold.LoggerId);

            var psm = Sel("01-00-02-00-00-00-00-20-00-04-08-31-6F-01-00-00-00-00-00-00");
            Assert.Equal("Power supply 49: failure detected", psm.StatusMessage);
            Assert.Equal(LogDataLevel.Error, psm.Level);

            var button = Sel("01-00-02-00-00-00-00-20-00-04-14-32-6F-02-00-00-00-00-00-00");
            Assert.Equal("Reset button pressed (sensor 50)", button.StatusMessage);
            Assert.Equal(LogDataLevel.Info, button.Level);

            var sensorError = Sel("01-00-02-00-00-00-00-20-00-04-28-33-6F-04-30-00-00-00-00-00");
            Assert.Equal("Management health sensor 51: sensor failure, sensor 48", sensorError.StatusMessage);
            Assert.Equal(LogDataLevel.Error, sensorError.Level);

            // A sensor type without its own parser goes to a common one that names the generator
            // and lists the three data values.
            var common = Sel("01-00-02-00-00-00-00-21-01-04-07-34-6F-01-02-03-00-00-00-00");
            Assert.Equal("Processor sensor 52 of generator 289: event type 111, data 1 2 3", common.StatusMessage);
            Assert.Equal(LogDataLevel.Error, common.Level);
            Assert.Equal(0x7F012134u, common.LoggerId);
        }

        [Fact]
        public void DeassertedPlatformEventIsClearedAndKeepsItsParserLevel()
        {
            var threshold = Sel("01-00-02-00-00-00-00-20-00-04-01-30-81-09-5A-50-00-00-00-00");
            Assert.Equal(AssertState.Deasserted, threshold.Assert);
            // Deasserted threshold and power-supply records come out at Info, unlike the
            // deasserted assertion and board entries that become Warning. The history still gets
            // the cleared wording.
            Assert.Equal(LogDataLevel.Info, threshold.Level);
            Assert.Equal("\"" + threshold.StatusMessage + "\" cleared", threshold.HistoryMessage);

            var psm = Sel("01-00-02-00-00-00-00-20-00-04-08-31-EF-01-00-00-00-00-00-00");
            Assert.Equal(LogDataLevel.Info, psm.Level);
        }

        [Fact]
        public void ThresholdCrossingOfNonCriticalLimitIsWarning()
        {
            Assert.Equal(LogDataLevel.Warning, Sel("01-00-02-00-00-00-00-20-00-04-02-30-01-00-5A-50-00-00-00-00").Level);
            // Both records cross a non-critical limit, so they are reported at Warning rather than
            // the Error of the critical threshold case.
            Assert.Equal(LogDataLevel.Warning, Sel("01-00-02-00-00-00-00-20-00-04-04-30-01-06-5A-50-00-00-00-00").Level);
        }
    }
}
