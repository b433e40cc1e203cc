/*
 * Serializable string key and value pair, settable from the Inspector or through the constructor.
 */
namespace ArenaMode
{
    [System.Serializable]
    public struct KeyValuePairData
    {
        public string key;
        public string value;

        public KeyValuePairData(string key, string value)
        {
            this.key = key;
            this.value = value;
        }
    }
}
