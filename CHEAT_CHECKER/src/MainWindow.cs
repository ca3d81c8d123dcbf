/*
 * Drives a file-scan window: a scan dialog supplies the search paths, the search's batches of
 * found files are added under a lock, and a one-second DispatcherTimer updates the elapsed time
 * and the current-folder label on the UI thread until completion or the stop button queues the
 * export step. Next to the scan, tab handlers swap the visible result panel and restyle seven tab
 * headers so that only the chosen one is highlighted. Checkbox filters act like radio buttons over
 * an extension filter, and smaller handlers launch helper tools from the apps folder or copy IDs
 * to the clipboard. Failures are mostly written to the log through Utilities.SaveLog or swallowed,
 * so a failing handler leaves the window open and usually unchanged.
 */
using Core;
using Core.Classes;
using FastSearchLibrary;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

public partial class MainWindow : Window
{
    #region DashBoard
    /// <summary>
    /// Shows the busy indicator while the scan dialog runs, then either backs out or switches the
    /// window into scanning mode and starts the search.
    /// </summary>
    private void InitializeSession()
    {
        try
        {
            this.busyIndicator.Visibility = Visibility.Visible;
            SearchOptionsWindow.SearchOptions currentScan = DialogService.GetCurrentScan();
            // A null scan or null SearchPaths both hide the indicator and return before any
            // control changes or timer starts. In both cases the dashboard stays as it was.
            if (currentScan == null)
            {
                this.busyIndicator.Visibility = Visibility.Hidden;
                return;
            }
            if (currentScan.SearchPaths == null)
            {
                this.busyIndicator.Visibility = Visibility.Hidden;
                return;
            }
            // These visibility changes come before the timer and StartSearch, so the progress
            // panel and labels are on screen when the first tick or found file arrives.
            this.busyIndicator.Visibility = Visibility.Hidden;
            this.searchProgressPanel.Visibility = Visibility.Visible;
            this.cancelButton.Visibility = Visibility.Visible;
            this.checkImage.Visibility = Visibility.Hidden;
            this.startSearchButton.Visibility = Visibility.Hidden;
            this.resultsGrid.Visibility = Visibility.Visible;
            this.exportingLabel.Visibility = Visibility.Visible;
            this.restartSearchButton.Visibility = Visibility.Hidden;
            this.progressBarLeft.Visibility = Visibility.Visible;
            this.spinnerImage.Visibility = Visibility.Visible;
            this.currentFolderLabel.Visibility = Visibility.Visible;
            this.progressBarRight.Visibility = Visibility.Visible;
            this.stopSearchImage.Visibility = Visibility.Visible;
            this.elapsedLabel.Visibility = Visibility.Visible;
            // A fresh DispatcherTimer is created on each call; its Tick runs OnTimerTick on the UI
            // thread, so that handler can set label content without a dispatcher hop.
            this.refreshTimer = new DispatcherTimer();
            this.refreshTimer.Interval = TimeSpan.FromSeconds(1.0);
            this.refreshTimer.Tick += this.OnTimerTick;
            this.refreshTimer.Start();
            // The search starts last, after the timer is running, so the elapsed count begins with
            // the scan.
            this.StartSearch(currentScan);
        }
        catch (Exception ex)
        {
            // Any exception in the setup is only logged under this method's name; controls already
            // switched stay as they were when it was thrown.
            Utilities.SaveLog(MethodBase.GetCurrentMethod().Name, ex.ToString());
        }
    }

