/*
 * Parses the embedded message configuration XML once into a shared root element, and fetches
 * sections that must appear exactly once anywhere beneath it.
 */
namespace Keysight.Uxm.Platform.Messages.Configuration
{
    using System;
    using System.Linq;
    using System.Xml.Linq;
    
    internal class MsgConfiguration
    {
        internal static XElement Root = XDocument.Parse(PrivateResources.MsgConfiguration).Root;

        internal static XElement GetSingleNode(string nodeName)
        {
            return Root.Descendants(nodeName).Single();
        }
    }
}
