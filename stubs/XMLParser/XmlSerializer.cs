// Stands in for the XMLParser library (XMLParser.Serialization): the same attributes as System.Xml.Serialization,
// mapped onto it through XmlAttributeOverrides, and an XmlSerializer that hands the reading on to the framework's.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Sx = System.Xml.Serialization;

namespace XMLParser.Serialization
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
    public class XmlRootAttribute : Attribute
    {
        public string ElementName;
        public XmlRootAttribute(string elementName) { ElementName = elementName; }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class XmlAttributeAttribute : Attribute
    {
        public string AttributeName;
        public XmlAttributeAttribute(string attributeName) { AttributeName = attributeName; }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class XmlElementAttribute : Attribute
    {
        public string ElementName;
        public XmlElementAttribute(string elementName) { ElementName = elementName; }
    }

    public class XmlSerializer
    {
        readonly Sx.XmlSerializer serializer;

        public XmlSerializer(Type type)
        {
            Sx.XmlAttributeOverrides overrides = new Sx.XmlAttributeOverrides();
            Map(type, overrides, new HashSet<Type>());
            serializer = new Sx.XmlSerializer(type, overrides);
        }

        public object Deserialize(Stream stream)
        {
            return serializer.Deserialize(stream);
        }

        static void Map(Type type, Sx.XmlAttributeOverrides overrides, HashSet<Type> seen)
        {
            if (type.IsArray) type = type.GetElementType();
            if (type.IsPrimitive || type == typeof(string) || !seen.Add(type)) return;
            XmlRootAttribute root = type.GetCustomAttribute<XmlRootAttribute>();
            if (root != null)
                overrides.Add(type, new Sx.XmlAttributes { XmlRoot = new Sx.XmlRootAttribute(root.ElementName) });
            foreach (MemberInfo member in type.GetMembers(BindingFlags.Public | BindingFlags.Instance))
            {
                Type memberType = member is FieldInfo ? ((FieldInfo)member).FieldType
                    : member is PropertyInfo ? ((PropertyInfo)member).PropertyType : null;
                if (memberType == null) continue;
                Sx.XmlAttributes attributes = new Sx.XmlAttributes();
                XmlAttributeAttribute attribute = member.GetCustomAttribute<XmlAttributeAttribute>();
                XmlElementAttribute element = member.GetCustomAttribute<XmlElementAttribute>();
                if (attribute != null) attributes.XmlAttribute = new Sx.XmlAttributeAttribute(attribute.AttributeName);
                if (element != null) attributes.XmlElements.Add(new Sx.XmlElementAttribute(element.ElementName));
                overrides.Add(type, member.Name, attributes);
                Map(memberType, overrides, seen);
            }
        }
    }
}
