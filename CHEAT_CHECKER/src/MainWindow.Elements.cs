/*
 * Holds the main window's control references, session state and event handlers. When the window
 * loads, it reads settings, shows the find panel, fills labels and column headers with translated
 * text, and starts loading statistics. Panel changes go through SwitchPanelWithFade, which plays a
 * click sound if sound is on and cross-fades two grids. FindActivePanelExcept reports which of
 * seven panels is currently visible. The exit, settings and language dialogs each show
 * busyIndicator while they are open. A new search is handed to InitializeSession.
 */
using Core;
using Core.Classes;
using FastSearchLibrary;
using Microsoft.Win32;
using Newtonsoft.Json;
using Core.Properties;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.ServiceProcess;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Threading;
using WindowsInput.Native;
using System.Media;

#nullable disable

/// <summary>
///     Логика взаимодействия для MainWindow.xaml
/// </summary>
public partial class MainWindow : Window
{
    /// <summary>
    /// The program's version text, passed to the constructor and shown in the title line.
    /// </summary>
    private string appVersion;
    private MouseSoftware mouseSoftware;
    private FileSearcherMultiple fileSearcher;
    /// <summary>
    /// A DispatcherTimer raises Tick on the dispatcher thread, so its handlers can touch controls
    /// directly.
    /// </summary>
    private DispatcherTimer refreshTimer;
    private TimeSpan elapsedTime;
    /// <summary>
    /// Both flags start false, since the field initializer sets no other value.
    /// </summary>
    private bool exportStarted;
    private bool useRegex;

