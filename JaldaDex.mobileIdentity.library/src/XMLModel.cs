/*
 * Defines the XML shape of the stored document for XmlSerializer. A document holds tags and
 * entries, and each entry holds a title, a description, tags and named fields. All types share one
 * XML namespace.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace JaldaDex.mobileIdentity.library
{
    [XmlRootAttribute(Namespace = "JaldaDex.mobileIdentity", IsNullable = false)]
    [XmlTypeAttribute(Namespace = "JaldaDex.mobileIdentity")]
    public class mobileIdentityDocument
    {
        /// <summary>
        /// Tags serialize as repeated elements with no wrapper, while the entry list below gets a
        /// wrapper element.
        /// </summary>
        [XmlElement("mobileIdentityTag")]
        public string[] mobileIdentityTags;
        public List<mobileIdentityEntry> mobileIdentityEntries;
    }

    [XmlRootAttribute(Namespace = "JaldaDex.mobileIdentity", IsNullable = false)]
    [XmlTypeAttribute(Namespace = "JaldaDex.mobileIdentity")]
    public class mobileIdentityEntry : IComparable
    {
        public const string DEFAULT_TITLE = "New Entry";

        public string Description;
        private string _title;
        [XmlElement("mobileIdentityField")]
        public mobileIdentityField[] mobileIdentityFields;
        [XmlElement("mobileIdentityTag")]
        public string[] mobileIdentityTags;

        /// <summary>
        /// Orders entries by title using culture-sensitive string comparison. The argument must be
        /// an entry, and this entry's title must be set.
        /// </summary>
        public int CompareTo(object obj)
        {
            return _title.CompareTo(((mobileIdentityEntry)obj)._title);
        }

        /// <summary>
        /// XmlSerializer writes the title through this public property, not through the private
        /// field.
        /// </summary>
        public string Title
        {
            set
            {
                _title = value;
            }
            get
            {
                return _title;
            }
        }

    }

    [XmlTypeAttribute(Namespace = "JaldaDex.mobileIdentity")]
    [XmlRootAttribute(Namespace = "JaldaDex.mobileIdentity", IsNullable = false)]
    public class mobileIdentityField
    {
        private string _name;
        private string _value;

        /// <summary>
        /// Name becomes an XML attribute and Value the element's text, so each field is a single
        /// element.
        /// </summary>
        [XmlAttributeAttribute]
        public string Name
        {
            set
            {
                _name = value;
            }
            get
            {
                return _name;
            }
        }

        [XmlTextAttribute()]
        public string Value
        {
            set
            {
                _value = value;
            }
            get
            {
                return _value;
            }
        }
    }
}
