/*
 * Builds message objects from a code plus positional arguments. It names each argument from
 * per-code parameter lists, read once from the GenericText and AssertionEvent configuration
 * sections. Both text encoders use the same mapping: the listed names are filled in order, and any
 * further arguments get generated names.
 */
namespace Keysight.Uxm.Platform.Messages.Messages
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using Configuration;
    using LogDataBuilders;

    public class MsgEncoder
    {
        private static readonly MsgEncoder instance = new MsgEncoder();

        /// <summary>
        /// Maps each message code to its parameter names in configuration order, and a repeated
        /// code keeps the last list.
        /// </summary>
        private Dictionary<uint, string[]> serializationInfoGenericText;
        private Dictionary<uint, string[]> serializationInfoAssertionEvent;

        public static MsgEncoder Instance
        {
            get { return instance; }
        }

        private MsgEncoder()
        {
            serializationInfoGenericText = new Dictionary<uint, string[]>();
            foreach (var node in MsgConfiguration.GetSingleNode("GenericText").Descendants("Msg"))
            {
                var paramArray = node.Descendants("Param").Select( param => param.Attribute("Name").Value).ToArray();
                serializationInfoGenericText[uint.Parse(node.Attribute("Code").Value)] = paramArray;
            }

            serializationInfoAssertionEvent = new Dictionary<uint, string[]>();
            foreach (var node in MsgConfiguration.GetSingleNode("AssertionEvent").Descendants("Msg"))
            {
                var paramArray = node.Descendants("Param").Select(param => param.Attribute("Name").Value).ToArray();
                serializationInfoAssertionEvent[uint.Parse(node.Attribute("Code").Value)] = paramArray;
            }
        }

        public ILogDecoder EncodGenericTextMsg(uint code, params object[] textParams)
        {
            var param = new Dictionary<string, string>();
            int iter = 0;

            // An unconfigured code throws KeyNotFoundException, and fewer arguments than listed
            // names throws IndexOutOfRangeException.
            foreach (var parameter in serializationInfoGenericText[code])
            {
                param[parameter] = textParams[iter++].ToString();
            }

            // Extra arguments are named by their overall position. With names [Board, Slot] and
            // arguments ("SPM", 2, "x"), the result is Board="SPM", Slot="2", Param2="x".
            while (iter < textParams.Length)
            {
                param[string.Format("Param{0}", iter)] = textParams[iter++].ToString();
            }

            return new MsgGenericText(code, param);
        }

        public ILogDecoder EncodeAssertEventMsg(uint code, AssertState assert, params object[] textParams)
        {
            var param = new Dictionary<string, string>();
            int iter = 0;

            // Same mapping as the generic text encoder, but using the assertion-event parameter
            // lists.
            foreach (var parameter in serializationInfoAssertionEvent[code])
            {
                param[parameter] = textParams[iter++].ToString();
            }

            while (iter < textParams.Length)
            {
                param[string.Format("Param{0}", iter)] = textParams[iter++].ToString();
            }

            return new MsgAssertionEvent(code, param, assert);
        }

        public ILogDecoder EncodeBoardStatusMsg(string boardName, string state, AssertState assert, params MsgBoardStatus.InstrumentInfo[] info)
        {
            // Copies the instrument array into a new list that the message then holds.
            var instrumentList = new List<MsgBoardStatus.InstrumentInfo>(info);
            return new MsgBoardStatus(boardName, state, assert, instrumentList);
        }
    }
}
