namespace NUtility
{
    /// <summary>
    /// Pairs a display name with a mapping string, both stored exactly as given.
    /// </summary>
    public class EPGSourceOption
    {
        /// <summary>
        /// The public Name
        /// </summary>
        public string Name;
        /// <summary>
        /// The public Mapping
        /// </summary>
        public string Mapping;

        public EPGSourceOption(string name, string mapping)
        {
            Name = name;
            Mapping = mapping;
        }
    }
}