    /// <summary>
    /// Runs once a second on the UI thread, advancing the elapsed time and showing the folder the
    /// search is in.
    /// </summary>
    private void OnTimerTick(object sender, EventArgs e)
    {
        try
        {
            // Elapsed time grows by one second per tick rather than being read from a clock, so
            // delayed ticks make it lag. After 90 ticks it reads 00:01:30.
            this.elapsedTime = this.elapsedTime.Add(TimeSpan.FromSeconds(1.0));
            // The colons are escaped because a TimeSpan custom format treats an unescaped ':' as
            // an error. hh is the hours part only, so days are not shown.
            this.elapsedLabel.Content = this.elapsedTime.ToString("hh\\:mm\\:ss");
            // The field is copied to a local once, so the null check, the length check and
            // Substring all work on the same string even if the search changes currentFolder
            // meanwhile.
            string folder = this.currentFolder;
            if (!string.IsNullOrEmpty(folder))
            {
                // A folder path longer than 65 characters is cut to 65 and given "...". For example,
                // a 70-character path shows as 68 characters. A null or empty path leaves
                // currentFolderLabel showing whatever it last held.
                int MaxChars = 65;
                if (folder.Length > MaxChars)
                {
                    folder = folder.Substring(0, MaxChars) + "...";
                }
                this.currentFolderLabel.Content = folder;
            }
        }
        catch (Exception ex)
        {
            // A failure here is logged and the next tick tries again, since the timer keeps
            // running.
            Utilities.SaveLog(MethodBase.GetCurrentMethod().Name, ex.ToString());
        }
    }
    #endregion
    #region Tablica
    /// <summary>
    /// Receives a batch of found files from the searcher and adds each one through AddFoundFile, in
    /// the batch's order.
    /// </summary>
    private void OnFilesFound(object sender, FileEventArgs e)
    {
        try
        {
            // Batches of found files can arrive while an earlier batch is still being added. Every
            // caller locking lockObject runs its AddFoundFile calls as one block, so two batches
            // never interleave their rows.
            lock (lockObject)
            {
                e.Files.ForEach(this.AddFoundFile);
            }
        }
        catch (Exception ex)
        {
            // An exception from one file stops the rest of that batch; it is logged, and later
            // batches are still processed.
            Utilities.SaveLog(MethodBase.GetCurrentMethod().Name, ex.ToString());
        }
    }

    /// <summary>
    /// Runs when the searcher reports completion; the console line is written before the try, so it
    /// appears even if queuing the export fails.
    /// </summary>
    private void HandleSearchCompleted(object sender, SearchCompletedEventArgs e)
    {
        Utilities.ConsoleWrite("Searcher_SearchCompleted");
        try
        {
            // BeginInvoke queues ExportMessage on the window's dispatcher, so the
            // completion work touches controls on the UI thread. This handler returns without
            // waiting for that work to run.
            base.Dispatcher.BeginInvoke(new Action(this.ExportMessage));
        }
        catch (Exception ex)
        {
            Utilities.SaveLog(MethodBase.GetCurrentMethod().Name, ex.ToString());
        }
    }

    /// <summary>
    /// Stop-button handler; it writes the same console text as the completion handler.
    /// </summary>
    private void OnStopSearchClick(object sender, RoutedEventArgs e)
    {
        Utilities.ConsoleWrite("Searcher_SearchCompleted");
        try
        {
            // The cancel button goes through the same dispatcher queue as search completion, but
            // it runs ExportMessage_Searcher instead of ExportMessage.
            base.Dispatcher.BeginInvoke(new Action(this.ExportMessage_Searcher));
        }
        catch (Exception ex)
        {
            Utilities.SaveLog(MethodBase.GetCurrentMethod().Name, ex.ToString());
        }
    }

    /// <summary>
    /// Each launcher joins the apps folder path and a tool file name by plain concatenation, so
    /// GetPath_Apps must end in a path separator. For example "Apps\" plus "Everything.exe" gives
    /// "Apps\Everything.exe". None of the launchers has its own try/catch.
    /// </summary>
    private void OpenUserAssistView2(object sender, RoutedEventArgs e)
    {
        Utilities.OpenFile(AppForStrings.GetPath_Apps() + "UserAssistView.exe");
        // Minimizing after the launch moves the window out of the way of the tool just opened.
        base.WindowState = WindowState.Minimized;
    }

    private void OpenSystemInformer(object sender, RoutedEventArgs e)
    {
        // This tool sits in its own subfolder, so the relative part carries a forward slash, which
        // Windows path handling accepts as a separator.
        Utilities.OpenFile(AppForStrings.GetPath_Apps() + "SystemInformer/SystemInformer.exe");
        base.WindowState = WindowState.Minimized;
    }

    private void OpenBrowserDownloadsView(object sender, RoutedEventArgs e)
    {
        Utilities.OpenFile(AppForStrings.GetPath_Apps() + "BrowserDownloadsView.exe");
        base.WindowState = WindowState.Minimized;
    }

    private void OpenShellbagAnalyzer(object sender, RoutedEventArgs e)
    {
        Utilities.OpenFile(AppForStrings.GetPath_Apps() + "ShellbagAnalyzer.exe");
        base.WindowState = WindowState.Minimized;
    }

