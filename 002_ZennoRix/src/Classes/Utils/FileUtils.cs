using Microsoft.Win32;
using System;
using System.IO;
using System.Windows;
using ZennoRix.Classes.Application;

namespace ZennoRix.Classes.Utils
{
    class FileUtils
    {
        /// <summary>
        /// Returns null only when the file is missing; other I/O errors still propagate to the
        /// caller.
        /// </summary>
        public static string readFile(string filePath)
        {
            try
            {
                return File.ReadAllText(filePath);
            }
            catch (FileNotFoundException e)
            {
                return null;
            }
        }

        /// <summary>
        /// The timestamp follows the current culture's format, so separators are stripped or
        /// replaced to keep the name valid. Two calls with the same formatted time give the same
        /// name.
        /// </summary>
        public static string GenerateUniqueFileName(string prefix, string extension)
        {
            return (prefix + "-" + DateTime.Now.ToString()).Replace("/", "").Replace(":", "-").Replace(" ", "-") + "." + extension;

        }

        /// <summary>
        /// Returns null when the dialog is cancelled.
        /// </summary>
        public static string GetSaveSessionFilePath()
        {
            string path = null;
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.FileName = GenerateUniqueFileName("gardafen-session", AppConstants.WFS_EXTENSION);
            saveFileDialog.Title = "Save Session ";
            saveFileDialog.DefaultExt = AppConstants.WFS_EXTENSION;
            saveFileDialog.Filter = "All Files|*.*";
            saveFileDialog.FilterIndex = 1;
            saveFileDialog.RestoreDirectory = true;

            
            if (saveFileDialog.ShowDialog() == true)
            {
                path = saveFileDialog.FileName;
                // The filter allows any file name, so the session extension is appended when the
                // chosen name lacks it.
                if (!path.EndsWith("."+AppConstants.WFS_EXTENSION))
                {
                    path = path + "."+AppConstants.WFS_EXTENSION;
                } 
            }
            return path;
        }
    }
}
