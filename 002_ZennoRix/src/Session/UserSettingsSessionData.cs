using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZennoRix.Session
{
    [Table("user_settings")]
    public class UserSettingsSessionData
    {
        /// <summary>
        /// The setting name is the key and is supplied by the caller. Each name can appear only
        /// once.
        /// </summary>
        [Key]
        public string PropName { get; set; }
        public string PropValue { get; set; }
        public byte[] RawValue { get; set; }
    }
}