    private void OpenEverything(object sender, RoutedEventArgs e)
    {
        Utilities.OpenFile(AppForStrings.GetPath_Apps() + "Everything.exe");
        base.WindowState = WindowState.Minimized;
    }

    private void OpenBrowsingHistoryView(object sender, RoutedEventArgs e)
    {
        Utilities.OpenFile(AppForStrings.GetPath_Apps() + "BrowsingHistoryView.exe");
        base.WindowState = WindowState.Minimized;
    }

    private void OpenOpenedFilesView(object sender, RoutedEventArgs e)
    {
        Utilities.OpenFile(AppForStrings.GetPath_Apps() + "OpenedFilesView.exe");
        base.WindowState = WindowState.Minimized;
    }

    /// <summary>
    /// Copies the current user's SID and shows it in a message with the translated confirmation
    /// text.
    /// </summary>
    private void CopyUserSidToClipboard(object sender, MouseButtonEventArgs e)
    {
        try
        {
            // If Clipboard.SetText throws (the clipboard is held by another program), the catch
            // skips the notification and shows the clipboard's error instead.
            Clipboard.SetText(AppForStrings.GetCurrentUserSID());
            // The busy indicator stays visible while the message is on screen and is hidden again
            // once ShowMessage returns.
            this.busyIndicator.Visibility = Visibility.Visible;
            // GetCurrentUserSID is called a second time for the message text rather than reusing
            // the copied value.
            DialogService.ShowMessage(Translations.GetTranslationString("Export_Text5") + " ( " + AppForStrings.GetCurrentUserSID() + " )", 2);
            this.busyIndicator.Visibility = Visibility.Hidden;
        }
        catch (ExternalException ex)
        {
            DialogService.ShowMessage(ex.Message, 2);
        }
        catch
        {
        }
    }

    /// <summary>
    /// Opens the selected Steam account's community profile page in the default handler and then
    /// minimizes the window.
    /// </summary>
    private void OpenSteamProfile(object sender, MouseButtonEventArgs e)
    {
        try
        {
            // With no selected item, SelectedItems[0] throws, and an item of another type fails
            // the cast. Either way the empty catch ends the method with nothing opened.
            SteamAccount_UIVIEW account = (SteamAccount_UIVIEW)this.steamAccountsList.SelectedItems[0];
            string fileName = "https://steamcommunity.com/profiles/" + account.SteamID;
            Utilities.ConsoleWrite(fileName);
            // UseShellExecute = true lets Process.Start hand a web address to the shell's default
            // handler instead of trying to run it as a program file.
            ProcessStartInfo info = new ProcessStartInfo()
            {
                FileName = fileName,
                UseShellExecute = true
            };
            Process.Start(info);
            base.WindowState = WindowState.Minimized;
        }
        catch
        {
        }
    }

