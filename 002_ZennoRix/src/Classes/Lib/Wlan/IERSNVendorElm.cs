using log4net;

namespace ZennoRix.Classes.Lib.Wlan
{
    class IERSNVendorElm
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(IECISCOVendorElm));

        public static void PopulateRSNElement(IEElement parentElm, byte[] data, TypeNSettings settings, int ouiType)
        {
            int offset = 0;
            // The first byte is the type; an empty array throws IndexOutOfRangeException here.
            byte type = data[offset++];
            switch (type)
            {
                case 1:
                    return;

                case 4:
                    {
                        return;
                    }
                case 9:
                    {
                        return;
                    }
                default:
                    {
                        return;
                    }
            }
        }
    }
}
