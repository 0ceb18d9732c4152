/*
 * Streams matching elements out of an XmlReader one at a time, so large documents need not be
 * loaded whole. Unless IncludeRoot is set, it steps past the root first. Each element whose name
 * matches exactly is read with its subtree into an XElement, and every other node is skipped.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

namespace CydeZo.Utils
{
    class Xml
    {
        public static IEnumerable<XElement> ElementsNamed(XmlReader reader, string elementName, bool IncludeRoot = false)
        {
            reader.MoveToContent();
            if (!IncludeRoot){
                reader.Read();
            };

            while (!reader.EOF && reader.ReadState == ReadState.Interactive)
            {
                if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals(elementName))
                {
                    // ReadFrom already moves the reader past the element, so this branch needs no
                    // Read; matches nested inside a yielded element are not yielded separately.
                    XElement element = XNode.ReadFrom(reader) as XElement;
                    if (element != null)
                        yield return element;
                }
                else
                {
                    reader.Read();
                }
            }
        }
    }
}