    /// <summary>
    /// Copies the selected account's SteamID to the clipboard and confirms it in a message, with
    /// the busy indicator shown meanwhile.
    /// </summary>
    private void CopySteamIdToClipboard(object sender, MouseButtonEventArgs e)
    {
        try
        {
            this.busyIndicator.Visibility = Visibility.Visible;
            // The same empty-selection rule applies here: with nothing selected, the catch stops
            // the method before anything reaches the clipboard and hides the indicator again.
            SteamAccount_UIVIEW account = (SteamAccount_UIVIEW)this.steamAccountsList.SelectedItems[0];
            Clipboard.SetText(account.SteamID);
            DialogService.ShowMessage(Translations.GetTranslationString("Export_Text5") + " ( " + account.SteamID + " )", 2);
            this.busyIndicator.Visibility = Visibility.Hidden;
        }
        catch (ExternalException ex)
        {
            // Both catch blocks hide the indicator, so whatever fails, it does not stay on screen.
            this.busyIndicator.Visibility = Visibility.Hidden;
            DialogService.ShowMessage(ex.Message, 2);
        }
        catch
        {
            this.busyIndicator.Visibility = Visibility.Hidden;
        }
    }
    #endregion
    #region Tablica_Filter
    /// <summary>
    /// Shows the search-results panel and marks the Find tab as the active header.
    /// </summary>
    private void ShowFindGrid()
    {
        // FindActivePanelExcept is given the target panel; when it returns null, the method
        // returns before any panel or tab changes.
        Grid currentGrid = this.FindActivePanelExcept(this.resultsPanel);
        if (currentGrid == null)
            return;
        // The fade swap runs before the header updates, but all of them happen in this same
        // handler call.
        this.SwitchPanelWithFade(currentGrid, this.resultsPanel);
        this.categoryLabel.Content = Translations.GetTranslationString("FindGrid");
        // For the active tab the border is shown and its icon and label are hidden; every other
        // tab gets the reverse. The other Show methods follow the same pattern with their own tab.
        this.findTabBorder.Visibility = Visibility.Visible;
        this.findTabLabel.Visibility = Visibility.Hidden;
        this.findTabIcon.Visibility = Visibility.Hidden;
        this.usbTabBorder.Visibility = Visibility.Hidden;
        this.usbTabIcon.Visibility = Visibility.Visible;
        this.usbTabLabel.Visibility = Visibility.Visible;
        this.lastActivityTabBorder.Visibility = Visibility.Hidden;
        this.lastActivityTabIcon.Visibility = Visibility.Visible;
        this.lastActivityTabLabel.Visibility = Visibility.Visible;
        this.softTabBorder.Visibility = Visibility.Hidden;
        this.softTabIcon.Visibility = Visibility.Visible;
        this.softTabLabel.Visibility = Visibility.Visible;
        this.registryTabBorder.Visibility = Visibility.Hidden;
        this.registryTabLabel.Visibility = Visibility.Visible;
        this.registryTabIcon.Visibility = Visibility.Visible;
        this.otherTabBorder.Visibility = Visibility.Hidden;
        this.otherTabLabel.Visibility = Visibility.Visible;
        this.otherTabIcon.Visibility = Visibility.Visible;
        this.otherTabBorder.Visibility = Visibility.Hidden;
        this.otherTabLabel.Visibility = Visibility.Visible;
        this.otherTabIcon.Visibility = Visibility.Visible;
        this.steamTabBorder.Visibility = Visibility.Hidden;
        this.steamTabIcon.Visibility = Visibility.Visible;
        this.steamTabLabel.Visibility = Visibility.Visible;
    }

    /// <summary>
    /// Mouse handler wrapping the parameterless ShowFindGrid, so the Find panel can also be shown
    /// from code without event arguments.
    /// </summary>
    private void OnFindGridClick(object sender, MouseButtonEventArgs e)
    {
        this.ShowFindGrid();
    }

    /// <summary>
    /// Same panel-switch pattern, aimed at the USB panel with the USB tab highlighted.
    /// </summary>
    private void ShowUsbGrid(object sender, MouseButtonEventArgs e)
    {
        Grid currentGrid = this.FindActivePanelExcept(this.usbPanel);
        if (currentGrid == null)
            return;
        this.SwitchPanelWithFade(currentGrid, this.usbPanel);
        this.categoryLabel.Content = Translations.GetTranslationString("USBGrid");
        this.usbTabBorder.Visibility = Visibility.Visible;
        this.usbTabIcon.Visibility = Visibility.Hidden;
        this.usbTabLabel.Visibility = Visibility.Hidden;
        this.findTabBorder.Visibility = Visibility.Hidden;
        this.findTabLabel.Visibility = Visibility.Visible;
        this.findTabIcon.Visibility = Visibility.Visible;
        this.lastActivityTabBorder.Visibility = Visibility.Hidden;
        this.lastActivityTabIcon.Visibility = Visibility.Visible;
        this.lastActivityTabLabel.Visibility = Visibility.Visible;
        this.softTabBorder.Visibility = Visibility.Hidden;
        this.softTabIcon.Visibility = Visibility.Visible;
        this.softTabLabel.Visibility = Visibility.Visible;
        this.registryTabBorder.Visibility = Visibility.Hidden;
        this.registryTabLabel.Visibility = Visibility.Visible;
        this.registryTabIcon.Visibility = Visibility.Visible;
        this.otherTabBorder.Visibility = Visibility.Hidden;
        this.otherTabLabel.Visibility = Visibility.Visible;
        this.otherTabIcon.Visibility = Visibility.Visible;
        this.steamTabBorder.Visibility = Visibility.Hidden;
        this.steamTabIcon.Visibility = Visibility.Visible;
        this.steamTabLabel.Visibility = Visibility.Visible;
    }

