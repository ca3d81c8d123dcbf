/*
 * Holds the program's static helpers. SaveLog appends dated lines to a log file in a Logs folder
 * beside the program and swallows any failure. The three export methods build text reports, and
 * each report goes through WriteReport into that same folder under a time-stamped name. The
 * activity and account reports are then opened through the shell, while the search report is only
 * written. The remaining helpers open paths in the shell or Explorer, read a certificate's common
 * name, convert Unix time and base64 or Bitmap images into WPF images, and change a Windows
 * service's start type through advapi32.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Text;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Core.Classes;

namespace Core
{
    public static class Utilities
    {
        /// <summary>
        /// The program's log file and the folder of its reports, beside the program.
        /// </summary>
        public static string LogPath = Path.Combine(AppContext.BaseDirectory, "Logs", "CHEAT_CHECKER.log");

        public static void SaveLog(string method, string text)
        {
            try
            {
                // CreateDirectory does nothing when the folder already exists, so every call can
                // safely ensure it. Any failure, such as a locked log file, lands in the empty
                // catch, so logging never throws back into the caller.
                Directory.CreateDirectory(Path.GetDirectoryName(LogPath));
                // Each line reads "[day.month.year hour:minute:second] method: text" on a 24-hour
                // clock, which is the shape the log test matches.
                File.AppendAllText(LogPath, $"[{DateTime.Now:dd.MM.yyyy HH:mm:ss}] {method}: {text}{Environment.NewLine}");
            }
            catch
            {
            }
        }

        public static void ConsoleWrite(string text)
        {
            Console.WriteLine($"[{DateTime.Now:HH:mm:ss}] {text}");
        }

        public static void Exit()
        {
            Environment.Exit(0);
        }

        public static void OpenFile(string path)
        {
            try
            {
                // With UseShellExecute the shell opens a file with its associated program and a
                // folder in Explorer. A failure is logged rather than thrown.
                Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                SaveLog(nameof(OpenFile), path + " : " + ex.Message);
            }
        }

        /// <summary>
        /// A folder is opened as it is; a file, or a path whose file is gone, opens its folder.
        /// </summary>
        public static void OpenFileOrPath(string path)
        {
            // Folders are checked first because File.Exists is false for a folder. When neither
            // the path nor its parent folder exists, nothing is opened.
            if (Directory.Exists(path))
                OpenFile(path);
            else if (File.Exists(path))
                OpenDirAndSelect(path);
            else if (Directory.Exists(Path.GetDirectoryName(path)))
                OpenFile(Path.GetDirectoryName(path));
        }

        public static void OpenDirAndSelect(string path)
        {
            // The /select, switch opens the containing folder with the file highlighted, and the
            // quotes keep a path with spaces or commas whole. Unlike OpenFile, an exception here
            // reaches the caller.
            Process.Start("explorer.exe", $"/select,\"{path}\"");
        }

        /// <summary>
        /// The search report of the results table, written to the Logs folder.
        /// </summary>
        public static string ExportDataToTxt(ItemsControl table)
        {
            // Only FoundedFile items are kept, so the count line below matches the number of
            // entries written.
            var rows = table.Items.OfType<FoundedFile>().ToList();
            var text = new StringBuilder();
            text.AppendLine(Translations.GetTranslationString("SearchExport1") + " " + DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss"));
            text.AppendLine(Translations.GetTranslationString("SearchExport2") + ": " + rows.Count);
            foreach (FoundedFile file in rows)
            {
                text.AppendLine();
                // A cheat name is appended in brackets only when it is set, giving for example
                // "name [TestCheat]".
                text.AppendLine(Translations.GetTranslationString("SearchExport_Text1") + ": " + file.Name + (string.IsNullOrEmpty(file.CheatName) ? "" : " [" + file.CheatName + "]"));
                text.AppendLine(Translations.GetTranslationString("SearchExport_Text2") + ": " + file.Weight);
                text.AppendLine(Translations.GetTranslationString("SearchExport_Text3") + ": " + file.LastChange);
                text.AppendLine(Translations.GetTranslationString("SearchExport_Text4") + ": " + file.Path);
            }
            // The search report is written and its path returned, but it is not opened.
            return WriteReport("Search", text);
        }

        public static string ExportDataLastActivity(IEnumerable items)
        {
            var text = new StringBuilder();
            foreach (FoundedFile_LastActivity file in items.OfType<FoundedFile_LastActivity>())
            {
                text.AppendLine($"{file.Time} | {file.Name} | {file.Path}");
            }
            return OpenReport(WriteReport("LastActivity", text));
        }

        public static string ExportDataAccounts(IEnumerable items)
        {
            var text = new StringBuilder();
            foreach (SteamAccount_UIVIEW account in items.OfType<SteamAccount_UIVIEW>())
            {
                // The translated label is joined to the value with no separator added here.
                text.AppendLine(Translations.GetTranslationString("NickName") + account.Nickname);
                text.AppendLine(Translations.GetTranslationString("SteamID") + account.SteamID);
                text.AppendLine(account.Vac_Ban);
                text.AppendLine(account.LastActivity);
                text.AppendLine();
            }
            return OpenReport(WriteReport("Accounts", text));
        }

        private static string WriteReport(string name, StringBuilder text)
        {
            // The stamp runs from year to second and uses dashes because colons can't appear in
            // Windows file names, so reports of one kind sort by time.
            string path = Path.Combine(Path.GetDirectoryName(LogPath), $"{name}_{DateTime.Now:yyyy-MM-dd_HH-mm-ss}.txt");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text.ToString());
            return path;
        }

        private static string OpenReport(string path)
        {
            OpenFile(path);
            return path;
        }

        /// <summary>
        /// The CN= part of a certificate subject, such as "CN=Name, O=Org"; null when there is none.
        /// </summary>
        public static string GetCommonName(string subject)
        {
            // The subject is split on commas, each part is trimmed, and the first part starting
            // with "CN=" in any case is taken. For example, "O=Test, CN=Signer" becomes
            // "CN=Signer". A null subject or one with no CN part gives null.
            string part = subject?.Split(',').Select(p => p.Trim()).FirstOrDefault(p => p.StartsWith("CN=", StringComparison.OrdinalIgnoreCase));
            // Substring(3) drops "CN=", and Trim removes quotes around a quoted name, so
            // "CN=Signer" yields "Signer".
            return part?.Substring(3).Trim('"');
        }

        public static DateTime UnixTimeStampToDateTime(long unixTimeStamp)
        {
            // The value is seconds since the Unix epoch in UTC, converted to the machine's local
            // time zone.
            return DateTimeOffset.FromUnixTimeSeconds(unixTimeStamp).LocalDateTime;
        }

        public static BitmapImage ConvertBase64ToBitmapImage(string base64)
        {
            var image = new BitmapImage();
            image.BeginInit();
            // OnLoad decodes the whole image during EndInit, so the image does not depend on the
            // stream afterwards. Freeze then makes the image immutable and usable from other
            // threads.
            image.CacheOption = BitmapCacheOption.OnLoad;
            // Convert.FromBase64String throws a FormatException on text that is not valid base64.
            image.StreamSource = new MemoryStream(Convert.FromBase64String(base64));
            image.EndInit();
            image.Freeze();
            return image;
        }

        public static ImageBrush ConvertBase64ToImageBrush(string base64)
        {
            return new ImageBrush(ConvertBase64ToBitmapImage(base64));
        }

        public static ImageSource ConvertImageToImageSource(System.Drawing.Bitmap bitmap)
        {
            if (bitmap == null)
                return null;
            using (var stream = new MemoryStream())
            {
                // The bitmap is saved as PNG and passed through the base64 path, so both inputs
                // share one decoding route.
                bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                return ConvertBase64ToBitmapImage(Convert.ToBase64String(stream.ToArray()));
            }
        }

        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool ChangeServiceConfigW(SafeHandle service, uint serviceType, uint startType, uint errorControl, string binaryPath, string loadOrderGroup, IntPtr tagId, string dependencies, string startName, string password, string displayName);

        /// <summary>
        /// Passing this value, like the null strings, leaves that service setting unchanged, so
        /// only the start type is altered.
        /// </summary>
        private const uint SERVICE_NO_CHANGE = 0xFFFFFFFF;

        /// <summary>
        /// Sets the service's start type (Automatic, Manual, Disabled...).
        /// </summary>
        public static void ChangeServiceConfig(ServiceController service, ServiceStartMode mode)
        {
            // ServiceStartMode values equal the Win32 start types (Automatic 2, Manual 3, Disabled
            // 4), so the cast passes them straight through. On failure the error code saved
            // through SetLastError is thrown as a Win32Exception.
            if (!ChangeServiceConfigW(service.ServiceHandle, SERVICE_NO_CHANGE, (uint)mode, SERVICE_NO_CHANGE, null, null, IntPtr.Zero, null, null, null, null))
                throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());
        }
    }
}
