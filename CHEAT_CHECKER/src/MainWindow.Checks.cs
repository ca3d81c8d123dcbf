/*
 * Collects findings for the checker window and shows them. Each Parse method and
 * Search_MuiCacheView runs a helper executable from the apps folder with "/sxml" and a temp path,
 * waits for it to exit, then reads the XML it wrote and passes each "item" element's fields to
 * AddActivityEntry, AddUsbDevice or AddMuiCacheEntry. Start_ShowUSBEvents, GetSortedLastActivity
 * and FillRegistryGrid order or copy the collected lists into grids, and the Steam methods fill
 * the profile controls and add one card per other account. The two export methods stop the running
 * search once, write resultsGrid to a text file and switch the page to its finished state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Principal;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml;
using System.Xml.Linq;

using Core;
using Core.Classes;
using FastSearchLibrary;
using Newtonsoft.Json;



public partial class MainWindow : Window
{
    private static readonly object lockObject = new object();

    #region Process

    #region Прогресс бар

    // Пишем данные в Label (Какой файл открывается)
    private void Update_ProgressBar(FileInfo file)
    {
        // Dispatcher.Invoke blocks the caller until the label is set on the UI thread, so this can
        // be called from a background thread; only the file name is shown, not the full path.
        Application.Current.Dispatcher.Invoke(() => currentFolderLabel.Content = file.Name);
    }

    #endregion

    #endregion

    #region Export

    #region Шаблон для экспорта

    // Экспорт страницы "Checker"
    private void ExportMessage()
    {
        // exportStarted makes the export run at most once. Any later call, from either export method, does
        // nothing until exportStarted is reset elsewhere.
        if (exportStarted == false)
        {
            exportStarted = true;
            // Cancelling first signals any work that observes cancellationSource to stop before
            // the grid is written out, and stopping refreshTimer ends the periodic updates.
            cancellationSource.Cancel();
            refreshTimer.Stop();
            // The export is written before the message box so that the saved file and the count
            // shown describe the same grid.
            Utilities.ExportDataToTxt(resultsGrid);
            // The grid holds only the added rows, so its count is the number of files found.
            DialogService.ShowMessage(Core.Translations.GetTranslationString("Export_Text1") + "\n\n- " + Core.Translations.GetTranslationString("Export_Text2") + ": " + resultsGrid.Items.Count + "\n- " + Core.Translations.GetTranslationString("Export_Text3") + ": " + elapsedTime.ToString(@"mm") + " мин. " + elapsedTime.ToString(@"ss") + " сек.\n\n📂 " + Core.Translations.GetTranslationString("Export_Text4"), 2);
            // Hiding the progress controls and showing restartSearchButton leaves the page in its
            // finished state, from which only a restart is offered.
            cancelButton.Visibility = Visibility.Hidden;
            stopSearchImage.Visibility = Visibility.Hidden;
            restartSearchButton.Visibility = Visibility.Visible;
            progressBarLeft.Visibility = Visibility.Hidden;
            progressBarRight.Visibility = Visibility.Hidden;
            currentFolderLabel.Visibility = Visibility.Hidden;
            spinnerImage.Visibility = Visibility.Hidden;
            elapsedLabel.Visibility = Visibility.Hidden;
            exportingLabel.Visibility = Visibility.Hidden;
            stopSearchLabel.Visibility = Visibility.Hidden;
        }
    }

    // Экспорт страницы "File Searcher"
    private void ExportMessage_Searcher()
    {
        // Same guard as ExportMessage; both methods share exportStarted, so whichever runs first
        // blocks the other.
        if (exportStarted == false)
        {
            exportStarted = true;
            cancellationSource.Cancel();
            refreshTimer.Stop();
            // The file searcher is halted on its own as well, in addition to the shared
            // cancellation token.
            fileSearcher.StopSearch();

            Utilities.ExportDataToTxt(resultsGrid);
            DialogService.ShowMessage(Core.Translations.GetTranslationString("Export_Text1") + "\n\n- " + Core.Translations.GetTranslationString("Export_Text2") + ": " + resultsGrid.Items.Count + "\n- " + Core.Translations.GetTranslationString("Export_Text3") + ": " + elapsedTime.ToString(@"mm") + " мин. " + elapsedTime.ToString(@"ss") + " сек.\n\n📂 " + Core.Translations.GetTranslationString("Export_Text4"), 2);
            cancelButton.Visibility = Visibility.Hidden;
            stopSearchImage.Visibility = Visibility.Hidden;
            restartSearchButton.Visibility = Visibility.Visible;
            progressBarLeft.Visibility = Visibility.Hidden;
            progressBarRight.Visibility = Visibility.Hidden;
            currentFolderLabel.Visibility = Visibility.Hidden;
            spinnerImage.Visibility = Visibility.Hidden;
            elapsedLabel.Visibility = Visibility.Hidden;
            exportingLabel.Visibility = Visibility.Hidden;
            stopSearchLabel.Visibility = Visibility.Hidden;
        }
    }

    #endregion

    #endregion

    #region DataGrid очистка

    // Очистка Datagrid
    private void ClearDataGrid()
    {
        // Removes every row and unchecks each extension filter, so the grid and the filters start
        // from the same empty state.
        filesDataGrid.Items.Clear();
        ahkFilterCheckBox.IsChecked = false;
        amcFilterCheckBox.IsChecked = false;
        exeFilterCheckBox.IsChecked = false;
        rarFilterCheckBox.IsChecked = false;
        zipFilterCheckBox.IsChecked = false;
        cs2FilterCheckBox.IsChecked = false;
        // The search box gets its translated placeholder text followed by "..." instead of being
        // left empty.
        searchInTableBox.Text = Core.Translations.GetTranslationString("SearchInTablica") + "...";
    }

    #endregion

    #region Parse Tools

    // Парсинг LastActivityView
    private void Parse_LastActivityView()
    {
        // The export path is fixed, so each run overwrites the previous export file in the temp
        // folder.
        var exportFilePath = Path.Combine(AppForStrings.GetPath_Temp(), "LastActivityView_Export.xml");
        var appPath = Path.Combine(AppForStrings.GetPath_Apps(), "LastActivityView.exe");

        // When the executable is missing, no tool runs, but an export file left by an earlier run
        // is still parsed below if it exists.
        if (File.Exists(appPath))
        {
            var process = new Process
            {
                StartInfo = new ProcessStartInfo(appPath) { ArgumentList = { "/sxml", exportFilePath } }
            };
            process.Start();
            // WaitForExit blocks this thread until the tool has finished, so the XML is complete
            // before it is loaded; if the tool never exits, this call never returns.
            process.WaitForExit();
        }

        if (File.Exists(exportFilePath))
        {
            // Loading happens outside the per-item try, so an exception while loading the file is
            // not caught here and leaves the method.
            var doc = XDocument.Load(exportFilePath);
            var items = doc.Descendants("item");

            // Each item gets its own try, so an item that throws is skipped and the remaining
            // items are still processed; missing elements become empty strings through ?? "".
            foreach (var item in items)
                try
                {
                    var time = item.Element("action_time")?.Value ?? "";
                    var filename = item.Element("filename")?.Value ?? "";
                    var fullPath = item.Element("full_path")?.Value ?? "";
                    AddActivityEntry(filename, fullPath, time);
                }
                catch
                {
                    // ignored
                }
        }
        else
        {
            Utilities.SaveLog(MethodBase.GetCurrentMethod()?.Name, $"XML file not found: {exportFilePath}");
        }
    }

    // Парсинг ExecutedProgramsList
    private void Parse_ExecutedProgramsList()
    {
        var exportFilePath = Path.Combine(AppForStrings.GetPath_Temp(), "ExecutedProgramsList_Export.xml");
        var appPath = Path.Combine(AppForStrings.GetPath_Apps(), "ExecutedProgramsList.exe");

        if (File.Exists(appPath))
        {
            var process = new Process
            {
                StartInfo = new ProcessStartInfo(appPath) { ArgumentList = { "/sxml", exportFilePath } }
            };
            process.Start();
            process.WaitForExit();
        }

        if (File.Exists(exportFilePath))
        {
            var doc = XDocument.Load(exportFilePath);
            var items = doc.Descendants("item");

            foreach (var item in items)
                try
                {
                    // Here the full path comes from "executed_file" and the time from
                    // "last_executed_on", instead of the element names used by the other tools.
                    var fullPath = item.Element("executed_file")?.Value ?? "";
                    var time = item.Element("last_executed_on")?.Value ?? "";
                    // This tool gives no separate file name, so AddActivityEntry gets null for it.
                    AddActivityEntry(null, fullPath, time);
                }
                catch
                {
                    // ignored
                }
        }
        else
        {
            Utilities.SaveLog(MethodBase.GetCurrentMethod()?.Name, $"XML file not found: {exportFilePath}");
        }
    }

    // Парсинг ShellBagsView
    private void Parse_ShellBagsView()
    {
        var exportFilePath = Path.Combine(AppForStrings.GetPath_Temp(), "ShellBagsView_Export.xml");
        var appPath = Path.Combine(AppForStrings.GetPath_Apps(), "ShellBagsView.exe");

        if (File.Exists(appPath))
        {
            var process = new Process
            {
                StartInfo = new ProcessStartInfo(appPath) { ArgumentList = { "/sxml", exportFilePath } }
            };
            process.Start();
            process.WaitForExit();
        }

        if (File.Exists(exportFilePath))
        {
            XDocument doc;
            // ISO-8859-1 maps every byte to a character, so decoding cannot fail on byte sequences
            // that are invalid in another encoding; because a TextReader is passed, its decoding
            // is used rather than the encoding named in the file's XML declaration.
            using (var reader = new StreamReader(exportFilePath, System.Text.Encoding.GetEncoding("ISO-8859-1")))
            {
                doc = XDocument.Load(reader);
            }

            var items = doc.Descendants("item");

            foreach (var item in items)
                try
                {
                    var fullPath = item.Element("path")?.Value ?? "";
                    var time = item.Element("last_modified_time")?.Value ?? "";
                    // Only the folder path and its modification time are taken; the file name
                    // argument is null, as with ExecutedProgramsList.
                    AddActivityEntry(null, fullPath, time);
                }
                catch
                {
                    // ignored
                }
        }
        else
        {
            Utilities.SaveLog(MethodBase.GetCurrentMethod()?.Name, $"XML file not found: {exportFilePath}");
        }
    }

    // Парсинг JumpListsView
    private void Parse_JumpListsView()
    {
        var exportFilePath = Path.Combine(AppForStrings.GetPath_Temp(), "JumpListsView_Export.xml");
        var appPath = Path.Combine(AppForStrings.GetPath_Apps(), "JumpListsView.exe");

        if (File.Exists(appPath))
        {
            var process = new Process
            {
                StartInfo = new ProcessStartInfo(appPath) { ArgumentList = { "/sxml", exportFilePath } }
            };
            process.Start();
            process.WaitForExit();
        }

        if (File.Exists(exportFilePath))
        {
            var doc = XDocument.Load(exportFilePath);
            var items = doc.Descendants("item");

            foreach (var item in items)
                try
                {
                    var filename = item.Element("filename")?.Value ?? "";
                    var filePath = item.Element("full_path")?.Value ?? "";
                    var time = item.Element("record_time")?.Value ?? "";
                    // The three values are written one after another with no separators between
                    // them.
                    Utilities.ConsoleWrite("jumplistview "+filename + filePath + time);
                    AddActivityEntry(filename, filePath, time);
                }
                catch
                {
                    // ignored
                }
        }
        else
        {
            Utilities.SaveLog(MethodBase.GetCurrentMethod()?.Name, $"XML file not found: {exportFilePath}");
        }
    }

    // Парсинг USBDeview
    private void Parse_USBDeview()
    {
        // The path is built by string concatenation with a backslash instead of Path.Combine, so
        // it assumes GetPath_Temp returns a folder path without a trailing separator.
        var exportFilePath = AppForStrings.GetPath_Temp() + "\\USBDeview_Export.xml";
        var appPath = Path.Combine(AppForStrings.GetPath_Apps(), "USBDeview.exe");

        // Run USBDeview and export to XML
        if (File.Exists(appPath))
        {
            var process = new Process
            {
                StartInfo = new ProcessStartInfo(appPath) { ArgumentList = { "/sxml", exportFilePath } }
            };
            process.Start();
            process.WaitForExit();
        }

        // Check if XML file exists
        if (File.Exists(exportFilePath))
            // Read the XML file and handle encoding issues
            try
            {
                // Read the XML file as text
                string xmlContent = File.ReadAllText(exportFilePath);

                // Replace any invalid characters in the XML content
                xmlContent = RemoveInvalidXmlChars(xmlContent);

                // Parse the XML content using XDocument
                using (var stringReader = new StringReader(xmlContent))
                using (var reader = XmlReader.Create(stringReader))
                {
                    // Loading runs inside the outer try, so an XmlException raised while loading
                    // is logged instead of leaving the method; errors for single items are logged
                    // by the inner catch and the loop continues.
                    var doc = XDocument.Load(reader);
                    var items = doc.Descendants("item");

                    foreach (var item in items)
                        try
                        {
                            // Every field goes through GetElementValueOrDefault, so AddUsbDevice
                            // gets a single space, never null or an empty string, for any element
                            // that is missing or blank.
                            var name = GetElementValueOrDefault(item, "description");
                            var type = GetElementValueOrDefault(item, "device_type");
                            var time = GetElementValueOrDefault(item, "connect_time");
                            var disconnect_time = GetElementValueOrDefault(item, "disconnect_time");
                            var connected = GetElementValueOrDefault(item, "connected");
                            var letter = GetElementValueOrDefault(item, "drive_letter");
                            var disabled = GetElementValueOrDefault(item, "disabled");
                            var vid = GetElementValueOrDefault(item, "vendorid");
                            var pid = GetElementValueOrDefault(item, "productid");

                            AddUsbDevice(name, type, time, disconnect_time, connected, letter, disabled, vid, pid);
                        }
                        catch (Exception ex)
                        {
                            // Handle any exceptions while processing individual items
                            Utilities.SaveLog(MethodBase.GetCurrentMethod()?.Name, $"Error processing XML element: {ex}");
                        }
                }
            }
            catch (XmlException ex)
            {
                // Handle XML parsing errors
                Utilities.SaveLog(MethodBase.GetCurrentMethod()?.Name, $"XML parsing error: {ex}");
            }
        else
            Utilities.SaveLog(MethodBase.GetCurrentMethod()?.Name, $"XML file not found: {exportFilePath}");
    }

    // Функция для получения значения элемента XML или возврата пробела в случае null или пустой строки
    internal static string GetElementValueOrDefault(XElement element, string elementName)
    {
        // Проверяем, существует ли элемент и не является ли он null или пустым
        var value = element.Element(elementName)?.Value; // ?. - это проверка на null
        // IsNullOrWhiteSpace treats absent, empty and whitespace-only values alike: a missing
        // element, "" or "\t" all give " ", while "USB" is returned unchanged.
        if (!string.IsNullOrWhiteSpace(value))
            return value;
        else
            return " "; // Возвращаем пробел в случае null или пустой строки
    }

    // Данная функция показывает подключенные флешки
    /// <summary>
    ///     Данная функция показывает подключенные флешки
    /// </summary>
    private void Start_ShowUSBEvents()
    {
        // The second format accepts a one-digit hour, such as 9:07:00. A plug date matching
        // neither format counts as unknown.
        var dateFormats = new List<string> { "dd.MM.yyyy HH:mm:ss", "dd.MM.yyyy H:mm:ss" };
        // Both date formats are handed to UsbDateFilter, which the three filter and ordering calls
        // below use to read each device's plug date.
        var usbDateFilter = new UsbDateFilter { DateFormats = dateFormats };

        // Сначала с датой подключения (по убыванию), затем без
        var filteredAndSortedResults = foundUsbDevices
            .Where(usbDateFilter.HasRecentPlugDate)
            .OrderByDescending(usbDateFilter.ParsePlugDate)
            .ToList();


        // Entries without a known plug date go after the sorted ones, in their original order.
        var filteredWithoutTimestamps = foundUsbDevices
            .Where(usbDateFilter.HasUnknownPlugDate)
            .ToList();

        // Очистка и добавление в ItemsControl
        usbDataGrid.Items.Clear();

        // Devices that pass HasRecentPlugDate are added first, in descending order of
        // ParsePlugDate; a device that matches neither HasRecentPlugDate nor HasUnknownPlugDate is
        // in neither list and is not shown.
        foreach (var item in filteredAndSortedResults)
        {
            usbDataGrid.Items.Add(item);
        }

        // Devices with an unknown plug date follow at the end in their order in foundUsbDevices,
        // because this list is never sorted.
        foreach (var item in filteredWithoutTimestamps)
        {
            usbDataGrid.Items.Add(item);
        }

        // Refresh makes the grid re-read its items collection after the clear and both batches of
        // additions.
        usbDataGrid.Items.Refresh();
    }

    #endregion

    #region Поиск по леджэнду СТЕКА

    // Запуск показа аккаунта текущего пользователя
    private void StartShowCurrentSteamAccount()
    {
        // InvokeAsync queues the method on the UI thread without waiting for it, which is needed
        // because the method sets controls directly.
        Application.Current.Dispatcher.InvokeAsync(ShowCurrentSteamAccount);
    }

    // Показ аккаунта текущего пользователя
    private async Task ShowCurrentSteamAccount()
    {
        // Find returns the first account whose SteamID64 equals the value from GetCurrentUserSID;
        // ShowSteamAccounts uses the same comparison to skip this account.
        var steamAccount = AppForStrings.GetSteamAccounts().Find(account => account.SteamID64 == AppForStrings.GetCurrentUserSID());
        Utilities.ConsoleWrite(steamAccount.SteamID64 + steamAccount.Nickname);

        var buyDate_L = "";
        var registrationDate_L = "";

        var vacBanStatus = steamAccount.Vac_Ban ? Core.Translations.GetTranslationString("Yes") : Core.Translations.GetTranslationString("No");
        var vac_banString_L = Core.Translations.GetTranslationString("Vac_Ban") + vacBanStatus;
        // The day count is only added for banned accounts, for example the Vac_Ban text followed
        // by the Yes text and " ( 120 ", the DaysAgo text and " )".
        if (steamAccount.Vac_Ban) vac_banString_L += $" ( {steamAccount.VAC_SinceBan} {Core.Translations.GetTranslationString("DaysAgo")} )";

        // A buy date of 0 leaves buyDate_L empty, so the label is cleared. Otherwise the value is
        // converted to double, truncated to long and passed to UnixTimeStampToDateTime.
        if (AppForStrings.GetAppBuyDate() != 0)
        {
            var buyDate = Utilities.UnixTimeStampToDateTime((long)Convert.ToDouble(AppForStrings.GetAppBuyDate()));
            // With the ru-RU culture and a day in the pattern, MMMM gives the Russian month name
            // in its genitive form, followed by the literal word "года".
            buyDate_L = Core.Translations.GetTranslationString("GameBuyDate") + buyDate.ToString("dd MMMM yyyy года", CultureInfo.CreateSpecificCulture("ru-RU"));
        }

        // A null or empty registration date leaves registrationDate_L empty, so its label is
        // cleared rather than left with an old value.
        if (!string.IsNullOrEmpty(steamAccount.RegistrationDate))
        {
            var registrationDate = Utilities.UnixTimeStampToDateTime((long)Convert.ToDouble(steamAccount.RegistrationDate));
            registrationDate_L = Core.Translations.GetTranslationString("RegistrationDate") + registrationDate.ToString("dd MMMM yyyy года", CultureInfo.CreateSpecificCulture("ru-RU"));
        }

        // The avatar is held as a Base64 string and decoded into a bitmap for the rectangle's
        // brush.
        avatarRectangle.Fill = new ImageBrush(Utilities.ConvertBase64ToBitmapImage(steamAccount.Avatar));
        steamNameText.Text = steamAccount.Nickname;
        steamId64Label.Content = steamAccount.SteamID64;
        vacBanLabel.Content = vac_banString_L;
        realNameText.Text = Core.Translations.GetTranslationString("RealName") + steamAccount.RealName;
        buyDateLabel.Content = buyDate_L;
        registrationDateLabel.Content = registrationDate_L;
        profileTypeLabel.Content = Core.Translations.GetTranslationString("ProfileType") + steamAccount.ProfileType;
        ipLabel.Content = $"IP: {ProjectInfo.IP} ({ProjectInfo.CountryCode})";

        using (var client = new HttpClient())
        {
            // The flag image is downloaded only after all the text labels are set, so if the
            // request fails the profile text is already shown and only the flag stays unset.
            var imageBytes = await client.GetByteArrayAsync(ProjectInfo.FlagURL);
            var bitmap = new BitmapImage();
            bitmap.BeginInit();
            // The downloaded bytes are wrapped in a MemoryStream between BeginInit and EndInit, so
            // the bitmap is built from memory instead of being read from a file.
            bitmap.StreamSource = new MemoryStream(imageBytes);
            bitmap.EndInit();

            var image = new ImageBrush
            {
                ImageSource = bitmap,
                Stretch = Stretch.Uniform
            };
            flagRectangle.Fill = image;
        }
    }

    // Показ остальных аккаунтов
    private async Task ShowSteamAccounts()
    {
        foreach (var steamAccount in AppForStrings.GetSteamAccounts())
        {
            // The current user's account is skipped here because ShowCurrentSteamAccount already
            // shows it in the profile area.
            if (steamAccount.SteamID64 == AppForStrings.GetCurrentUserSID())
                continue;

            // "NoInfo" stays as the text unless a non-zero timestamp is parsed and formatted
            // below.
            var lastActivityText = Core.Translations.GetTranslationString("NoInfo");

            var vacBanStatus = steamAccount.Vac_Ban ? Core.Translations.GetTranslationString("Yes") : Core.Translations.GetTranslationString("No");
            var vac_banString_L = Core.Translations.GetTranslationString("Vac_Ban") + vacBanStatus;
            if (steamAccount.Vac_Ban) vac_banString_L += $" ( {steamAccount.VAC_SinceBan} {Core.Translations.GetTranslationString("DaysAgo")} )";

            long unixTimestampLong = 0;
            try
            {
                // A value such as "1700000000.0" is converted to double and truncated to
                // 1700000000; a value that cannot be converted leaves 0, which keeps the "NoInfo"
                // text.
                unixTimestampLong = (long)Convert.ToDouble(steamAccount.LastActivity);
            }
            catch
            {
            }

            try
            {
                // Zero is taken as "no timestamp", so the formatting step is skipped and the
                // default text is kept.
                if (unixTimestampLong != 0)
                {
                    var lastActivityTimeLocally = Utilities.UnixTimeStampToDateTime(unixTimestampLong);
                    lastActivityText = lastActivityTimeLocally.ToString("dd.MM.yyyy HH:mm:ss");
                }
            }
            catch
            {
            }

            // Обновляем UI в главном потоке: каждый аккаунт добавляется карточкой в список аккаунтов
            await Application.Current.Dispatcher.InvokeAsync(new SteamAccountCardBuilder
            {
                Account = steamAccount,
                VacBanText = vac_banString_L,
                LastActivityText = lastActivityText,
                ParentWindow = this
            }.AddAccountCard);
        }
    }

    #endregion

    #region Lists

    private List<FoundedFile_LastActivity> GetSortedLastActivity()
    {
        // Entries with a null or empty Time are dropped before sorting. The rest are ordered
        // newest first using DateTime.Parse with the current culture, so a Time string that cannot
        // be parsed throws and the whole call fails.
        return allActivityFiles
            .Where(activity => !string.IsNullOrEmpty(activity.Time)) // Фильтрация по Time
            .OrderByDescending(activity => DateTime.Parse(activity.Time)) // Сортировка по Time
            .ToList();
    }

    private void Search_MuiCacheView()
    {
        // MUICacheView output is read with the same run-then-parse steps as the Parse methods.
        var exportFilePath = Path.Combine(AppForStrings.GetPath_Temp(), "MUICacheView_Export.xml");
        var appPath = Path.Combine(AppForStrings.GetPath_Apps(), "MUICacheView.exe");

        if (File.Exists(appPath))
        {
            var process = new Process
            {
                StartInfo = new ProcessStartInfo(appPath) { ArgumentList = { "/sxml", exportFilePath } }
            };
            process.Start();
            process.WaitForExit();
        }

        if (File.Exists(exportFilePath))
        {
            XDocument doc;
            // As with ShellBagsView, the file is decoded as ISO-8859-1 through a StreamReader.
            using (var reader = new StreamReader(exportFilePath, System.Text.Encoding.GetEncoding("ISO-8859-1")))
            {
                doc = XDocument.Load(reader);
            }

            var items = doc.Descendants("item");

            // Unlike the Parse methods, there is no per-item try here, so an exception raised for
            // one item ends the loop.
            foreach (var item in items)
            {
                var value = item.Element("application_path")?.Value ?? "";
                var name = item.Element("application_name")?.Value ?? "";
                // Each entry is added through a separate blocking Dispatcher.Invoke, so entries
                // reach the UI thread one at a time and in file order.
                Application.Current.Dispatcher.Invoke(() => { AddMuiCacheEntry(value, name); });
            }
        }
        else
        {
            Utilities.SaveLog(MethodBase.GetCurrentMethod()?.Name, $"XML file not found: {exportFilePath}");
        }
    }

    // Обновляем страницу в datagrid
    private void FillRegistryGrid()
    {
        // Works on a snapshot, so later changes to foundRegistryKeys do not disturb the loop.
        var snapshot = foundRegistryKeys.ToList();

        // The grid is cleared before the snapshot is added, so it shows exactly the copied keys
        // with no rows left from an earlier fill.
        registryGrid.Items.Clear();
        foreach (var item in snapshot) registryGrid.Items.Add(item);

        registryGrid.Items.Refresh();
    }

    #endregion
}
