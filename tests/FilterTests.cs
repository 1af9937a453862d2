/*
 * Checks that a FilterList filters a message when any of its filters does. It also checks that
 * MessageFilter applies its predicate only to messages of its own type argument, and that
 * MessageTypeFilter matches on MsgType.
 */
using System.Collections.Generic;
using Keysight.Uxm.Platform.Messages.Filters;
using Keysight.Uxm.Platform.Messages.LogDataBuilders;
using Keysight.Uxm.Platform.Messages.Messages;
using Xunit;

namespace Keysight.Uxm.Platform.Messages.Tests
{
    public class FilterTests
    {
        private static MsgGenericText Text(uint code)
        {
            // An empty parameter dictionary is enough, since these filters only look at Code and
            // type.
            return new MsgGenericText(code, new Dictionary<string, string>());
        }

        [Fact]
        public void FilterListFiltersWhenAnyFilterDoes()
        {
            var filters = new FilterList
            {
                new MessageFilter<MsgGenericText>(m => m.Code == 9),
                new MessageTypeFilter(new[] { MsgType.ServiceStatus })
            };

            Assert.True(filters.IsFiltered(Text(9)));
            Assert.True(filters.IsFiltered(new MsgServiceStatus("Running", "")));
            Assert.False(filters.IsFiltered(Text(10)));
            Assert.False(filters.IsFiltered(new MsgBoardStatus("SPM.APT1.POS1", "Ready", AssertState.None, new List<MsgBoardStatus.InstrumentInfo>())));
        }

        [Fact]
        public void MessageFilterNeverFiltersAnotherType()
        {
            IMessageFilter filter = new MessageFilter<MsgServiceStatus>(m => true);

            // The predicate always returns true, so false here can only come from the type check.
            Assert.False(filter.IsFiltered(Text(9)));
        }
    }
}
