/*
 * Partial MainWindow code that builds and filters the rows shown in the window's lists:
 * auto-detect results, Steam account cards, scanned files, last-activity entries, USB devices and
 * registry application entries. Each nested helper class holds a reference to the window plus
 * input fields that the caller fills before calling its single method, which then reads those
 * fields and writes into the window's controls or collections. FileScanFilter decides whether a
 * scanned file is suspicious by comparing its name, extension, icon and certificate against the
 * lists in DatabaseLoader. The remaining window methods animate the two progress bars, handle the
 * fix action for a selected detection, and run parsers on background threads, logging any
 * exception through Utilities.SaveLog.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using Core;
using Core.Classes;
using Core.Steam;

public partial class MainWindow : Window
{
    private sealed partial class DelegateCache
    {
        /// <summary>
        /// Day comes first and the hour may have one or two digits. An empty or differently shaped
        /// Time makes ParseExact throw FormatException, and HasNoActivityTime below picks out the
        /// entries that would be empty.
        /// </summary>
        internal DateTime ParseActivityTime(FoundedFile_LastActivity activity)
        {
            return DateTime.ParseExact(activity.Time, "dd.MM.yyyy H:mm:ss", CultureInfo.InvariantCulture);
        }

        internal bool HasNoActivityTime(FoundedFile_LastActivity activity)
        {
            return string.IsNullOrEmpty(activity.Time);
        }
    }

    private sealed class AutoDetectContext
    {
        public List<AutoDetectCheat> DetectedCheats;
        public MainWindow ParentWindow;

        internal void UpdateAutoDetectList()
        {
            // A null or empty result list hides the list and its label, shows the nothing-found
            // label, and returns before any items are touched.
            if (DetectedCheats == null || DetectedCheats.Count == 0)
            {
                ParentWindow.autoDetectList.Visibility = Visibility.Hidden;
                ParentWindow.autoDetectLabel.Visibility = Visibility.Hidden;
                ParentWindow.loadingIcon.Visibility = Visibility.Hidden;
                ParentWindow.nothingFoundLabel.Visibility = Visibility.Visible;
                ParentWindow.enabledIcon.Visibility = Visibility.Visible;
                ParentWindow.disabledIcon.Visibility = Visibility.Hidden;
                return;
            }

            ParentWindow.loadingIcon.Visibility = Visibility.Visible;
            ParentWindow.autoDetectList.Items.Clear();
            // The height is rebuilt from zero at 140 units per non-null cheat, so three cheats
            // give 420. Null entries are skipped, so Items.Count can be lower than
            // DetectedCheats.Count.
            ParentWindow.autoDetectList.Height = 0d;
            foreach (AutoDetectCheat cheat in DetectedCheats)
            {
                if (cheat is not null)
                {
                    ParentWindow.autoDetectList.Height += 140d;
                    ParentWindow.autoDetectList.Items.Add(cheat);
                }
            }

            ParentWindow.nothingFoundLabel.Visibility = Visibility.Hidden;
            ParentWindow.enabledIcon.Visibility = Visibility.Hidden;
            ParentWindow.disabledIcon.Visibility = Visibility.Visible;
        }
    }

    private sealed class SteamAccountCardBuilder
    {
        public SteamAccount Account;
        public string VacBanText;
        public string LastActivityText;
        public MainWindow ParentWindow;

        internal void AddAccountCard()
        {
            // The glow takes its colour from the account level, and a zero shadow depth centres it
            // around the level badge as a halo.
            DropShadowEffect levelEffect = new DropShadowEffect
            {
                Color = SteamUtils.GetColorByLvl(Account.Lvl),
                ShadowDepth = 0d,
                Direction = 0d,
                BlurRadius = 12d,
                Opacity = 1d
            };

            SteamAccount_UIVIEW card = new SteamAccount_UIVIEW();
            // The avatar is decoded only when the Base64 text is present; otherwise the card keeps
            // its default avatar.
            if (!string.IsNullOrEmpty(Account.Avatar))
            {
                card.Avatar = Utilities.ConvertBase64ToImageBrush(Account.Avatar);
            }
            card.Nickname = Account.Nickname;
            card.SteamID = Account.SteamID64;
            card.Vac_Ban = VacBanText;
            card.VisibilityShowBan = Account.isBannedOnProject ? Visibility.Visible : Visibility.Hidden;
            // LastActivityText is joined straight onto the translated prefix, with no separator
            // added here.
            card.LastActivity = Translations.GetTranslationString("LastActivity") + LastActivityText;
            card.Lvl = Account.Lvl.ToString();
            card.LvlColor = SteamUtils.GetMediaBrushByLvl(Account.Lvl);
            card.LvlColorEffect = levelEffect;

            ParentWindow.steamAccountsList.Items.Add(card);
            // Each card adds 105 units to the list height, so the list grows with every call and
            // is not reset here.
            ParentWindow.steamAccountsList.Height += 105d;
        }
    }

    private sealed class FileScanFilter
    {
        public MainWindow ParentWindow;
        public SearchOptionsWindow.SearchOptions ScanSettings;

        internal bool IsSuspiciousFile(FileInfo file)
        {
            // The checks run in order: name or extension, then icon, then signature. Each later
            // check runs only while no earlier one has flagged the file.
            bool isSuspicious = false;
            // Files of 60 MB and more are skipped
            if (file.Length < 62914560L)
            {
                try
                {
                    string fileNameLower = file.Name.ToLower();
                    string extension = file.Extension;
                    // The directory is written to the window for every file checked, flagged or
                    // not.
                    ParentWindow.currentFolder = file.Directory.FullName;

                    // Both sets are rebuilt on every call. Known names are lower-cased so the
                    // substring test is case-insensitive. Extensions keep their leading dot and
                    // are compared as stored, with the default case-sensitive comparer.
                    HashSet<string> knownNames = new HashSet<string>(DatabaseLoader.FileNames.Select(DelegateCache.Instance.ToLowerText));
                    HashSet<string> knownExtensions = new HashSet<string>(DatabaseLoader.FileExtensions);
                    // The && binds tighter than ||, so the extension lookup runs only when
                    // Extension is non-null, and any name match alone is enough.
                    if (knownNames.Any(name => fileNameLower.Contains(name)) || extension != null && knownExtensions.Contains(extension))
                    {
                        isSuspicious = true;
                    }

                    if (!isSuspicious && ScanSettings.IconSearchEnabled.GetValueOrDefault())
                    {
                        try
                        {
                            // The associated icon is re-encoded as PNG and compared as Base64
                            // text, so only a byte-exact match with a stored icon flags the file.
                            // Any failure is swallowed and leaves the result unchanged.
                            using (System.Drawing.Icon associatedIcon = System.Drawing.Icon.ExtractAssociatedIcon(file.FullName))
                            using (System.Drawing.Bitmap icon = associatedIcon.ToBitmap())
                            using (MemoryStream stream = new MemoryStream())
                            {
                                icon.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                                string iconBase64 = Convert.ToBase64String(stream.ToArray());
                                if (DatabaseLoader.FileIcons.Contains(iconBase64))
                                {
                                    isSuspicious = true;
                                }
                            }
                        }
                        catch
                        {
                        }
                    }

                    if (!isSuspicious && ScanSettings.SignatureSearchEnabled.GetValueOrDefault())
                    {
                        try
                        {
                            using X509Certificate2 certificate = new X509Certificate2(file.FullName);
                            // The direction of the test matters: a cheat matches when its stored
                            // signature name contains the certificate's common name, not the other
                            // way round. Files without a readable certificate throw and are caught
                            // below.
                            string commonName = Utilities.GetCommonName(certificate.Subject);
                            if (DatabaseLoader.Cheats.Where(DelegateCache.Instance.HasSignatureName).Any(cheat => cheat.File_SignatureName.Contains(commonName)))
                            {
                                isSuspicious = true;
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                catch
                {
                }
            }
            // An exception in the outer block returns whatever had been set before it, usually
            // false.
            return isSuspicious;
        }
    }

    private sealed class FoundFileAdder
    {
        public FileInfo File;
        public MainWindow ParentWindow;

        internal void AddFoundFile()
        {
            using System.Drawing.Icon associatedIcon = System.Drawing.Icon.ExtractAssociatedIcon(File.FullName);
            using System.Drawing.Bitmap iconBitmap = associatedIcon.ToBitmap();
            // The bitmap is converted before the using declarations dispose the icon and bitmap at
            // the end of the method.
            ImageSource fileIcon = Utilities.ConvertImageToImageSource(iconBitmap);
            string cheatName = "";
            ImageSource cheatIcon = null;
            // The cheat name and the detected marker are set only when the certificate lookup
            // returns a cheat; otherwise the row has an empty name and a null icon.
            Cheat cheat = DatabaseLoader.GetCertificateCheat(File);
            if (cheat is not null)
            {
                cheatName = cheat.CheatName;
                cheatIcon = new BitmapImage(new Uri("pack://application:,,,/Detected.png"));
            }

            // Weight uses integer division, so 1500 bytes show as "1 Kb." and anything under 1024
            // bytes shows "0 Kb.". Both timestamps are formatted in the current culture.
            ParentWindow.resultsGrid.Items.Add(new FoundedFile
            {
                Name = File.Name,
                CheatName = cheatName,
                Weight = (File.Length / 1024L).ToString() + " Kb.",
                LastChange = File.LastWriteTime.ToString(),
                LastAccess = File.LastAccessTime.ToString(),
                Path = File.FullName,
                FileIcon = fileIcon,
                CheatIcon = cheatIcon
            });
            ParentWindow.exportingLabel.Visibility = Visibility.Hidden;
        }
    }

    private sealed class PathFilter
    {
        public string SearchText;
        public MainWindow ParentWindow;

        internal bool MatchesPath(FoundedFile_LastActivity activity)
        {
            // Both sides are lower-cased for a case-insensitive substring test, so an empty
            // SearchText matches every entry.
            return activity.Path.ToLower().Contains(SearchText.ToLower());
        }
    }

    private sealed class FilterJob
    {
        public List<FoundedFile_LastActivity> Activities;
        public PathFilter PathFilter;

        /// <summary>
        /// The grid is cleared and refilled in list order. PathFilter is used here only to reach
        /// the window.
        /// </summary>
        internal void RefreshActivityList()
        {
            PathFilter.ParentWindow.filesDataGrid.Items.Clear();
            foreach (FoundedFile_LastActivity activity in Activities)
            {
                PathFilter.ParentWindow.filesDataGrid.Items.Add(activity);
            }
        }
    }

    private sealed class PathRegexFilter
    {
        public Regex PathPattern;

        internal bool MatchesPattern(FoundedFile_LastActivity activity)
        {
            // IsMatch succeeds on a match anywhere in the path unless the pattern itself is
            // anchored.
            return PathPattern.IsMatch(activity.Path);
        }
    }

    private sealed class ActivityAdder
    {
        public string FilePath;
        public string DisplayName;
        public string Time;
        public MainWindow ParentWindow;

        internal void AddActivityEntry()
        {
            try
            {
                ImageSource icon;
                Visibility existVisibility = Visibility.Visible;
                // Blank or whitespace paths add nothing and raise no error.
                if (!string.IsNullOrWhiteSpace(FilePath))
                {
                    // Quotes are removed so that a quoted command path such as "\"C:\\a.exe\""
                    // passes File.Exists. The cleaned value is also what gets stored and compared
                    // for duplicates.
                    if (FilePath.Contains("\""))
                    {
                        FilePath = FilePath.Replace("\"", "");
                    }

                    if (File.Exists(FilePath))
                    {
                        // The file's icon is scaled to 24 by 24 before conversion.
                        using (System.Drawing.Icon fileIcon = System.Drawing.Icon.ExtractAssociatedIcon(FilePath))
                        using (System.Drawing.Bitmap smallIcon = new System.Drawing.Bitmap(fileIcon.ToBitmap(), new System.Drawing.Size(24, 24)))
                        {
                            icon = Utilities.ConvertImageToImageSource(smallIcon);
                        }
                        if (string.IsNullOrEmpty(DisplayName))
                        {
                            DisplayName = Path.GetFileName(FilePath);
                        }
                    }
                    else if (Directory.Exists(FilePath))
                    {
                        icon = new BitmapImage(new Uri("pack://application:,,,/folder.png"));
                        if (string.IsNullOrEmpty(DisplayName))
                        {
                            DisplayName = new DirectoryInfo(FilePath).Name;
                        }
                    }
                    else
                    {
                        // A path that is neither a file nor a directory gets the deleted icon and
                        // keeps whatever DisplayName it was given, which may be empty.
                        icon = new BitmapImage(new Uri("pack://application:,,,/deleted.png"));
                    }

                    // IsExistFile follows whether a time is present, not whether the path exists:
                    // an entry with no time is hidden here even when the file exists.
                    if (string.IsNullOrEmpty(Time))
                    {
                        existVisibility = Visibility.Hidden;
                    }

                    // Duplicates are matched on path plus time, so the same path with a different
                    // time is still added as a new row.
                    if (ParentWindow.allActivityFiles.Any(IsDuplicateEntry))
                    {
                        return;
                    }

                    ParentWindow.allActivityFiles.Add(new FoundedFile_LastActivity
                    {
                        FileIcon = icon,
                        Name = DisplayName,
                        Path = FilePath,
                        Time = Time,
                        IsExistFile = existVisibility
                    });
                }
            }
            catch (Exception ex)
            {
                // Errors are logged under this method's name and the entry is not added.
                Utilities.SaveLog(MethodBase.GetCurrentMethod().Name, ex.ToString());
            }
        }

        internal bool IsDuplicateEntry(FoundedFile_LastActivity activity)
        {
            return activity.Path == FilePath && activity.Time == Time;
        }
    }

    private sealed class UsbDeviceAdder
    {
        public string IsOnline;
        public string IsAlert;
        public string DeviceName;
        public string Description;
        public string CreatedDate;
        public string DriveLetter;
        public string LastPlugDate;
        public string VendorId;
        public string ProductId;
        public MainWindow ParentWindow;

        internal void AddUsbDevice()
        {
            // The comparison is exact and case-sensitive: only "Yes" gives the green dot. An alert
            // of "Yes" then overrides either colour with red.
            ImageSource statusIcon = IsOnline == "Yes"
                ? new BitmapImage(new Uri("pack://application:,,,/GreenDot.png"))
                : new BitmapImage(new Uri("pack://application:,,,/GrayDot.png"));
            if (IsAlert == "Yes")
            {
                statusIcon = new BitmapImage(new Uri("pack://application:,,,/RedDot.png"));
            }

            FoundedUSB device = new FoundedUSB
            {
                Icon = statusIcon,
                Device_name = DeviceName,
                Description = Description,
                Created_date = CreatedDate,
                DriverLetter = DriveLetter,
                Last_plug_unplug_date = LastPlugDate,
                Vendorid = VendorId,
                Productid = ProductId
            };
            ParentWindow.foundUsbDevices.Add(device);
        }
    }

    private sealed class UsbDateFilter
    {
        public List<string> DateFormats;

        /// <summary>
        /// True when the date parses with any one of the formats. Despite the name, no recency
        /// check is made here.
        /// </summary>
        internal bool HasRecentPlugDate(FoundedUSB device)
        {
            return !string.IsNullOrEmpty(device.Last_plug_unplug_date)
                && DateFormats.Any(format => DateTime.TryParseExact(device.Last_plug_unplug_date, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out _));
        }

        internal DateTime ParsePlugDate(FoundedUSB device)
        {
            // With the array overload, the first format that fits is used, and a FormatException
            // is thrown when none fits. HasRecentPlugDate marks the devices this can parse.
            return DateTime.ParseExact(device.Last_plug_unplug_date, DateFormats.ToArray(), CultureInfo.InvariantCulture, DateTimeStyles.None);
        }

        internal bool HasUnknownPlugDate(FoundedUSB device)
        {
            // The exact complement of HasRecentPlugDate, so each device falls into exactly one of
            // the two groups.
            return string.IsNullOrEmpty(device.Last_plug_unplug_date)
                || !DateFormats.Any(format => DateTime.TryParseExact(device.Last_plug_unplug_date, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out _));
        }
    }

    private sealed class FoundFilesBatch
    {
        public List<FoundedFile_LastActivity> Activities;
        public List<FoundedFile_LastActivity> ExtraActivities;
        public MainWindow ParentWindow;

        internal void RefreshActivityView()
        {
            // The grid is refilled with Activities first and then ExtraActivities, followed by an
            // explicit refresh of the view.
            ParentWindow.filesDataGrid.Items.Clear();
            foreach (FoundedFile_LastActivity activity in Activities)
            {
                ParentWindow.filesDataGrid.Items.Add(activity);
            }
            foreach (FoundedFile_LastActivity activity in ExtraActivities)
            {
                ParentWindow.filesDataGrid.Items.Add(activity);
            }
            ParentWindow.filesDataGrid.Items.Refresh();
        }
    }

    private sealed class ApplicationEntry
    {
        public string RawName;
        public string RawPath;
        public MainWindow ParentWindow;

        internal void AddRegistryKey()
        {
            // The deleted icon is the default, kept when the cleaned path is neither an existing
            // file nor a directory.
            ImageSource icon = new BitmapImage(new Uri("pack://application:,,,/deleted.png"));
            // The name and path have their respective suffix text removed before the existence
            // checks and storage.
            string name = RawName.Replace(".FriendlyAppName", "");
            string path = RawPath.Replace(".ApplicationCompany", "");
            if (File.Exists(path))
            {
                // The null-conditional passes null to the converter when no icon can be extracted.
                icon = Utilities.ConvertImageToImageSource(System.Drawing.Icon.ExtractAssociatedIcon(path)?.ToBitmap());
            }
            else if (Directory.Exists(path))
            {
                icon = new BitmapImage(new Uri("pack://application:,,,/folder.png"));
            }
            ParentWindow.foundRegistryKeys.Add(new ReestrKey { Icon = icon, Name = name, Path = path });
        }
    }

    private async void FixSelectedDetection()
    {
        try
        {
            // Only the first selected item is used. With nothing selected, the indexer throws and
            // the empty catch ends the method before the busy indicator is shown.
            AutoDetectCheat selectedCheat = (AutoDetectCheat)autoDetectList.SelectedItems[0];
            int autoDetectId = selectedCheat.AutoDetectID;
            busyIndicator.Visibility = Visibility.Visible;
            await Task.Delay(300);
            // Only detection ID 2 has a fix. It tries to enable the service and removes the row
            // only on success. Any other ID just shows the busy indicator for the 300 ms delay and
            // hides it again.
            if (autoDetectId == 2)
            {
                if (EnableDusmService())
                {
                    DialogService.ShowMessage(Translations.GetTranslationString("SluhbaLaunched"), 2);
                    autoDetectList.Items.Remove(selectedCheat);
                }
                else
                {
                    DialogService.ShowMessage(Translations.GetTranslationString("SluhbaLaunchedError"), 2);
                }
            }
            busyIndicator.Visibility = Visibility.Hidden;
        }
        catch
        {
        }
    }

    private async void AnimateRegistryProgress(int targetValue, string topText, string bottomText)
    {
        // The bar animates from its current value to the target over 0.2 seconds, while both
        // labels change at once. Because the method is async void, callers cannot await the 200 ms
        // delay.
        DoubleAnimation animation = new DoubleAnimation
        {
            From = registryProgressBar.Value,
            To = targetValue,
            Duration = new Duration(TimeSpan.FromSeconds(0.2))
        };
        registryProgressBar.BeginAnimation(RangeBase.ValueProperty, animation);
        registryProgressLabel.Content = topText;
        registryProgressValueLabel.Content = bottomText;
        await Task.Delay(200);
    }

    private async void AnimateFilesProgress(int targetValue, string topText, string bottomText)
    {
        // Same pattern as the registry progress, applied to the files progress bar and its labels.
        DoubleAnimation animation = new DoubleAnimation
        {
            From = filesProgressBar.Value,
            To = targetValue,
            Duration = new Duration(TimeSpan.FromSeconds(0.2))
        };
        filesProgressBar.BeginAnimation(RangeBase.ValueProperty, animation);
        filesProgressLabel.Content = topText;
        filesProgressValueLabel.Content = bottomText;
        await Task.Delay(200);
    }

    private async Task LoadExecutedProgramsAsync()
    {
        try
        {
            // The parser runs on a thread-pool thread, and any exception it throws surfaces at
            // this await and is logged.
            await Task.Run(Parse_ExecutedProgramsList);
        }
        catch (Exception ex)
        {
            Utilities.SaveLog(MethodBase.GetCurrentMethod().Name, ex.ToString());
        }
    }

    private async Task RefreshSteamAccountsAsync()
    {
        try
        {
            // Passing a Func<Task> makes Task.Run unwrap the inner task, so the await lasts until
            // the whole async ShowSteamAccounts finishes and its exceptions reach the catch.
            await Task.Run(new Func<Task>(ShowSteamAccounts));
        }
        catch (Exception ex)
        {
            Utilities.SaveLog(MethodBase.GetCurrentMethod().Name, ex.ToString());
        }
    }
}
