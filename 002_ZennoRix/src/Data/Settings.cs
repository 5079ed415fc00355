/*
 * A named text setting stored as one row, with an Id key.
 */
namespace ZennoRix.Data
{
    public class Settings
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
