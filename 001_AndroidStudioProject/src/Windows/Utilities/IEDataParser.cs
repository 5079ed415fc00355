using System.Windows.Forms;

namespace CoreWlcClient
{
    /// <summary>
    /// Has no state or behaviour beyond a default constructor.
    /// </summary>
    class IEDataParser
    {
        public IEDataParser()
        {
        }
    }
}
