/*
 * Runs the main window's analysis and filtering steps. StartAnalysis awaits five loaders in a
 * fixed order and updates a progress display between them. The last loader, LoadFoundFilesAsync,
 * fills the data grid and rebuilds allActivityFiles, the list that ApplyFilter later narrows by
 * plain or regular-expression matching. ResetAndReload clears the grid and repeats only that final
 * load. Background loaders run their parsers on the thread pool through Task.Run and log any
 * exception instead of letting it reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using Core;
using Core.Classes;
using FastSearchLibrary;
using Application = System.Windows.Application;

public partial class MainWindow : Window
{
    /// <summary>
    /// Hides the filter controls and shows the busy indicator while filtering. ResetAndReload is
    /// what makes those controls visible again.
    /// </summary>
    private async void ApplyFilter(string searchText)
    {
        PathFilter pathFilter = new PathFilter();
        pathFilter.SearchText = searchText;
        pathFilter.ParentWindow = this;

        busyIndicator.Visibility = Visibility.Visible;
        useRegularCheckBox.Visibility = Visibility.Hidden;
        exportTableLabel.Visibility = Visibility.Hidden;
        fastFilterLabel.Visibility = Visibility.Hidden;
        ahkFilterCheckBox.Visibility = Visibility.Hidden;
        amcFilterCheckBox.Visibility = Visibility.Hidden;
        exeFilterCheckBox.Visibility = Visibility.Hidden;
        rarFilterCheckBox.Visibility = Visibility.Hidden;
        zipFilterCheckBox.Visibility = Visibility.Hidden;
        cs2FilterCheckBox.Visibility = Visibility.Hidden;
        useRegularCheckBox.Visibility = Visibility.Hidden;
        resetFilterLabel.Visibility = Visibility.Hidden;

        try
        {
            FilterJob filterJob = new FilterJob();
            filterJob.PathFilter = pathFilter;
            filterJob.Activities = new List<FoundedFile_LastActivity>();

            // In regex mode the search text is compiled case-insensitively. An invalid pattern
            // throws in the Regex constructor and is logged. Activities then stays the empty list
            // set above, so the refresh that follows shows no rows.
            if (useRegex)
            {
                try
                {
                    PathRegexFilter regexFilter = new PathRegexFilter();
                    regexFilter.PathPattern = new Regex(filterJob.PathFilter.SearchText, RegexOptions.IgnoreCase);
                    filterJob.Activities = allActivityFiles.Where(regexFilter.MatchesPattern).ToList();
                }
                catch (Exception ex)
                {
                    Utilities.SaveLog(MethodBase.GetCurrentMethod().Name, ex.ToString());
                }
            }
            else
            {
                // Every search runs over the full allActivityFiles, so a new filter is not
                // narrowed by the result of the previous one.
                filterJob.Activities = allActivityFiles.Where(filterJob.PathFilter.MatchesPath).ToList();
            }

            // The refresh goes through the window's dispatcher so that it executes on the UI
            // thread.
            await Dispatcher.InvokeAsync(filterJob.RefreshActivityList);
        }
        catch (Exception ex)
        {
            busyIndicator.Visibility = Visibility.Hidden;
            Utilities.SaveLog(MethodBase.GetCurrentMethod().Name, ex.ToString());
        }
        // This line runs after both success and a logged failure, so the indicator is hidden in
        // either case.
        busyIndicator.Visibility = Visibility.Hidden;
    }

    /// <summary>
    /// Restores the filter controls, empties the grid and rebuilds it from the activity data. The
    /// busy indicator is hidden at the end even if loading failed.
    /// </summary>
    private async void ResetAndReload()
    {
        busyIndicator.Visibility = Visibility.Visible;
        useRegularCheckBox.Visibility = Visibility.Visible;
        exportTableLabel.Visibility = Visibility.Visible;
        fastFilterLabel.Visibility = Visibility.Visible;
        ahkFilterCheckBox.Visibility = Visibility.Visible;
        amcFilterCheckBox.Visibility = Visibility.Visible;
        exeFilterCheckBox.Visibility = Visibility.Visible;
        rarFilterCheckBox.Visibility = Visibility.Visible;
        zipFilterCheckBox.Visibility = Visibility.Visible;
        cs2FilterCheckBox.Visibility = Visibility.Visible;
        useRegularCheckBox.Visibility = Visibility.Visible;
        resetFilterLabel.Visibility = Visibility.Visible;

        try
        {
            // The grid must be cleared first because LoadFoundFilesAsync appends with Items.Add;
            // without this the reloaded rows would follow the old ones.
            Dispatcher.Invoke(ClearDataGrid);
            await LoadFoundFilesAsync();
        }
        catch (Exception ex)
        {
            Utilities.SaveLog(MethodBase.GetCurrentMethod().Name, ex.ToString());
        }
        busyIndicator.Visibility = Visibility.Hidden;
    }

    /// <summary>
    /// Parsing runs off the UI thread; a failure is logged and the analysis continues with the next
    /// step.
    /// </summary>
    private async Task LoadShellBagsAsync()
    {
        try
        {
            await Task.Run(Parse_ShellBagsView);
        }
        catch (Exception ex)
        {
            Utilities.SaveLog(MethodBase.GetCurrentMethod().Name, ex.ToString());
        }
    }

    private async Task LoadFoundFilesAsync()
    {
        try
        {
            FoundFilesBatch foundFilesBatch = new FoundFilesBatch();
            foundFilesBatch.ParentWindow = this;
            // Sorted rows are built on the thread pool. ExtraActivities is read from the current
            // allActivityFiles, so it has to be taken before that collection is replaced below.
            foundFilesBatch.Activities = await Task.Run(GetSortedLastActivity);
            foundFilesBatch.ExtraActivities = allActivityFiles.Where(DelegateCache.Instance.HasNoActivityTime).ToList();

            foreach (FoundedFile_LastActivity item in foundFilesBatch.Activities)
            {
                filesDataGrid.Items.Add(item);
            }

            foreach (FoundedFile_LastActivity item in foundFilesBatch.ExtraActivities)
            {
                filesDataGrid.Items.Add(item);
            }

            Application.Current.Dispatcher.Invoke(foundFilesBatch.RefreshActivityView);
            // The pages show the sorted rows, then those without a time.
            allActivityFiles = new ObservableCollection<FoundedFile_LastActivity>(foundFilesBatch.Activities.Concat(foundFilesBatch.ExtraActivities));
            // The collection has just been replaced, so paging starts again from page 1 to avoid
            // pointing past the new end.
            CurrentPage = 1;
            RefreshPage(1);
        }
        catch (Exception ex)
        {
            Utilities.SaveLog(MethodBase.GetCurrentMethod().Name, ex.ToString());
        }
    }

    private async Task LoadMuiCacheAsync()
    {
        try
        {
            await Task.Run(Search_MuiCacheView);
        }
        catch (Exception ex)
        {
            Utilities.SaveLog(MethodBase.GetCurrentMethod().Name, ex.ToString());
        }
    }

    /// <summary>
    /// Builds a multi-path scanner over the chosen search paths. IsSuspiciousFile acts as the
    /// per-file predicate, and cancellationSource is shared so the search can be cancelled. Found
    /// files and completion are delivered through events, and the refresh timer starts before the
    /// scan.
    /// </summary>
    private async void StartSearch(SearchOptionsWindow.SearchOptions options)
    {
        FileScanFilter fileScanFilter = new FileScanFilter();
        fileScanFilter.ParentWindow = this;
        fileScanFilter.ScanSettings = options;

        try
        {
            refreshTimer.Start();
            fileSearcher = new FileSearcherMultiple(fileScanFilter.ScanSettings.SearchPaths, fileScanFilter.IsSuspiciousFile, cancellationSource);
            // The handlers are attached before StartSearchAsync so that events raised once the
            // search begins reach them.
            fileSearcher.FilesFound += OnFilesFound;
            fileSearcher.SearchCompleted += HandleSearchCompleted;

            try
            {
                await fileSearcher.StartSearchAsync();
            }
            catch (Exception ex)
            {
                Utilities.SaveLog(MethodBase.GetCurrentMethod().Name, ex.ToString());
            }
        }
        catch (Exception ex)
        {
            Utilities.SaveLog(MethodBase.GetCurrentMethod().Name, ex.ToString());
        }
    }

    /// <summary>
    /// The steps run strictly one after another. Each progress value is set before the step it
    /// names, so the bar shows 100 while the table is still loading. Filter controls appear only
    /// after LoadFoundFilesAsync finishes.
    /// </summary>
    private async void StartAnalysis()
    {
        startLastActivityButton.Visibility = Visibility.Hidden;
        filesProgressGrid.Visibility = Visibility.Visible;

        AnimateFilesProgress(0, Core.Translations.GetTranslationString("AnalysysSoftwares") + "...", "1/5");
        await LoadLastActivityAsync();

        AnimateFilesProgress(25, Core.Translations.GetTranslationString("AnalysysFolder") + "...", "2/5");
        await LoadExecutedProgramsAsync();

        AnimateFilesProgress(50, Core.Translations.GetTranslationString("AnalysysRemoved") + "...", "3/5");
        await LoadShellBagsAsync();

        AnimateFilesProgress(75, Core.Translations.GetTranslationString("AnalysysReestr") + "...", "4/5");
        await LoadJumpListsAsync();

        AnimateFilesProgress(100, Core.Translations.GetTranslationString("AnalysysTable") + "...", "5/5");
        await LoadFoundFilesAsync();

        filterGrid.Visibility = Visibility.Visible;
        filesDataGrid.Visibility = Visibility.Visible;
        filesProgressGrid.Visibility = Visibility.Hidden;
        filesProgressLabel.Visibility = Visibility.Hidden;
        filesProgressBar.Visibility = Visibility.Hidden;
        filesProgressValueLabel.Visibility = Visibility.Hidden;
        useRegularCheckBox.Visibility = Visibility.Visible;
        exportTableLabel.Visibility = Visibility.Visible;
        fastFilterLabel.Visibility = Visibility.Visible;
        ahkFilterCheckBox.Visibility = Visibility.Visible;
        amcFilterCheckBox.Visibility = Visibility.Visible;
        exeFilterCheckBox.Visibility = Visibility.Visible;
        rarFilterCheckBox.Visibility = Visibility.Visible;
        zipFilterCheckBox.Visibility = Visibility.Visible;
        cs2FilterCheckBox.Visibility = Visibility.Visible;
    }

    /// <summary>
    /// A two-step version of the same flow: the registry grid stays hidden until the MuiCache data
    /// is loaded and the grid has been refreshed.
    /// </summary>
    private async void StartRegistryAnalysis()
    {
        startRegistryButton.Visibility = Visibility.Hidden;
        registryProgressGrid.Visibility = Visibility.Visible;
        registryGrid.Visibility = Visibility.Hidden;

        AnimateRegistryProgress(50, Core.Translations.GetTranslationString("AnalysysReestr") + "...", "1/2");
        await LoadMuiCacheAsync();

        AnimateRegistryProgress(100, Core.Translations.GetTranslationString("AnalysysTable") + "...", "2/2");
        RefreshRegistryGrid();

        registryGrid.Visibility = Visibility.Visible;
        registryProgressGrid.Visibility = Visibility.Hidden;
        registryProgressLabel.Visibility = Visibility.Hidden;
    }

    /// <summary>
    /// Runs the USB device parser on the thread pool and logs any exception it throws.
    /// </summary>
    private async Task LoadUsbDevicesAsync()
    {
        try
        {
            await Task.Run(Parse_USBDeview);
        }
        catch (Exception ex)
        {
            Utilities.SaveLog(MethodBase.GetCurrentMethod().Name, ex.ToString());
        }
    }
}
