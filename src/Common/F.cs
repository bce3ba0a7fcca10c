using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using Microsoft.Win32;

namespace ItemPMT_Editor.Common
{
    /// <summary>
    /// File dialogs, file reads and writes (PRS-compressed or raw) and the shell.
    /// </summary>
    public static class F
    {
        /// <summary>
        /// Shows an open dialog owned by the window. Returns the chosen path, or null when
        /// cancelled.
        /// </summary>
        public static string LoadFile(Window owner, string filter)
        {
            OpenFileDialog dialog = new OpenFileDialog { Filter = filter };
            return dialog.ShowDialog(owner) == true ? dialog.FileName : null;
        }

        /// <summary>
        /// Shows a save dialog owned by the window, starting in initialDirectory with fileName.
        /// Returns the chosen path, or null when cancelled.
        /// </summary>
        public static string SaveFile(Window owner, string filter, bool overwritePrompt = true, bool addExtension = true, string initialDirectory = null, string fileName = null)
        {
            SaveFileDialog dialog = new SaveFileDialog
            {
                Filter = filter,
                OverwritePrompt = overwritePrompt,
                AddExtension = addExtension,
                InitialDirectory = initialDirectory,
                FileName = fileName
            };
            return dialog.ShowDialog(owner) == true ? dialog.FileName : null;
        }

        /// <summary>
        /// The file's bytes, decompressed when prs is true. An error is shown and null returned.
        /// </summary>
        public static byte[] LoadData(string file, bool prs)
        {
            try
            {
                byte[] data = File.ReadAllBytes(file);
                return prs ? PRS.Decompress(data) : data;
            }
            catch (Exception e)
            {
                MessageBox.Show("Error reading " + file + Environment.NewLine + e.Message, "Load Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            return null;
        }

        /// <summary>
        /// Writes data, compressed when prs is true. True when written; an error is shown and false
        /// returned.
        /// </summary>
        public static bool SaveData(string file, byte[] data, bool prs)
        {
            try
            {
                File.WriteAllBytes(file, prs ? PRS.Compress(data) : data);
                return true;
            }
            catch (Exception e)
            {
                MessageBox.Show("Error writing " + file + Environment.NewLine + e.Message, "Save Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            return false;
        }

        /// <summary>
        /// Opens the address with the shell, e.g. a web page in the default browser.
        /// </summary>
        public static void StartProcess(string address)
        {
            Process.Start(new ProcessStartInfo(address) { UseShellExecute = true });
        }
    }
}
