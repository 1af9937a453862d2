/*
 * Defines the one test every message filter provides: true means the message is filtered.
 */
using Keysight.Uxm.Platform.Messages.Messages;

namespace Keysight.Uxm.Platform.Messages.Filters
{
    public interface IMessageFilter
    {
        bool IsFiltered(ILogDecoder msg);
    }
}
