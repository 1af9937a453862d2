/*
 * Treats a list of filters as one filter. A message counts as filtered as soon as any member
 * filter reports it, checked in list order, and an empty list filters nothing.
 */
using System.Collections.Generic;
using Keysight.Uxm.Platform.Messages.Messages;

namespace Keysight.Uxm.Platform.Messages.Filters
{
    public class FilterList : List<IMessageFilter>, IMessageFilter
    {
        public bool IsFiltered(ILogDecoder msg)
        {
            foreach (IMessageFilter filter in this)
            {
                if (filter.IsFiltered(msg))
                    return true;
            }

            return false;
        }
    }
}
