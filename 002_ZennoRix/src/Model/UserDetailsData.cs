namespace ZennoRix.Model
{
    /// <summary>
    /// Both properties stay null until assigned.
    /// </summary>
    public class UserDetailsData
    {
        public string UserName { get; set; }
        public string Email { get; set; }

        public UserDetailsData()
        {

        }
    }
}