    /// <summary>
    /// Uses filesGrid as the target panel for the last-activity tab, with that tab's header
    /// highlighted.
    /// </summary>
    private void ShowLastActivityGrid(object sender, MouseButtonEventArgs e)
    {
        Grid currentGrid = this.FindActivePanelExcept(this.filesGrid);
        if (currentGrid == null)
            return;
        this.SwitchPanelWithFade(currentGrid, this.filesGrid);
        this.categoryLabel.Content = Translations.GetTranslationString("LastActivGrid");
        this.lastActivityTabBorder.Visibility = Visibility.Visible;
        this.lastActivityTabIcon.Visibility = Visibility.Hidden;
        this.lastActivityTabLabel.Visibility = Visibility.Hidden;
        this.findTabBorder.Visibility = Visibility.Hidden;
        this.findTabLabel.Visibility = Visibility.Visible;
        this.findTabIcon.Visibility = Visibility.Visible;
        this.usbTabBorder.Visibility = Visibility.Hidden;
        this.usbTabIcon.Visibility = Visibility.Visible;
        this.usbTabLabel.Visibility = Visibility.Visible;
        this.softTabBorder.Visibility = Visibility.Hidden;
        this.softTabIcon.Visibility = Visibility.Visible;
        this.softTabLabel.Visibility = Visibility.Visible;
        this.registryTabBorder.Visibility = Visibility.Hidden;
        this.registryTabLabel.Visibility = Visibility.Visible;
        this.registryTabIcon.Visibility = Visibility.Visible;
        this.otherTabBorder.Visibility = Visibility.Hidden;
        this.otherTabLabel.Visibility = Visibility.Visible;
        this.otherTabIcon.Visibility = Visibility.Visible;
        this.steamTabBorder.Visibility = Visibility.Hidden;
        this.steamTabIcon.Visibility = Visibility.Visible;
        this.steamTabLabel.Visibility = Visibility.Visible;
    }

    /// <summary>
    /// Switches to the software panel and highlights its tab; a null from FindActivePanelExcept
    /// again leaves everything as it is.
    /// </summary>
    private void ShowSoftGrid(object sender, MouseButtonEventArgs e)
    {
        Grid currentGrid = this.FindActivePanelExcept(this.softGrid);
        if (currentGrid == null)
            return;
        this.SwitchPanelWithFade(currentGrid, this.softGrid);
        this.categoryLabel.Content = Translations.GetTranslationString("SoftGrid");
        this.softTabBorder.Visibility = Visibility.Visible;
        this.softTabIcon.Visibility = Visibility.Hidden;
        this.softTabLabel.Visibility = Visibility.Hidden;
        this.usbTabBorder.Visibility = Visibility.Hidden;
        this.usbTabIcon.Visibility = Visibility.Visible;
        this.usbTabLabel.Visibility = Visibility.Visible;
        this.lastActivityTabBorder.Visibility = Visibility.Hidden;
        this.lastActivityTabIcon.Visibility = Visibility.Visible;
        this.lastActivityTabLabel.Visibility = Visibility.Visible;
        this.findTabBorder.Visibility = Visibility.Hidden;
        this.findTabLabel.Visibility = Visibility.Visible;
        this.findTabIcon.Visibility = Visibility.Visible;
        this.registryTabBorder.Visibility = Visibility.Hidden;
        this.registryTabLabel.Visibility = Visibility.Visible;
        this.registryTabIcon.Visibility = Visibility.Visible;
        this.otherTabBorder.Visibility = Visibility.Hidden;
        this.otherTabLabel.Visibility = Visibility.Visible;
        this.otherTabIcon.Visibility = Visibility.Visible;
        this.steamTabBorder.Visibility = Visibility.Hidden;
        this.steamTabIcon.Visibility = Visibility.Visible;
        this.steamTabLabel.Visibility = Visibility.Visible;
    }

