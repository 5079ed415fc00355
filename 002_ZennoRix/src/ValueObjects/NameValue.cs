namespace ZennoRix.ValueObjects
{
    /// <summary>
    /// Immutable pair: both properties are get-only and are set once in the constructor.
    /// </summary>
    class NameValue
    {
        public string Name { get; }
        public string Value { get; }

        public NameValue(string name, string value)
        {
            Name = name;
            Value = value;
        }
    }
}