    /// <summary>
    /// Each field from here to banner2BottomText refers to one named control of the stated type.
    /// ApplyTranslations and the handlers below use them without null checks, so all of them must
    /// be set before those methods run, or a NullReferenceException follows.
    /// </summary>
    internal MainWindow rootWindow;
    internal Image logoImage;
    internal Grid softGrid;
    internal Label browsersFilesLabel;
    internal Label analysFilesLabel;
    internal Label gameProcessLabel;
    internal Label registryAnalysisLabel;
    internal Grid filesGrid;
    internal DataGrid filesDataGrid;
    internal DataGridTextColumn filesNameColumn;
    internal DataGridTextColumn filesPathColumn;
    internal DataGridTemplateColumn filesDateColumn;
    internal Grid filterGrid;
    internal Label fastFilterLabel;
    internal CheckBox ahkFilterCheckBox;
    internal TextBox searchInTableBox;
    internal CheckBox useRegularCheckBox;
    internal CheckBox amcFilterCheckBox;
    internal CheckBox exeFilterCheckBox;
    internal CheckBox rarFilterCheckBox;
    internal CheckBox zipFilterCheckBox;
    internal CheckBox cs2FilterCheckBox;
    internal Label resetFilterLabel;
    internal Label exportTableLabel;
    internal Image filesImage1;
    internal Image filesImage2;
    internal Button startLastActivityButton;
    internal Label startLastActivityLabel;
    internal Grid filesProgressGrid;
    internal Label filesProgressLabel;
    internal ProgressBar filesProgressBar;
    internal Label filesProgressValueLabel;
    internal Rectangle filesSeparator;
    internal Button backButton;
    internal Label filesPageInfoLabel;
    internal Button nextButton;
    internal Button page1Button;
    internal Button page2Button;
    internal Button page3Button;
    internal Button page4Button;
    internal Button page5Button;
    internal Button previousPageButton;
    internal Label pageLabel;
    internal Button toEndButton;
    internal Label filesCountLabel;
    internal Image filesCountImage;
    internal Grid steamGrid;
    internal Label currentAccountLabel;
    internal Label otherAccountsLabel;
    internal Grid currentAccountGrid;
    internal Grid otherAccountsGrid;
    internal ListView steamAccountsList;
    internal Rectangle avatarRectangle;
    internal TextBlock steamNameText;
    internal Label steamId64Label;
    internal Label vacBanLabel;
    internal TextBlock realNameText;
    internal Label buyDateLabel;
    internal Label registrationDateLabel;
    internal Label profileTypeLabel;
    internal Label exportAccountLabel;
    internal Label checkSteamLabel;
    internal Label checkIpLabel;
    internal Rectangle flagRectangle;
    internal Label ipLabel;
    internal Grid otherGrid;
    internal Label keyboardLabel;
    internal Label gameDialogLabel;
    internal Label openSystemAppsLabel;
    internal Button nvidiaButton;
    internal Label openNvidiaLabel;
    internal Label dataUsageLabel;
    internal Label servicesLabel;
    internal Label detectMacrosLabel;
    internal Label mouseLabel;
    internal Button mouseSoftwareButton;
    internal Label detectMacros3Label;
    internal Label macrosLabel1;
    internal Label gameStatusLabel;
    internal Label osVersionLabel;
    internal Label osInstallDateLabel;
    internal Label memoryLabel;
    internal Label processorLabel;
    internal Label gpuLabel;
    internal Label startupTimeLabel;
    internal Label motherboardLabel;
    internal Label screenCountLabel;
    internal Label virtualMachineLabel;
    internal Image vmWarningImage;
    internal Label vmNameLabel;
    internal Grid registryPanel;
    internal DataGrid registryGrid;
    internal DataGridTemplateColumn registryNameColumn;
    internal DataGridTextColumn registryPathColumn;
    internal Image registryImage;
    internal Button startRegistryButton;
    internal Label startRegistryLabel;
    internal Grid registryProgressGrid;
    internal Label registryProgressLabel;
    internal ProgressBar registryProgressBar;
    internal Label registryProgressValueLabel;
    internal Grid resultsPanel;
    internal DataGrid resultsGrid;
    internal DataGridTextColumn resultsNameColumn;
    internal DataGridTemplateColumn resultsIdColumn;
    internal DataGridTextColumn resultsSizeColumn;
    internal DataGridTextColumn resultsChangedColumn;
    internal DataGridTextColumn resultsLastAccessColumn;
    internal Label exportingLabel;
    internal Grid searchProgressPanel;
    internal Button cancelButton;
    internal Label stopSearchLabel;
    internal Rectangle progressBarLeft;
    internal Rectangle progressBarRight;
    internal Label elapsedLabel;
    internal Label currentFolderLabel;
    internal Image spinnerImage;
    internal Image stopSearchImage;
    internal Button restartSearchButton;
    internal Label restartLabel;
    internal Image checkImage;
    internal Button startSearchButton;
    internal Label startSearchLabel;
    internal Grid usbPanel;
    internal DataGrid usbDataGrid;
    internal DataGridTextColumn usbNameColumn;
    internal DataGridTextColumn usbDescriptionColumn;
    internal DataGridTextColumn usbInstallDateColumn;
    internal DataGridTextColumn usbDisconnectDateColumn;
    internal Label categoryLabel;
    internal Rectangle menuSeparator;
    internal Button exitButton;
    internal Button minimizeButton;
    internal Button languageButton;
    internal Button settingsButton;
    internal Button dropdownButton;
    internal Image enabledIcon;
    internal Image disabledIcon;
    internal Image loadingIcon;
    internal Button soundButton;
    internal Image soundIcon;
    internal Rectangle menuSeparator2;
    internal TextBlock versionText;
    internal TextBlock statusText;
    internal Label menuLabel;
    internal Image softTabIcon;
    internal Image registryTabIcon;
    internal Image otherTabIcon;
    internal Label softTabLabel;
    internal Label registryTabLabel;
    internal Label otherTabLabel;
    internal Label steamTabLabel;
    internal Image steamTabIcon;
    internal Border findTabBorder;
    internal Rectangle findTabRectangle;
    internal Label findGridLabel;
    internal Image findGridIcon;
    internal Label findTabLabel;
    internal Image findTabIcon;
    internal Border usbTabBorder;
    internal Label usbGridLabel;
    internal Image usbGridIcon;
    internal Border lastActivityTabBorder;
    internal Label lastActivityGridLabel;
    internal Image lastActivityGridIcon;
    internal Border softTabBorder;
    internal Image softGridIcon;
    internal Label softGridLabel;
    internal Border registryTabBorder;
    internal Label registryGridLabel;
    internal Image registryGridIcon;
    internal Border steamTabBorder;
    internal Label steamGridLabel;
    internal Image steamGridIcon;
    internal Border otherTabBorder;
    internal Label otherGridLabel;
    internal Image otherGridIcon;
    internal Label usbTabLabel;
    internal Image usbTabIcon;
    internal Label lastActivityTabLabel;
    internal Image lastActivityTabIcon;
    internal Rectangle banner1Rectangle;
    internal Label headerLabel1;
    internal Label headerLabel2;
    internal TextBlock banner1TopText;
    internal Label banner1LinkLabel;
    internal Label banner2LinkLabel;
    internal Image headerImage;
    internal Image busyIndicator;
    internal Grid dropdownPanel;
    internal Label nothingFoundLabel;
    internal Label autoDetectLabel;
    internal Button closeDropdownButton;
    internal ScrollViewer autoDetectScrollViewer;
    internal ListView autoDetectList;
    internal Rectangle logoRectangle;
    internal Label checkIdLabel;
    internal Rectangle banner2Rectangle;
    internal TextBlock banner2TopText;
    internal TextBlock banner2BottomText;