    /// <summary>
    /// Switches to the registry panel and highlights its tab, translating the category title from
    /// the ReestrGrid key.
    /// </summary>
    private void ShowRegistryGrid(object sender, MouseButtonEventArgs e)
    {
        Grid currentGrid = this.FindActivePanelExcept(this.registryPanel);
        if (currentGrid == null)
            return;
        this.SwitchPanelWithFade(currentGrid, this.registryPanel);
        this.categoryLabel.Content = Translations.GetTranslationString("ReestrGrid");
        this.registryTabBorder.Visibility = Visibility.Visible;
        this.registryTabLabel.Visibility = Visibility.Hidden;
        this.registryTabIcon.Visibility = Visibility.Hidden;
        this.softTabBorder.Visibility = Visibility.Hidden;
        this.softTabIcon.Visibility = Visibility.Visible;
        this.softTabLabel.Visibility = Visibility.Visible;
        this.usbTabBorder.Visibility = Visibility.Hidden;
        this.usbTabIcon.Visibility = Visibility.Visible;
        this.usbTabLabel.Visibility = Visibility.Visible;
        this.lastActivityTabBorder.Visibility = Visibility.Hidden;
        this.lastActivityTabIcon.Visibility = Visibility.Visible;
        this.lastActivityTabLabel.Visibility = Visibility.Visible;
        this.findTabBorder.Visibility = Visibility.Hidden;
        this.findTabLabel.Visibility = Visibility.Visible;
        this.findTabIcon.Visibility = Visibility.Visible;
        this.otherTabBorder.Visibility = Visibility.Hidden;
        this.otherTabLabel.Visibility = Visibility.Visible;
        this.otherTabIcon.Visibility = Visibility.Visible;
        this.steamTabBorder.Visibility = Visibility.Hidden;
        this.steamTabIcon.Visibility = Visibility.Visible;
        this.steamTabLabel.Visibility = Visibility.Visible;
    }

    /// <summary>
    /// Switches to the Steam panel and highlights its tab while restoring icons and labels on the
    /// other six.
    /// </summary>
    private void ShowSteamGrid(object sender, MouseButtonEventArgs e)
    {
        Grid currentGrid = this.FindActivePanelExcept(this.steamGrid);
        if (currentGrid == null)
            return;
        this.SwitchPanelWithFade(currentGrid, this.steamGrid);
        this.categoryLabel.Content = Translations.GetTranslationString("SteamGrid");
        this.steamTabBorder.Visibility = Visibility.Visible;
        this.steamTabIcon.Visibility = Visibility.Hidden;
        this.steamTabLabel.Visibility = Visibility.Hidden;
        this.registryTabBorder.Visibility = Visibility.Hidden;
        this.registryTabLabel.Visibility = Visibility.Visible;
        this.registryTabIcon.Visibility = Visibility.Visible;
        this.softTabBorder.Visibility = Visibility.Hidden;
        this.softTabIcon.Visibility = Visibility.Visible;
        this.softTabLabel.Visibility = Visibility.Visible;
        this.usbTabBorder.Visibility = Visibility.Hidden;
        this.usbTabIcon.Visibility = Visibility.Visible;
        this.usbTabLabel.Visibility = Visibility.Visible;
        this.lastActivityTabBorder.Visibility = Visibility.Hidden;
        this.lastActivityTabIcon.Visibility = Visibility.Visible;
        this.lastActivityTabLabel.Visibility = Visibility.Visible;
        this.otherTabBorder.Visibility = Visibility.Hidden;
        this.otherTabLabel.Visibility = Visibility.Visible;
        this.otherTabIcon.Visibility = Visibility.Visible;
        this.findTabBorder.Visibility = Visibility.Hidden;
        this.findTabLabel.Visibility = Visibility.Visible;
        this.findTabIcon.Visibility = Visibility.Visible;
    }

    /// <summary>
    /// Empties whichever TextBox raised the event; senders of any other type are ignored, so one
    /// handler can serve several boxes.
    /// </summary>
    private void ClearSearchText(object sender, RoutedEventArgs e)
    {
        if (sender is TextBox)
        {
            (sender as TextBox).Text = string.Empty;
        }
    }

