using System;
using System.Xml;
using System.Xml.Schema;

namespace KeyUtilities
{
    /// <summary>
    /// Validates an XML file against an XSD file when created; Result tells whether it passed.
    /// </summary>
    public class XsdValidation
    {
        public bool Result { get; private set; }

        public XsdValidation(string xmlPath, string xsdPath)
        {
            try
            {
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.Schemas.Add(null, xsdPath);
                settings.ValidationType = ValidationType.Schema;
                bool valid = true;
                // Any reported validation problem clears valid. With a handler attached, schema
                // errors do not throw.
                settings.ValidationEventHandler += (sender, e) => valid = false;
                using (XmlReader reader = XmlReader.Create(xmlPath, settings))
                {
                    while (reader.Read())
                    {
                    }
                }
                Result = valid;
            }
            catch (Exception)
            {
                // Missing files, malformed XML or an unreadable schema also give false.
                Result = false;
            }
        }
    }
}
