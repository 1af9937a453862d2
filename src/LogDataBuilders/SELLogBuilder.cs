/*
 * Converts SEL platform events into log data, choosing a parser by sensor type. All the parsers
 * are built once from the shared SELParsers configuration section. The chosen parser supplies the
 * message text and level. GetLogData then sets the assert state from the event direction, derives
 * the history text and timestamp, and packs the generator ID and sensor number into a logger ID.
 */
using System;
using System.Collections.Generic;
using Keysight.Uxm.Platform.Messages.Configuration;
using Keysight.Uxm.Platform.Messages.Messages;

namespace Keysight.Uxm.Platform.Messages.LogDataBuilders
{
    class SELLogBuilder
    {
        private static readonly SELLogBuilder instance = new SELLogBuilder();
        private readonly SELParser _baseParser;
        private readonly SELThresholdParser _thresholdParser;
        private readonly SELPSMParser _psmParser;
        private readonly SELSensorErrorParser _sensorErrorParser;
        private readonly SELButtonParser _buttonParser;

        public static SELLogBuilder Instance
        {
            get { return instance; }
        }

        private SELLogBuilder()
        {
            var parsersConfig = MsgConfiguration.GetSingleNode("SELParsers");
            _baseParser = new SELParser(parsersConfig);
            _thresholdParser = new SELThresholdParser(parsersConfig);
            _psmParser = new SELPSMParser(parsersConfig);
            _buttonParser = new SELButtonParser(parsersConfig);
            _sensorErrorParser = new SELSensorErrorParser(parsersConfig);
        }

        public ILogData[] GetLogData(MsgPlatformEvent msg)
        {
            var logData = new List<ILogData>();
            // Sensor types 0x01 to 0x04 share one parser, and 0x08, 0x14 and 0x28 each have their
            // own. Every other type goes to the base parser.
            switch (msg.SensorType)
            {
                case 0x01:
                case 0x02:
                case 0x03:
                case 0x04:
                    logData.AddRange(_thresholdParser.GetLogData(msg));
                    break;

                case 0x08:
                    logData.AddRange(_psmParser.GetLogData(msg));
                    break;

                case 0x14:
                    logData.AddRange(_buttonParser.GetLogData(msg));
                    break;

                case 0x28:
                    logData.AddRange(_sensorErrorParser.GetLogData(msg));
                    break;

                default:
                    logData.AddRange(_baseParser.GetLogData(msg));
                    break;
            }

            //All implementing parsers return a single LogData object
            System.Diagnostics.Trace.Assert( logData.Count == 1 );
            // MsgPlatformEvent takes EventDir from the top bit of the direction/type byte, so 0
            // means asserted and 1 means deasserted.
            logData[0].Assert = msg.EventDir == 0x00 ? AssertState.Asserted : AssertState.Deasserted;
            // The cleared form wraps the status text in quotes and appends "cleared".
            logData[0].HistoryMessage = (logData[0].Assert == AssertState.Asserted) ? logData[0].StatusMessage : String.Format(@"""{0}"" cleared", logData[0].StatusMessage);
            logData[0].TimeStamp = DateTime.Now;

            // The top byte is fixed at 0x7F, the 16-bit generator ID fills bits 8-23 (the shift
            // binds tighter than &), and the sensor number fills the low byte. For example,
            // GeneratorId 0x0020 with SensorNumber 0x05 gives 0x7F002005.
            logData[0].LoggerId = (0x7F000000) | ((uint)msg.GeneratorId << 8 & 0x00FFFF00) | (msg.SensorNumber & 0x000000FFu);

            return logData.ToArray();
        }
    }
}
