/*
 * Filters a message when its MsgType appears in the array given at construction. The array
 * reference is kept, so later edits to that array change the result.
 */
using System.Linq;
using Keysight.Uxm.Platform.Messages.Messages;


namespace Keysight.Uxm.Platform.Messages.Filters
{
    class MessageTypeFilter : IMessageFilter
    {
        private MsgType[] filteredTypes;

        public MessageTypeFilter(MsgType[] filteredTypes)
        {
            this.filteredTypes = filteredTypes;
        }

        bool IMessageFilter.IsFiltered(ILogDecoder msg)
        {
            return filteredTypes.Contains(msg.MsgType);
        }
    }
}
