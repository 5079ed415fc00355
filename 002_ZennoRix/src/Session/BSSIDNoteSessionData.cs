using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZennoRix.Session
{
    /// <summary>
    /// Maps to bssid_note. The database assigns Id on insert, so new rows leave it at zero.
    /// </summary>
    [Table("bssid_note")]
    public class BSSIDNoteSessionData
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Id { get; set; }
        public string BSSID { get; set; }
        public string Note { get; set; }
    }
}
