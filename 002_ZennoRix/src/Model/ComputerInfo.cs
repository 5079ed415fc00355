namespace ZennoRix.Model
{
    /// <summary>
    /// All values are display strings and start as empty strings, not null.
    /// </summary>
    class ComputerInfo
    {
        public string CPUUsage { get; set; } = "";
        public string OSBuildNumber { get; set; } = "";
        public string OSEdition { get; set; } = "";
    }
}
