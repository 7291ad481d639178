/*
 * Plain value that pairs a speaker name with one line of text.
 */
namespace Data
{
    public struct ReplicaData
    {
        public string Name;
        public string Text;
    }
}
