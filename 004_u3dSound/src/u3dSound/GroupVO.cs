/*
 * One group record from the Group XML: name, channel count and Resources path prefix for its
 * sounds.
 */
using XMLParser.Serialization;

namespace u3dSound
{
    [System.Serializable]
    [XmlRootAttribute("item")]
    public class GroupVO
    {
        [XmlAttributeAttribute("name")]
        public string name;

        [XmlAttributeAttribute("count")]
        public int count;

        [XmlAttributeAttribute("path")]
        public string path;
    }
}