    /// <summary>
    /// Built once from a resource and reused on every panel switch; SoundPlayer.Play plays on
    /// another thread, so the UI does not wait for the sound.
    /// </summary>
    private readonly SoundPlayer clickSound = new(Core.Properties.Resources.Click1);

    /// <summary>
    /// ObservableCollection raises change notifications on add and remove, so any view bound to
    /// these lists updates without being reset.
    /// </summary>
    private ObservableCollection<FoundedFile_LastActivity> allActivityFiles = new();

    //Поиск последней активности
    private ObservableCollection<FoundedFile_LastActivity> foundActivityFiles = new();

    //Поиск USB
    private ObservableCollection<FoundedUSB> foundUsbDevices = new();

    //Поиск реестра
    private ObservableCollection<ReestrKey> foundRegistryKeys = new();

    /// <summary>
    /// Created at construction, so a token is available even before any search has set up its own.
    /// </summary>
    private CancellationTokenSource cancellationSource = new();
    private string currentFolder = "";
    /// <summary>
    /// Pages are counted from 1, not 0, and each page holds pageSize rows. With pageSize 18, page 3
    /// covers rows 37 to 54.
    /// </summary>
    private int currentPage = 1;
    private int pageSize = 18;
    /// <summary>
    /// Starts true, so panel switches play clickSound until something turns sound off.
    /// </summary>
    private bool isSoundEnabled = true;

    /// <summary>
    /// The version is passed in by whoever creates the window, not read here from the assembly.
    /// </summary>
    public MainWindow(string version)
    {
        // InitializeComponent runs first so the control fields exist before anything else touches
        // the window. The version is only stored at this point.
        InitializeComponent();
        appVersion = version;
    }

