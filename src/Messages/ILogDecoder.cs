/*
 * Declares the message kinds and what every message offers: its kind, an XML string form, and its
 * log entries.
 */
namespace Keysight.Uxm.Platform.Messages.Messages
{
    public enum MsgType : int {
        GenericText=0,
        BoardStatus=1,
        ServiceStatus=2,
        PlatformEvent=3,
        AssertionEvent=4
    }

    public interface ILogDecoder
    {
        MsgType MsgType { get; }        
        string ToXMLString();
        Keysight.Uxm.Platform.Messages.LogDataBuilders.ILogData[] GetLogData();
    }
}
