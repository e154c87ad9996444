namespace CoreLibrary
{
    /// <summary>
    /// One entry of the sample's metadata. The setters are public because MetaDataDialog's grid
    /// makes its columns from these properties and edits them in place.
    /// </summary>
    public class Meta
    {
        public Meta(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; set; }
        public string Value { get; set; }
    }
}