    /// <summary>
    /// Each SetFilter handler does work only when its own box is checked, so unchecking a box
    /// leaves the current filter applied. Setting the other five boxes to false cannot re-enter a
    /// handler's body, because each body first tests its own box.
    /// </summary>
    private void SetFilterAhk(object sender, RoutedEventArgs e) { if (this.ahkFilterCheckBox.IsChecked.GetValueOrDefault()) { this.ahkFilterCheckBox.IsChecked = true; this.amcFilterCheckBox.IsChecked = false; this.exeFilterCheckBox.IsChecked = false; this.rarFilterCheckBox.IsChecked = false; this.zipFilterCheckBox.IsChecked = false; this.cs2FilterCheckBox.IsChecked = false; this.searchInTableBox.Text = Translations.GetTranslationString("SearchInTablica") + "..."; this.ApplyFilter(".ahk"); } }
    private void SetFilterAmc(object sender, RoutedEventArgs e) { if (this.amcFilterCheckBox.IsChecked.GetValueOrDefault()) { this.ahkFilterCheckBox.IsChecked = false; this.amcFilterCheckBox.IsChecked = true; this.exeFilterCheckBox.IsChecked = false; this.rarFilterCheckBox.IsChecked = false; this.zipFilterCheckBox.IsChecked = false; this.cs2FilterCheckBox.IsChecked = false; this.searchInTableBox.Text = Translations.GetTranslationString("SearchInTablica") + "..."; this.ApplyFilter(".amc"); } }
    private void SetFilterExe(object sender, RoutedEventArgs e) { if (this.exeFilterCheckBox.IsChecked.GetValueOrDefault()) { this.ahkFilterCheckBox.IsChecked = false; this.amcFilterCheckBox.IsChecked = false; this.exeFilterCheckBox.IsChecked = true; this.rarFilterCheckBox.IsChecked = false; this.zipFilterCheckBox.IsChecked = false; this.cs2FilterCheckBox.IsChecked = false; this.searchInTableBox.Text = Translations.GetTranslationString("SearchInTablica") + "..."; this.ApplyFilter(".exe"); } }
    private void SetFilterRar(object sender, RoutedEventArgs e) { if (this.rarFilterCheckBox.IsChecked.GetValueOrDefault()) { this.ahkFilterCheckBox.IsChecked = false; this.amcFilterCheckBox.IsChecked = false; this.exeFilterCheckBox.IsChecked = false; this.rarFilterCheckBox.IsChecked = true; this.zipFilterCheckBox.IsChecked = false; this.cs2FilterCheckBox.IsChecked = false; this.searchInTableBox.Text = Translations.GetTranslationString("SearchInTablica") + "..."; this.ApplyFilter(".rar"); } }
    private void SetFilterZip(object sender, RoutedEventArgs e) { if (this.zipFilterCheckBox.IsChecked.GetValueOrDefault()) { this.ahkFilterCheckBox.IsChecked = false; this.amcFilterCheckBox.IsChecked = false; this.exeFilterCheckBox.IsChecked = false; this.rarFilterCheckBox.IsChecked = false; this.zipFilterCheckBox.IsChecked = true; this.cs2FilterCheckBox.IsChecked = false; this.searchInTableBox.Text = Translations.GetTranslationString("SearchInTablica") + "..."; this.ApplyFilter(".zip"); } }
    /// <summary>
    /// Unlike the other five, this filter passes "cs2" without a leading dot, so ApplyFilter
    /// receives a plain text fragment rather than an extension.
    /// </summary>
    private void SetFilterCs2(object sender, RoutedEventArgs e) { if (this.cs2FilterCheckBox.IsChecked.GetValueOrDefault()) { this.ahkFilterCheckBox.IsChecked = false; this.amcFilterCheckBox.IsChecked = false; this.exeFilterCheckBox.IsChecked = false; this.rarFilterCheckBox.IsChecked = false; this.zipFilterCheckBox.IsChecked = false; this.cs2FilterCheckBox.IsChecked = true; this.searchInTableBox.Text = Translations.GetTranslationString("SearchInTablica") + "..."; this.ApplyFilter("cs2"); } }

    /// <summary>
    /// Passes the list's whole Items collection, not just the selected rows, to the account export.
    /// </summary>
    private void ExportAccounts(object sender, RoutedEventArgs e)
    {
        Utilities.ExportDataAccounts(this.steamAccountsList.Items);
    }

    /// <summary>
    /// Filters the table by the typed text; null or empty text does nothing, so the previous filter
    /// stays in place.
    /// </summary>
    private void RunSearchFromTextBox(object sender, RoutedEventArgs e)
    {
        string searchText = this.searchInTableBox.Text;
        if (!string.IsNullOrEmpty(searchText))
        {
            this.ApplyFilter(searchText);
        }
    }

    /// <summary>
    /// Opens the path of the row under the current cell in the last-activity grid.
    /// </summary>
    private void OpenSelectedFileLocation(object sender, MouseButtonEventArgs e)
    {
        try
        {
            // The as cast yields null when there is no current cell item or it is of another type;
            // reading Path then throws, and the catch logs it instead of opening anything.
            string path = (this.filesDataGrid.CurrentCell.Item as FoundedFile_LastActivity).Path;
            Utilities.OpenFileOrPath(path);
        }
        catch (Exception ex)
        {
            Utilities.SaveLog(MethodBase.GetCurrentMethod().Name, ex.ToString());
        }
    }
    #endregion
}
