/*
 * Root sound element whose item children deserialize into an array of T.
 */
using XMLParser.Serialization;

namespace u3dSound
{
    [System.Serializable]
    [XmlRootAttribute("sound")]
    public class ListInfo<T>
    {
        [XmlElementAttribute("item")]
        public T[] Items;
    }
}
