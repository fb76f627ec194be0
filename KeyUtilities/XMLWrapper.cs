using System;
using System.IO;
using System.Text;
using System.Xml;

namespace KeyUtilities
{
    /// <summary>
    /// A cursor over one node of an XML document. Members ending in 2 move this wrapper's own
    /// cursor and return whether they could; the others return a new wrapper on the same document,
    /// or null where there is none. Node names match on the local name, so documents with a
    /// default namespace (event-log XML) are read by their plain tags.
    /// </summary>
    public class XMLWrapper
    {
        private XmlDocument _doc;
        private XmlElement _node;

        /// <summary>
        /// Text of the declaration written by SaveXml.
        /// </summary>
        public string Encoding { get; set; } = "utf-8";

        public bool Standalone { get; set; }

        /// <summary>
        /// An empty document whose root element is named "root" until Tag renames it.
        /// </summary>
        public XMLWrapper()
        {
            _doc = new XmlDocument();
            _node = _doc.CreateElement("root");
            _doc.AppendChild(_node);
        }

        private XMLWrapper(XmlDocument doc, XmlElement node)
        {
            _doc = doc;
            _node = node;
            Encoding = "utf-8";
        }

        private XMLWrapper Wrap(XmlNode node)
        {
            XmlElement element = node as XmlElement;
            return element == null ? null : new XMLWrapper(_doc, element);
        }

        private static XmlElement NextElement(XmlNode node)
        {
            for (XmlNode n = node; n != null; n = n.NextSibling)
            {
                if (n is XmlElement)
                {
                    return (XmlElement)n;
                }
            }
            return null;
        }

        private static XmlElement PreviousElement(XmlNode node)
        {
            for (XmlNode n = node; n != null; n = n.PreviousSibling)
            {
                if (n is XmlElement)
                {
                    return (XmlElement)n;
                }
            }
            return null;
        }

        private XmlElement ChildAt(int index)
        {
            int i = 0;
            for (XmlElement e = NextElement(_node.FirstChild); e != null; e = NextElement(e.NextSibling))
            {
                if (i++ == index)
                {
                    return e;
                }
            }
            return null;
        }

        private XmlElement ChildWithTag(string tag, int nth)
        {
            int i = 0;
            for (XmlElement e = NextElement(_node.FirstChild); e != null; e = NextElement(e.NextSibling))
            {
                if (e.LocalName == tag && i++ == nth)
                {
                    return e;
                }
            }
            return null;
        }

