using System.IO;

namespace CoreWlcClient
{
    public static class NetmonUtils
    {
        // Whether the capture program is where PacketCaptureTest runs it from: the agent's Program Files folder
        public static bool checkIfNetmonIsInstalled()
        {
            // Falls back to the x86 folder only when the main folder is missing. The file name is
            // checked with no extension.
            string folder = Directory.Exists(WFSConstants.PROGRAM_FILES_FOLDER_PATH) ? WFSConstants.PROGRAM_FILES_FOLDER_PATH : WFSConstants.PROGRAM_FILES_FOLDER_X86;
            return File.Exists(Path.Combine(folder, "PacketCapture"));
        }
    }
}
