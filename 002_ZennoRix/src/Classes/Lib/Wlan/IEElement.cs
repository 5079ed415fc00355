using System.Collections.ObjectModel;

namespace ZennoRix.Classes.Lib.Wlan
{
    /// <summary>
    /// One node of the decoded information-element tree: an element, a field or a bit of a field.
    /// </summary>
    public class IEElement
    {
        public string ID { get; set; }
        public string IEName { get; set; }
        public string IEDetails { get; set; }
        public string Length { get; set; }
        public string Value { get; set; }
        public string ShortDisplayName { get; set; }
        public string HelpInfo { get; set; }
        public byte[] IEData { get; set; }
        public ObservableCollection<IEElement> ChildElements { get; set; } = new ObservableCollection<IEElement>();

        public IEElement()
        {
        }

        public IEElement(string name, string details)
        {
            IEName = name;
            IEDetails = details;
        }

        public override string ToString()
        {
            return IEName + ": " + IEDetails;
        }
    }
}
