/*
 * Turns a predicate over one message type T into a filter. Messages that are not T are never
 * filtered, and the predicate decides for the rest.
 */
using Keysight.Uxm.Platform.Messages.Messages;
using System;

namespace Keysight.Uxm.Platform.Messages.Filters
{
    public class MessageFilter<T> : IMessageFilter where T : ILogDecoder
    {
        private Predicate<T> condition;

        public MessageFilter(Predicate<T> filterCond)
        {
            condition = filterCond;
        }

        /// <summary>
        /// Implemented explicitly, so this test can be called only through an IMessageFilter
        /// reference.
        /// </summary>
        bool IMessageFilter.IsFiltered(ILogDecoder msg)
        {
            if (!(msg is T))
            {
                return false;
            }

            T message = (T)msg;

            if (message == null)
            {
                return false;
            }

            return condition(message);
        }
    }
}