    /// <summary>
    /// Each control gets the string stored under a fixed key, so renaming a key here or in the
    /// translations breaks only that one label. Tab labels and grid headings share keys in pairs,
    /// such as FindGrid for findTabLabel and findGridLabel, so each pair always shows the same
    /// text. Calling this again after a language change re-applies every string.
    /// </summary>
    private void ApplyTranslations()
    {
        dropdownButton.Content = Core.Translations.GetTranslationString("AutoDetectText");
        nothingFoundLabel.Content = Core.Translations.GetTranslationString("NothingFounded");
        autoDetectLabel.Content = Core.Translations.GetTranslationString("CheatAutoDetect");
        startSearchLabel.Content = Core.Translations.GetTranslationString("StartSearch");
        stopSearchLabel.Content = Core.Translations.GetTranslationString("StopSearch");
        findTabLabel.Content = Core.Translations.GetTranslationString("FindGrid");
        findGridLabel.Content = Core.Translations.GetTranslationString("FindGrid");
        resultsNameColumn.Header = Core.Translations.GetTranslationString("NameDataGrid");
        resultsIdColumn.Header = Core.Translations.GetTranslationString("IdentifiactorDataGrid");
        resultsSizeColumn.Header = Core.Translations.GetTranslationString("SizeDataGrid");
        resultsChangedColumn.Header = Core.Translations.GetTranslationString("ChangedDataGrid");
        resultsLastAccessColumn.Header = Core.Translations.GetTranslationString("LastAccessDataGrid");
        restartLabel.Content = Core.Translations.GetTranslationString("ReestrRestart");
        registryAnalysisLabel.Content = Core.Translations.GetTranslationString("RegistryAnalysis");
        usbTabLabel.Content = Core.Translations.GetTranslationString("USBGrid");
        usbGridLabel.Content = Core.Translations.GetTranslationString("USBGrid");
        usbNameColumn.Header = Core.Translations.GetTranslationString("NameDataGrid");
        usbDescriptionColumn.Header = Core.Translations.GetTranslationString("DescriptionDataGrid");
        usbInstallDateColumn.Header = Core.Translations.GetTranslationString("DateYstanovkiDataGrid");
        usbDisconnectDateColumn.Header = Core.Translations.GetTranslationString("DateOtklDataGrid");
        lastActivityTabLabel.Content = Core.Translations.GetTranslationString("LastActivGrid");
        lastActivityGridLabel.Content = Core.Translations.GetTranslationString("LastActivGrid");
        fastFilterLabel.Content = Core.Translations.GetTranslationString("FastFilter");
        // This writes the translated prompt into the box's real Text. Any code that reads
        // searchInTableBox.Text will see the prompt until the user replaces it.
        searchInTableBox.Text = Core.Translations.GetTranslationString("SearchInTable");
        filesNameColumn.Header = Core.Translations.GetTranslationString("NameDataGrid");
        filesPathColumn.Header = Core.Translations.GetTranslationString("PathDataGrid");
        filesDateColumn.Header = Core.Translations.GetTranslationString("DateDataGrid");
        exportTableLabel.Content = Core.Translations.GetTranslationString("ExportTable");
        resetFilterLabel.Content = Core.Translations.GetTranslationString("ResetFilterLastActiv");
        startLastActivityLabel.Content = Core.Translations.GetTranslationString("StartLastActivity");
        startRegistryLabel.Content = Core.Translations.GetTranslationString("StartReestr");
        softTabLabel.Content = Core.Translations.GetTranslationString("SoftGrid");
        softGridLabel.Content = Core.Translations.GetTranslationString("SoftGrid");
        analysFilesLabel.Content = Core.Translations.GetTranslationString("AnalysFilesText");
        browsersFilesLabel.Content = Core.Translations.GetTranslationString("BrowsersFilesText");
        gameProcessLabel.Content = Core.Translations.GetTranslationString("AnalysGameProcess");
        registryTabLabel.Content = Core.Translations.GetTranslationString("ReestrGrid");
        registryGridLabel.Content = Core.Translations.GetTranslationString("ReestrGrid");
        registryNameColumn.Header = Core.Translations.GetTranslationString("NameDataGrid");
        registryPathColumn.Header = Core.Translations.GetTranslationString("PathDataGrid");
        // This is a visibility change, not a translation, so every call to ApplyTranslations also
        // hides the registry progress area.
        registryProgressGrid.Visibility = Visibility.Hidden;
        currentAccountLabel.Content = Core.Translations.GetTranslationString("CurrentAccountSteam");
        otherAccountsLabel.Content = Core.Translations.GetTranslationString("OtherAccountsSteam");
        exportAccountLabel.Content = Core.Translations.GetTranslationString("ExportAccount");
        steamTabLabel.Content = Core.Translations.GetTranslationString("SteamGrid");
        steamGridLabel.Content = Core.Translations.GetTranslationString("SteamGrid");
        otherGridLabel.Content = Core.Translations.GetTranslationString("Other");
        otherTabLabel.Content = Core.Translations.GetTranslationString("Other");
        useRegularCheckBox.Content = Core.Translations.GetTranslationString("UseRegular");
        toEndButton.Content = Core.Translations.GetTranslationString("ToEnd");
        nextButton.Content = Core.Translations.GetTranslationString("Next");
        backButton.Content = Core.Translations.GetTranslationString("Back");
        mouseLabel.Content = Core.Translations.GetTranslationString("EmulateClicks");
        detectMacros3Label.Content = Core.Translations.GetTranslationString("DetectMacros3");
        mouseSoftwareButton.Content = Core.Translations.GetTranslationString("DetectMacros2");
        detectMacrosLabel.Content = Core.Translations.GetTranslationString("DetectMacros");
        keyboardLabel.Content = Core.Translations.GetTranslationString("EmulateClicks3");
        gameDialogLabel.Content = Core.Translations.GetTranslationString("EmulateClicks2");
        dataUsageLabel.Content = Core.Translations.GetTranslationString("DataUsage");
        openNvidiaLabel.Content = Core.Translations.GetTranslationString("OpenNvidia");
        openSystemAppsLabel.Content = Core.Translations.GetTranslationString("OpenSystemApps");
        servicesLabel.Content = Core.Translations.GetTranslationString("ServicesMsc");
        checkIpLabel.Content = Core.Translations.GetTranslationString("CheckThrIP");
        checkSteamLabel.Content = Core.Translations.GetTranslationString("CheckThrStm");
    }