        /// <summary>
        /// First element below start (depth first, start itself excluded) with the tag and, where
        /// attr is given, that attribute value.
        /// </summary>
        private static XmlElement Search(XmlElement start, string tag, string attr, string value)
        {
            for (XmlElement e = NextElement(start.FirstChild); e != null; e = NextElement(e.NextSibling))
            {
                if (e.LocalName == tag && (attr == null || e.GetAttribute(attr) == value))
                {
                    return e;
                }
                XmlElement found = Search(e, tag, attr, value);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// Local name of the cursor's node; setting it renames the node, keeping its content.
        /// </summary>
        public string Tag
        {
            get { return _node.LocalName; }
            set
            {
                XmlElement renamed = _doc.CreateElement(value);
                while (_node.HasAttributes)
                {
                    renamed.Attributes.Append(_node.Attributes[0]);
                }
                while (_node.HasChildNodes)
                {
                    renamed.AppendChild(_node.FirstChild);
                }
                _node.ParentNode.ReplaceChild(renamed, _node);
                _node = renamed;
            }
        }

        /// <summary>
        /// Number of child elements of the cursor's node.
        /// </summary>
        public int NumChildren
        {
            get
            {
                int n = 0;
                for (XmlElement e = NextElement(_node.FirstChild); e != null; e = NextElement(e.NextSibling))
                {
                    n++;
                }
                return n;
            }
        }

        /// <summary>
        /// Parses XML text; on success the cursor is on the root element.
        /// </summary>
        public bool LoadXml(string xml)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(xml);
                _doc = doc;
                _node = doc.DocumentElement;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Loads an XML file; on success the cursor is on the root element.
        /// </summary>
        public bool LoadXmlFile(string path)
        {
            try
            {
                return LoadXml(File.ReadAllText(path));
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the whole document with a declaration of Encoding and Standalone.
        /// </summary>
        public bool SaveXml(string path)
        {
            try
            {
                if (_doc.FirstChild is XmlDeclaration)
                {
                    _doc.RemoveChild(_doc.FirstChild);
                }
                _doc.InsertBefore(_doc.CreateXmlDeclaration("1.0", Encoding, Standalone ? "yes" : null), _doc.DocumentElement);
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;
                settings.Encoding = new UTF8Encoding(false);
                using (XmlWriter writer = XmlWriter.Create(path, settings))
                {
                    _doc.Save(writer);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Outer XML of the cursor's node.
        /// </summary>
        public string GetXml()
        {
            return _node.OuterXml;
        }

        /// <summary>
        /// Removes the cursor node's children and attributes.
        /// </summary>
        public void Clear()
        {
            _node.RemoveAll();
        }

        public bool GetRoot2()
        {
            _node = _doc.DocumentElement;
            return _node != null;
        }

        private bool MoveTo(XmlElement element)
        {
            if (element == null)
            {
                return false;
            }
            _node = element;
            return true;
        }

        public bool FirstChild2()
        {
            return MoveTo(NextElement(_node.FirstChild));
        }

        public bool LastChild2()
        {
            return MoveTo(PreviousElement(_node.LastChild));
        }

        public bool NextSibling2()
        {
            return MoveTo(NextElement(_node.NextSibling));
        }

        public bool GetChild2(int index)
        {
            return MoveTo(ChildAt(index));
        }

        /// <summary>
        /// Moves to the first element below the cursor with the tag.
        /// </summary>
        public bool FindChild2(string tag)
        {
            return MoveTo(Search(_node, tag, null, null));
        }

        /// <summary>
        /// Moves to the first element below start (the root when null) with the tag and attribute
        /// value.
        /// </summary>
        public bool SearchForAttribute2(XMLWrapper start, string tag, string attr, string value)
        {
            XmlElement from = start == null ? _doc.DocumentElement : start._node;
            return MoveTo(Search(from, tag, attr, value));
        }

        public XMLWrapper FirstChild()
        {
            return Wrap(NextElement(_node.FirstChild));
        }

        public XMLWrapper NextSibling()
        {
            return Wrap(NextElement(_node.NextSibling));
        }

        public XMLWrapper GetChild(int index)
        {
            return Wrap(ChildAt(index));
        }

        public XMLWrapper GetChildWithTag(string tag)
        {
            return Wrap(ChildWithTag(tag, 0));
        }

        public XMLWrapper GetNthChildWithTag(string tag, int nth)
        {
            return Wrap(ChildWithTag(tag, nth));
        }

        /// <summary>
        /// First element below the cursor with the tag, at any depth.
        /// </summary>
        public XMLWrapper FindChild(string tag)
        {
            return Wrap(Search(_node, tag, null, null));
        }

        public XMLWrapper GetParent()
        {
            return Wrap(_node.ParentNode);
        }

        /// <summary>
        /// Appends a child element with the text content and returns a wrapper on it.
        /// </summary>
        public XMLWrapper NewChild(string tag, string content)
        {
            XmlElement child = _doc.CreateElement(tag);
            if (!string.IsNullOrEmpty(content))
            {
                child.InnerText = content;
            }
            _node.AppendChild(child);
            return new XMLWrapper(_doc, child);
        }

        /// <summary>
        /// Value of the attribute, "" when it is missing.
        /// </summary>
        public string GetAttrValue(string name)
        {
            return _node.GetAttribute(name);
        }

        public void AddAttribute(string name, string value)
        {
            _node.SetAttribute(name, value);
        }

        /// <summary>
        /// Sets an attribute's value, adding the attribute when it is missing.
        /// </summary>
        public void UpdateAttribute(string name, string value)
        {
            _node.SetAttribute(name, value);
        }

        /// <summary>
        /// Text of the first child element with the tag, "" when there is none.
        /// </summary>
        public string GetChildContent(string tag)
        {
            XmlElement child = ChildWithTag(tag, 0);
            return child == null ? string.Empty : child.InnerText;
        }

        /// <summary>
        /// Text of the child element at the index, "" when there is none.
        /// </summary>
        public string GetChildContentByIndex(int index)
        {
            XmlElement child = ChildAt(index);
            return child == null ? string.Empty : child.InnerText;
        }
    }
}
