using System;
using Keysight.Uxm.Platform.Messages.LogDataBuilders;
using Keysight.Uxm.Platform.Messages.Messages;

// Reads one XML message a line from standard input and prints the log entries of each.
string line;
// Each line is decoded on its own, so a line that fails prints its error and the loop moves on to
// the next.
while ((line = Console.ReadLine()) != null)
{
    if (line.Trim().Length == 0)
    {
        continue;
    }

    try
    {
        ILogDecoder msg = MsgDecoder.Decode(line);
        foreach (ILogData log in msg.GetLogData())
        {
            Console.WriteLine("{0} {1} {2} | {3}", log.Level, log.LoggerId, log.StatusMessage, log.HistoryMessage);
        }
    }
    catch (Exception e)
    {
        Console.WriteLine("error: {0}", e.Message);
    }
}