    /// <summary>
    /// The steps run in this order, and the first one that throws stops the rest. For example, if
    /// LoadSettings fails, the find panel is not shown and no translations are applied; the error
    /// is only logged under this method's name.
    /// </summary>
    private void OnWindowLoaded(object sender, RoutedEventArgs e)
    {
        try
        {
            LoadSettings();
            ShowFindGrid();
            ApplyTranslations();
            // Called without await, so this catch only covers what the call throws before it
            // returns.
            LoadStatisticsAsync();
        }
        catch (Exception ex)
        {
            Utilities.SaveLog(MethodBase.GetCurrentMethod().Name, ex.ToString());
        }
    }

    /// <summary>
    /// Opens the folder of the file in the current row and selects it there. If no row is current,
    /// or the row is not a FoundedFile, the as-cast gives null and reading Path throws. That error
    /// is caught and logged, and the window is not minimized.
    /// </summary>
    private void OnFileRowDoubleClick(object sender, MouseButtonEventArgs e)
    {
        try
        {
            Utilities.OpenDirAndSelect((resultsGrid.CurrentCell.Item as FoundedFile).Path);
            // This line runs only if opening the folder did not throw.
            WindowState = WindowState.Minimized;
        }
        catch (Exception ex)
        {
            Utilities.SaveLog(MethodBase.GetCurrentMethod().Name, ex.ToString());
        }
    }

    /// <summary>
    /// Cancelling BeginningEdit blocks editing of every cell in any grid that uses this handler, so
    /// rows cannot be changed from the UI.
    /// </summary>
    private void CancelCellEdit(object sender,
        DataGridBeginningEditEventArgs e)
    {
        e.Cancel = true;
    }

    /// <summary>
    /// busyIndicator stays visible while the modal confirmation is open. Only MessageBoxResult.OK
    /// hides the window and calls Utilities.Exit; any other result just hides the indicator again.
    /// </summary>
    private void OnExitClick(object sender, RoutedEventArgs e)
    {
        busyIndicator.Visibility = Visibility.Visible;
        var messageBoxResult =
            DialogService.ThreeButtons(Core.Translations.GetTranslationString("WantExit"), 1);
        if (messageBoxResult == MessageBoxResult.OK)
        {
            Hide();
            Utilities.Exit();
        }

        // Also reached after Utilities.Exit if that call returns.
        busyIndicator.Visibility = Visibility.Hidden;
    }

    /// <summary>
    /// The two toggles are set from the stored settings before ShowDialog, which blocks until the
    /// dialog closes. The using declaration disposes the dialog when the method ends.
    /// </summary>
    private void OpenSettingsDialog(object sender, RoutedEventArgs e)
    {
        busyIndicator.Visibility = Visibility.Visible;
        using var settingsDialog = new SettingsDialog();
        settingsDialog.ToggleButton_Discord.IsChecked = CHEAT_CHECKER.Properties.Settings.Default.EnabledDiscordRTC;
        settingsDialog.ToggleButton_AvatarCache.IsChecked = CHEAT_CHECKER.Properties.Settings.Default.EnabledAvatarCache;
        settingsDialog.ShowDialog();
        // There is no try block, so an exception in the dialog would leave busyIndicator visible.
        busyIndicator.Visibility = Visibility.Hidden;
    }

