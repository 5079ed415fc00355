/*
 * Holds the shared file extension "wfs", written without a leading dot.
 */
namespace ZennoRix.Classes.Application
{
    class AppConstants
    {
        public static string WFS_EXTENSION = "wfs";
    }
}