    /// <summary>
    /// All four options are cleared first, so exactly one ends up checked no matter what the window
    /// set by default.
    /// </summary>
    private void OpenLanguageDialog(object sender, RoutedEventArgs e)
    {
        busyIndicator.Visibility = Visibility.Visible;
        using (var languageWindow = new LanguageWindow())
        {
            languageWindow.Language1Option.IsChecked = false;
            languageWindow.Language2Option.IsChecked = false;
            languageWindow.Language3Option.IsChecked = false;
            languageWindow.Language4Option.IsChecked = false;
            // AppLanguage values 2, 3 and 4 pick the matching option. Any other value, including 1
            // or an unexpected 0 or 7, falls through to option 1.
            if (CHEAT_CHECKER.Properties.Settings.Default.AppLanguage == 2)
                languageWindow.Language2Option.IsChecked = true;
            else if (CHEAT_CHECKER.Properties.Settings.Default.AppLanguage == 3)
                languageWindow.Language3Option.IsChecked = true;
            else if (CHEAT_CHECKER.Properties.Settings.Default.AppLanguage == 4)
                languageWindow.Language4Option.IsChecked = true;
            else
                languageWindow.Language1Option.IsChecked = true;
            languageWindow.ShowDialog();
            busyIndicator.Visibility = Visibility.Hidden;
        }
    }

    /// <summary>
    /// Next becomes visible at opacity 0 and ToHide is hidden at once. Then two storyboards start
    /// together: ToHide goes from 1 to 0 over 180 ms, and Next goes from 0 to 1 over 380 ms.
    /// </summary>
    private void SwitchPanelWithFade(Grid ToHide, Grid Next)
    {
        if(isSoundEnabled)
            clickSound.Play();
        // A storyboard holds its end value once it finishes, so a panel that was faded out earlier
        // stays at opacity 0. Setting Opacity here and animating from an explicit 0 gives the same
        // fade-in whatever state the panel was left in.
        Next.Opacity = 0;
        Next.Visibility = Visibility.Visible;
        ToHide.Visibility = Visibility.Hidden;
        // Both animations give an explicit From value, so they do not depend on the opacity the
        // panels had before.
        var storyboard = new Storyboard();
        var anim = new DoubleAnimation(1, 0, new Duration(new TimeSpan(0, 0, 0, 0, 180)));
        var storyboard2 = new Storyboard();
        var anim2 = new DoubleAnimation(0, 1, new Duration(new TimeSpan(0, 0, 0, 0, 380)));
        storyboard2.Children.Add(anim2);
        Storyboard.SetTargetProperty(anim2, new PropertyPath("Opacity"));
        Storyboard.SetTarget(anim2, Next);
        storyboard.Children.Add(anim);
        Storyboard.SetTargetProperty(anim, new PropertyPath("Opacity"));
        Storyboard.SetTarget(anim, ToHide);
        storyboard.Begin();
        storyboard2.Begin();
    }

    /// <summary>
    /// Returns the first visible panel in list order, so resultsPanel wins if several are visible.
    /// It returns null when that panel is the one passed in. For example, with usbPanel visible,
    /// passing usbPanel gives null and passing filesGrid gives usbPanel.
    /// </summary>
    private Grid FindActivePanelExcept(Grid ElementToRemove)
    {
        // First throws InvalidOperationException if none of the seven panels is visible; callers
        // get no null for that case.
        var grid = new List<Grid>
        {
            resultsPanel,
            usbPanel,
            filesGrid,
            softGrid,
            registryPanel,
            otherGrid,
            steamGrid
        }.First(x => x.Visibility == Visibility.Visible);
        return grid == ElementToRemove ? null : grid;
    }

    /// <summary>
    /// Window.DragMove only works while the primary mouse button is held down, and it throws
    /// InvalidOperationException otherwise. So this handler must be attached to a left-button-down
    /// event.
    /// </summary>
    private void OnHeaderMouseDrag(object sender, MouseButtonEventArgs e)
    {
        DragMove();
    }

    /// <summary>
    /// Any exception from minimizing is swallowed without logging, unlike the other handlers.
    /// </summary>
    private void OnMinimizeClick(object sender, RoutedEventArgs e)
    {
        try
        {
            WindowState = WindowState.Minimized;
        }
        catch
        {
        }
    }

    /// <summary>
    /// All search setup is handed to InitializeSession; this handler adds nothing of its own.
    /// </summary>
    private void OnStartSearchClick(object sender, RoutedEventArgs e)
    {
        InitializeSession();
    }
}
