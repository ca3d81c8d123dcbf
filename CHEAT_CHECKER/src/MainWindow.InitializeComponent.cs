/*
 * Builds the main window in code: InitializeComponent creates the root grid, then adds each
 * element through AddToLayout, which places it in whichever panel layoutPanel names at that
 * moment. AddPanel starts a new switchable panel and points layoutPanel at its flow, so later
 * elements land there until the next redirect. Tab elements are first added to the header, then
 * moved into the tab strip. Finally every panel but resultsPanel is hidden.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

public partial class MainWindow : Window
{
    /// <summary>
    /// Guards against a second call, which would otherwise rebuild the grid and attach every event
    /// handler twice.
    /// </summary>
    private bool isInitialized;

    /// <summary>
    /// The window's root grid, which holds the panels and the elements outside them.
    /// </summary>
    internal Grid rootGrid;

    /// <summary>
    /// The panel that AddToLayout fills now; the root grid when null.
    /// </summary>
    private Panel layoutPanel;

    /// <summary>
    /// Every element goes into the panel being built (or the root grid) and is returned so the
    /// caller can store it or attach a handler in the same expression.
    /// </summary>
    private T AddToLayout<T>(T element) where T : UIElement
    {
        // Children are drawn in insertion order, so an element added later covers an earlier one
        // that overlaps it.
        (layoutPanel ?? rootGrid).Children.Add(element);
        // A little room around each element; a button without content can still be clicked.
        if (element is FrameworkElement framework)
        {
            framework.Margin = new Thickness(4);
            framework.VerticalAlignment = VerticalAlignment.Center;
        }
        if (element is Button button)
        {
            button.MinWidth = 28;
            button.MinHeight = 24;
        }
        // Caption and Clickable read lastAdded, so a button whose reference is not stored can
        // still get its caption.
        lastAdded = element;
        return element;
    }

    /// <summary>
    /// Adds a panel of the window below the header, in the cell that all panels share; the elements
    /// added after it flow inside it, in a ScrollViewer, so that switching panels shows and hides
    /// them together.
    /// </summary>
    private Grid AddPanel()
    {
        var panel = new Grid();
        // All panels share row 1, so they overlap, and their visibility decides which one shows.
        Grid.SetRow(panel, 1);
        rootGrid.Children.Add(panel);
        // With horizontal scrolling disabled, the WrapPanel wraps at the viewport width.
        panelScroll = new ScrollViewer { HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
        panel.Children.Add(panelScroll);
        // panelFlow is kept so that EndInside can return to this flow after an Inside block.
        panelScroll.Content = layoutPanel = panelFlow = new WrapPanel();
        return panel;
    }

    /// <summary>
    /// Builds the whole window in code and wires every handler. rootGrid must be created and set as
    /// Content before the first AddToLayout call, or that call throws.
    /// </summary>
    public void InitializeComponent()
    {
        if (isInitialized)
        {
            return;
        }
        isInitialized = true;

        rootWindow = this;
        rootWindow.Loaded += OnWindowLoaded;

        rootGrid = new Grid();
        Content = rootGrid;
        CreateRootLayout();

        logoImage = AddToLayout(new Image());
        logoImage.MouseLeftButtonDown += OnHeaderMouseDrag;
        Clickable(logoImage, "logo.png");
        logoRectangle = AddToLayout(new Rectangle());
        checkIdLabel = AddToLayout(new Label());

        softGrid = AddPanel();

        AddToLayout(new Button()).Click += OpenBrowserDownloadsView;
        Caption("BrowserDownloadsView");
        AddToLayout(new Button()).Click += OpenEverything;
        Caption("Everything");
        AddToLayout(new Button()).Click += OpenBrowsingHistoryView;
        Caption("BrowsingHistoryView");
        browsersFilesLabel = AddToLayout(new Label());
        analysFilesLabel = AddToLayout(new Label());
        AddToLayout(new Button()).Click += OpenShellbagAnalyzer;
        Caption("ShellbagAnalyzer");
        AddToLayout(new Button()).Click += OpenSystemInformer;
        Caption("SystemInformer");
        gameProcessLabel = AddToLayout(new Label());
        AddToLayout(new Button()).Click += OpenOpenedFilesView;
        Caption("OpenedFilesView");
        AddToLayout(new Button()).Click += OpenUserAssistView;
        Caption("UserAssistView");
        AddToLayout(new Button()).Click += OpenExecutedProgramsList;
        Caption("ExecutedProgramsList");
        AddToLayout(new Button()).Click += OpenLastActivityView;
        Caption("LastActivityView");
        AddToLayout(new Button()).Click += OpenRegistryFinder;
        Caption("RegistryFinder");
        registryAnalysisLabel = AddToLayout(new Label());

        filesGrid = AddPanel();
        filesDataGrid = AddToLayout(new DataGrid());
        SetUpGrid(filesDataGrid);
        filesDataGrid.BeginningEdit += CancelCellEdit;
        filesDataGrid.MouseDoubleClick += OpenSelectedFileLocation;
        filesNameColumn = new DataGridTextColumn();
        filesNameColumn.Binding = new Binding("Name");
        filesDataGrid.Columns.Add(filesNameColumn);
        filesPathColumn = new DataGridTextColumn();
        filesPathColumn.Binding = new Binding("Path");
        filesDataGrid.Columns.Add(filesPathColumn);
        filesDateColumn = new DataGridTemplateColumn();
        filesDateColumn.CellTemplate = IconAndText("FileIcon", "Time");
        filesDataGrid.Columns.Add(filesDateColumn);

        filterGrid = AddToLayout(new Grid());
        Wide(filterGrid);
        Inside(filterGrid);
        AddToLayout(new Image()).MouseLeftButtonDown += ShowRegistryGrid;
        fastFilterLabel = AddToLayout(new Label());
        ahkFilterCheckBox = AddToLayout(new CheckBox());
        ahkFilterCheckBox.Content = ".ahk";
        ahkFilterCheckBox.Checked += SetFilterAhk;
        searchInTableBox = AddToLayout(new TextBox());
        searchInTableBox.Width = 300;
        searchInTableBox.GotFocus += ClearSearchText;
        useRegularCheckBox = AddToLayout(new CheckBox());
        useRegularCheckBox.Unchecked += OnUseRegexChanged;
        useRegularCheckBox.Checked += OnUseRegexChanged;
        amcFilterCheckBox = AddToLayout(new CheckBox());
        amcFilterCheckBox.Content = ".amc";
        amcFilterCheckBox.Click += SetFilterAmc;
        exeFilterCheckBox = AddToLayout(new CheckBox());
        exeFilterCheckBox.Content = ".exe";
        exeFilterCheckBox.Click += SetFilterExe;
        rarFilterCheckBox = AddToLayout(new CheckBox());
        rarFilterCheckBox.Content = ".rar";
        rarFilterCheckBox.Click += SetFilterRar;
        zipFilterCheckBox = AddToLayout(new CheckBox());
        zipFilterCheckBox.Content = ".zip";
        zipFilterCheckBox.Click += SetFilterZip;
        cs2FilterCheckBox = AddToLayout(new CheckBox());
        cs2FilterCheckBox.Content = "cs2";
        cs2FilterCheckBox.Click += SetFilterCs2;

        AddToLayout(new Button()).Click += OnResetFilterClick;
        resetFilterLabel = AddToLayout(new Label());
        AddToLayout(new Button()).Click += RunSearchFromTextBox;
        Caption("🔍");
        AddToLayout(new Button()).Click += ExportLastActivity;
        exportTableLabel = AddToLayout(new Label());
        filesImage1 = AddToLayout(new Image());
        filesImage2 = AddToLayout(new Image());
        EndInside();
        startLastActivityButton = AddToLayout(new Button());
        startLastActivityButton.Click += OnStartLastActivityClick;
        startLastActivityLabel = AddToLayout(new Label());

        filesProgressGrid = AddToLayout(new Grid());
        Wide(filesProgressGrid);
        Inside(filesProgressGrid);
        filesProgressLabel = AddToLayout(new Label());
        filesProgressBar = AddToLayout(new ProgressBar());
        filesProgressBar.Width = 300;
        filesProgressBar.Height = 16;
        filesProgressValueLabel = AddToLayout(new Label());
        EndInside();

        filesSeparator = AddToLayout(new Rectangle());
        backButton = AddToLayout(new Button());
        backButton.Click += GoToPreviousPage;
        filesPageInfoLabel = AddToLayout(new Label());
        nextButton = AddToLayout(new Button());
        nextButton.Click += GoToNextPage;
        page1Button = AddToLayout(new Button());
        page1Button.Content = "1";
        page1Button.Click += GoToPage1;
        page2Button = AddToLayout(new Button());
        page2Button.Content = "2";
        page2Button.Click += GoToPage2;
        page3Button = AddToLayout(new Button());
        page3Button.Content = "3";
        page3Button.Click += GoToPage3;
        page4Button = AddToLayout(new Button());
        page4Button.Content = "4";
        page4Button.Click += GoToPage4;
        page5Button = AddToLayout(new Button());
        page5Button.Content = "5";
        page5Button.Click += GoToPage5;
        previousPageButton = AddToLayout(new Button());
        previousPageButton.Content = "<";
        previousPageButton.Click += GoToPreviousPage;
        pageLabel = AddToLayout(new Label());
        toEndButton = AddToLayout(new Button());
        toEndButton.Click += GoToLastPage;
        filesCountLabel = AddToLayout(new Label());
        filesCountImage = AddToLayout(new Image());

        steamGrid = AddPanel();
        currentAccountLabel = AddToLayout(new Label());
        otherAccountsLabel = AddToLayout(new Label());
        currentAccountLabel.Width = 560;
        otherAccountsLabel.Width = 560;
        currentAccountGrid = AddToLayout(new Grid());
        otherAccountsGrid = AddToLayout(new Grid());
        currentAccountGrid.Width = 560;
        otherAccountsGrid.Width = 560;
        otherAccountsGrid.VerticalAlignment = VerticalAlignment.Top;
        Inside(otherAccountsGrid, new StackPanel());
        steamAccountsList = AddToLayout(new ListView());
        steamAccountsList.ItemTemplate = Template(SteamAccountCard);
        steamAccountsList.Height = 0;
        steamAccountsList.MouseDoubleClick += OpenSteamProfile;
        steamAccountsList.MouseRightButtonUp += CopySteamIdToClipboard;
        currentAccountGrid.VerticalAlignment = VerticalAlignment.Top;
        Inside(currentAccountGrid);

        avatarRectangle = AddToLayout(new Rectangle());
        avatarRectangle.Width = 64;
        avatarRectangle.Height = 64;
        steamNameText = AddToLayout(new TextBlock());
        steamId64Label = AddToLayout(new Label());
        AddToLayout(new Image()).MouseLeftButtonDown += CopyUserSidToClipboard;
        Clickable((Image)lastAdded, "copy.png");
        vacBanLabel = AddToLayout(new Label());
        realNameText = AddToLayout(new TextBlock());
        buyDateLabel = AddToLayout(new Label());
        registrationDateLabel = AddToLayout(new Label());
        profileTypeLabel = AddToLayout(new Label());
        AddToLayout(new Button()).Click += ExportAccounts;
        exportAccountLabel = AddToLayout(new Label());
        AddToLayout(new Button()).Click += CheckSteamBans;
        checkSteamLabel = AddToLayout(new Label());
        AddToLayout(new Button()).Click += CheckIpAddress;
        checkIpLabel = AddToLayout(new Label());
        flagRectangle = AddToLayout(new Rectangle());
        flagRectangle.Width = 24;
        flagRectangle.Height = 16;
        ipLabel = AddToLayout(new Label());
        AddToLayout(new Image()).MouseLeftButtonDown += CopyIpAddress;
        Clickable((Image)lastAdded, "copy.png");
        otherGrid = AddPanel();

        AddToLayout(new Button()).Click += ToggleOnScreenKeyboard;
        keyboardLabel = AddToLayout(new Label());
        AddToLayout(new Button()).Click += ShowGameDialog;
        gameDialogLabel = AddToLayout(new Label());
        openSystemAppsLabel = AddToLayout(new Label());
        nvidiaButton = AddToLayout(new Button());
        nvidiaButton.Click += OpenNvidiaSettings;
        openNvidiaLabel = AddToLayout(new Label());
        AddToLayout(new Button()).Click += OpenDataUsageSettings;
        dataUsageLabel = AddToLayout(new Label());
        AddToLayout(new Button()).Click += OpenServicesConsole;
        servicesLabel = AddToLayout(new Label());
        detectMacrosLabel = AddToLayout(new Label());
        mouseLabel = AddToLayout(new Label());
        mouseSoftwareButton = AddToLayout(new Button());
        mouseSoftwareButton.Click += OpenMouseSoftware;
        AddToLayout(new Button()).Click += ShowCheckMacrosWindow;
        detectMacros3Label = AddToLayout(new Label());
        macrosLabel1 = AddToLayout(new Label());
        gameStatusLabel = AddToLayout(new Label());

        osVersionLabel = AddToLayout(new Label());
        osInstallDateLabel = AddToLayout(new Label());
        memoryLabel = AddToLayout(new Label());
        processorLabel = AddToLayout(new Label());
        gpuLabel = AddToLayout(new Label());
        startupTimeLabel = AddToLayout(new Label());
        motherboardLabel = AddToLayout(new Label());
        screenCountLabel = AddToLayout(new Label());
        virtualMachineLabel = AddToLayout(new Label());
        vmWarningImage = AddToLayout(new Image());
        vmNameLabel = AddToLayout(new Label());

        registryPanel = AddPanel();
        registryGrid = AddToLayout(new DataGrid());
        SetUpGrid(registryGrid);
        registryGrid.BeginningEdit += CancelCellEdit;
        registryGrid.MouseDoubleClick += OpenSelectedRegistryPath;
        registryNameColumn = new DataGridTemplateColumn();
        registryNameColumn.CellTemplate = IconAndText("Icon", "Name");
        registryGrid.Columns.Add(registryNameColumn);
        registryPathColumn = new DataGridTextColumn();
        registryPathColumn.Binding = new Binding("Path");
        registryGrid.Columns.Add(registryPathColumn);
        registryImage = AddToLayout(new Image());
        startRegistryButton = AddToLayout(new Button());
        startRegistryButton.Click += OnStartRegistryClick;
        startRegistryLabel = AddToLayout(new Label());

        registryProgressGrid = AddToLayout(new Grid());
        Wide(registryProgressGrid);
        Inside(registryProgressGrid);
        registryProgressLabel = AddToLayout(new Label());
        registryProgressBar = AddToLayout(new ProgressBar());
        registryProgressBar.Width = 300;
        registryProgressBar.Height = 16;
        registryProgressValueLabel = AddToLayout(new Label());
        EndInside();

        resultsPanel = AddPanel();
        resultsGrid = AddToLayout(new DataGrid());
        SetUpGrid(resultsGrid);
        resultsGrid.BeginningEdit += CancelCellEdit;
        resultsGrid.MouseDoubleClick += OnFileRowDoubleClick;
        resultsNameColumn = new DataGridTextColumn();
        resultsNameColumn.Binding = new Binding("Name");
        resultsGrid.Columns.Add(resultsNameColumn);
        resultsIdColumn = new DataGridTemplateColumn();
        resultsIdColumn.CellTemplate = IconAndText("CheatIcon", "CheatName");
        resultsGrid.Columns.Add(resultsIdColumn);
        resultsSizeColumn = new DataGridTextColumn();
        resultsSizeColumn.Binding = new Binding("Weight");
        resultsGrid.Columns.Add(resultsSizeColumn);
        resultsChangedColumn = new DataGridTextColumn();
        resultsChangedColumn.Binding = new Binding("LastChange");
        resultsGrid.Columns.Add(resultsChangedColumn);
        resultsLastAccessColumn = new DataGridTextColumn();
        resultsLastAccessColumn.Binding = new Binding("LastAccess");
        resultsGrid.Columns.Add(resultsLastAccessColumn);
        exportingLabel = AddToLayout(new Label());

        searchProgressPanel = AddToLayout(new Grid());
        Wide(searchProgressPanel);
        Inside(searchProgressPanel);
        cancelButton = AddToLayout(new Button());
        cancelButton.Click += OnStopSearchClick;
        stopSearchLabel = AddToLayout(new Label());
        progressBarLeft = AddToLayout(new Rectangle());
        progressBarRight = AddToLayout(new Rectangle());
        elapsedLabel = AddToLayout(new Label());
        currentFolderLabel = AddToLayout(new Label());
        spinnerImage = AddToLayout(new Image());
        stopSearchImage = AddToLayout(new Image());
        stopSearchImage.MouseLeftButtonDown += OnStopSearchClick;
        restartSearchButton = AddToLayout(new Button());
        restartSearchButton.Click += ResetSearch;
        restartLabel = AddToLayout(new Label());
        EndInside();
        checkImage = AddToLayout(new Image());
        startSearchButton = AddToLayout(new Button());
        startSearchButton.Click += OnStartSearchClick;
        startSearchLabel = AddToLayout(new Label());

        usbPanel = AddPanel();
        usbDataGrid = AddToLayout(new DataGrid());
        SetUpGrid(usbDataGrid);
        usbDataGrid.BeginningEdit += CancelCellEdit;
        usbNameColumn = new DataGridTextColumn();
        usbNameColumn.Binding = new Binding("Device_name");
        usbDataGrid.Columns.Add(usbNameColumn);
        usbDescriptionColumn = new DataGridTextColumn();
        usbDescriptionColumn.Binding = new Binding("Description");
        usbDataGrid.Columns.Add(usbDescriptionColumn);
        usbInstallDateColumn = new DataGridTextColumn();
        usbInstallDateColumn.Binding = new Binding("Created_date");
        usbDataGrid.Columns.Add(usbInstallDateColumn);
        usbDisconnectDateColumn = new DataGridTextColumn();
        usbDisconnectDateColumn.Binding = new Binding("Last_plug_unplug_date");
        usbDataGrid.Columns.Add(usbDisconnectDateColumn);
        layoutPanel = headerBar;
        categoryLabel = AddToLayout(new Label());

        menuSeparator = AddToLayout(new Rectangle());
        exitButton = AddToLayout(new Button());
        exitButton.Content = "✕";
        exitButton.Click += OnExitClick;
        minimizeButton = AddToLayout(new Button());
        minimizeButton.Content = "—";
        minimizeButton.Click += OnMinimizeClick;
        languageButton = AddToLayout(new Button());
        languageButton.Content = "🌐";
        languageButton.Click += OpenLanguageDialog;
        settingsButton = AddToLayout(new Button());
        settingsButton.Content = "⚙";
        settingsButton.Click += OpenSettingsDialog;
        dropdownButton = AddToLayout(new Button());
        dropdownButton.Click += ToggleDropdownPanel;
        enabledIcon = AddToLayout(new Image());
        disabledIcon = AddToLayout(new Image());
        loadingIcon = AddToLayout(new Image());
        soundButton = AddToLayout(new Button());
        soundButton.Content = "♪";
        soundButton.Click += ToggleSoundIcon;
        soundIcon = AddToLayout(new Image());
        soundIcon.Source = new BitmapImage(new Uri("pack://application:,,,/sound_plus.png"));

        menuSeparator2 = AddToLayout(new Rectangle());
        versionText = AddToLayout(new TextBlock());
        statusText = AddToLayout(new TextBlock());
        menuLabel = AddToLayout(new Label());
        softTabIcon = AddToLayout(new Image());
        softTabIcon.MouseLeftButtonDown += ShowSoftGrid;
        registryTabIcon = AddToLayout(new Image());
        registryTabIcon.MouseLeftButtonDown += ShowRegistryGrid;
        otherTabIcon = AddToLayout(new Image());
        otherTabIcon.MouseLeftButtonDown += ShowOtherGrid;
        softTabLabel = AddToLayout(new Label());
        softTabLabel.MouseLeftButtonDown += ShowSoftGrid;
        registryTabLabel = AddToLayout(new Label());
        registryTabLabel.MouseLeftButtonDown += ShowRegistryGrid;
        otherTabLabel = AddToLayout(new Label());
        otherTabLabel.MouseLeftButtonDown += ShowOtherGrid;
        steamTabLabel = AddToLayout(new Label());
        steamTabLabel.MouseLeftButtonDown += ShowSteamGrid;
        steamTabIcon = AddToLayout(new Image());
        steamTabIcon.MouseLeftButtonDown += ShowSteamGrid;

        findTabBorder = AddToLayout(new Border());
        findTabBorder.MouseLeftButtonDown += OnFindGridClick;
        findTabRectangle = AddToLayout(new Rectangle());
        findGridLabel = AddToLayout(new Label());
        findGridLabel.MouseLeftButtonDown += OnFindGridClick;
        findGridIcon = AddToLayout(new Image());
        findGridIcon.MouseLeftButtonDown += OnFindGridClick;
        findTabLabel = AddToLayout(new Label());
        findTabLabel.MouseLeftButtonDown += OnFindGridClick;
        findTabIcon = AddToLayout(new Image());
        findTabIcon.MouseLeftButtonDown += OnFindGridClick;

        usbTabBorder = AddToLayout(new Border());
        usbTabBorder.MouseLeftButtonDown += ShowUsbGrid;
        usbGridLabel = AddToLayout(new Label());
        usbGridLabel.MouseLeftButtonDown += ShowUsbGrid;
        usbGridIcon = AddToLayout(new Image());
        usbGridIcon.MouseLeftButtonDown += ShowUsbGrid;

        lastActivityTabBorder = AddToLayout(new Border());
        lastActivityTabBorder.MouseLeftButtonDown += ShowLastActivityGrid;
        lastActivityGridLabel = AddToLayout(new Label());
        lastActivityGridLabel.MouseLeftButtonDown += ShowLastActivityGrid;
        lastActivityGridIcon = AddToLayout(new Image());
        lastActivityGridIcon.MouseLeftButtonDown += ShowLastActivityGrid;

        softTabBorder = AddToLayout(new Border());
        softTabBorder.MouseLeftButtonDown += ShowSoftGrid;
        softGridIcon = AddToLayout(new Image());
        softGridIcon.MouseLeftButtonDown += ShowSoftGrid;
        softGridLabel = AddToLayout(new Label());
        softGridLabel.MouseLeftButtonDown += ShowSoftGrid;

        registryTabBorder = AddToLayout(new Border());
        registryTabBorder.MouseLeftButtonDown += ShowRegistryGrid;
        AddToLayout(new Rectangle()).MouseLeftButtonDown += ShowRegistryGrid;
        UIElement registryTabRectangle = lastAdded;
        registryGridLabel = AddToLayout(new Label());
        registryGridLabel.MouseLeftButtonDown += ShowRegistryGrid;
        registryGridIcon = AddToLayout(new Image());
        registryGridIcon.MouseLeftButtonDown += ShowRegistryGrid;

        steamTabBorder = AddToLayout(new Border());
        steamTabBorder.MouseLeftButtonDown += ShowSteamGrid;
        AddToLayout(new Rectangle()).MouseLeftButtonDown += ShowSteamGrid;
        UIElement steamTabRectangle = lastAdded;
        steamGridLabel = AddToLayout(new Label());
        steamGridLabel.MouseLeftButtonDown += ShowSteamGrid;
        steamGridIcon = AddToLayout(new Image());
        steamGridIcon.MouseLeftButtonDown += ShowSteamGrid;

        otherTabBorder = AddToLayout(new Border());
        otherTabBorder.MouseLeftButtonDown += ShowOtherGrid;
        AddToLayout(new Rectangle()).MouseLeftButtonDown += ShowOtherGrid;
        UIElement otherTabRectangle = lastAdded;
        otherGridLabel = AddToLayout(new Label());
        otherGridLabel.MouseLeftButtonDown += ShowOtherGrid;
        otherGridIcon = AddToLayout(new Image());
        otherGridIcon.MouseLeftButtonDown += ShowOtherGrid;

        usbTabLabel = AddToLayout(new Label());
        usbTabLabel.MouseLeftButtonDown += ShowUsbGrid;
        usbTabIcon = AddToLayout(new Image());
        usbTabIcon.MouseLeftButtonDown += ShowUsbGrid;
        lastActivityTabLabel = AddToLayout(new Label());
        lastActivityTabLabel.MouseLeftButtonDown += ShowLastActivityGrid;
        lastActivityTabIcon = AddToLayout(new Image());
        lastActivityTabIcon.MouseLeftButtonDown += ShowLastActivityGrid;

        banner1Rectangle = AddToLayout(new Rectangle());
        banner1Rectangle.Width = 240;
        banner1Rectangle.Height = 60;
        headerLabel1 = AddToLayout(new Label());
        headerLabel2 = AddToLayout(new Label());
        banner1TopText = AddToLayout(new TextBlock());
        banner1LinkLabel = AddToLayout(new Label());
        banner1LinkLabel.MouseLeftButtonDown += OpenBanner1Link;
        AddToLayout(new Image()).MouseLeftButtonDown += OpenBanner1Link;
        banner2LinkLabel = AddToLayout(new Label());
        banner2LinkLabel.MouseLeftButtonDown += OpenBanner2Link;
        AddToLayout(new Image()).MouseLeftButtonDown += OpenBanner2Link;
        headerImage = AddToLayout(new Image());
        banner2Rectangle = AddToLayout(new Rectangle());
        banner2Rectangle.Width = 240;
        banner2Rectangle.Height = 60;
        banner2TopText = AddToLayout(new TextBlock());
        banner2BottomText = AddToLayout(new TextBlock());
        busyIndicator = AddToLayout(new Image());
        busyIndicator.MouseLeftButtonDown += OnHeaderMouseDrag;

        // The dropdown lies over the panels' row at its right side.
        layoutPanel = rootGrid;
        dropdownPanel = AddToLayout(new Grid());
        Grid.SetRow(dropdownPanel, 1);
        dropdownPanel.Width = 360;
        dropdownPanel.HorizontalAlignment = HorizontalAlignment.Right;
        dropdownPanel.VerticalAlignment = VerticalAlignment.Top;
        dropdownPanel.Background = SystemColors.ControlBrush;
        Inside(dropdownPanel, new StackPanel());
        nothingFoundLabel = AddToLayout(new Label());
        nothingFoundLabel.MouseLeftButtonDown += OpenBanner2Link;
        autoDetectLabel = AddToLayout(new Label());
        closeDropdownButton = AddToLayout(new Button());
        closeDropdownButton.Content = "✕";
        closeDropdownButton.HorizontalAlignment = HorizontalAlignment.Right;
        closeDropdownButton.Click += HideDropdownPanel;
        autoDetectScrollViewer = AddToLayout(new ScrollViewer());
        autoDetectScrollViewer.Height = 420;
        autoDetectScrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
        autoDetectList = AddToLayout(new ListView());
        layoutPanel.Children.Remove(autoDetectList);
        autoDetectScrollViewer.Content = autoDetectList;
        autoDetectList.ItemTemplate = Template(AutoDetectEntry);
        autoDetectList.Height = 0;
        // The fix button of a row selects that row, which FixSelectedDetection reads.
        autoDetectList.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler((sender, e) =>
        {
            autoDetectList.SelectedItem = ((FrameworkElement)e.OriginalSource).DataContext;
            FixSelectedDetection();
        }));

        // Each tab: the unselected icon and label, then the selected tab's border and its elements.
        AddTab(findTabIcon, findTabLabel, findTabBorder, findTabRectangle, findGridLabel, findGridIcon);
        AddTab(usbTabIcon, usbTabLabel, usbTabBorder, usbGridLabel, usbGridIcon);
        AddTab(lastActivityTabIcon, lastActivityTabLabel, lastActivityTabBorder, lastActivityGridLabel, lastActivityGridIcon);
        AddTab(softTabIcon, softTabLabel, softTabBorder, softGridIcon, softGridLabel);
        AddTab(registryTabIcon, registryTabLabel, registryTabBorder, registryTabRectangle, registryGridLabel, registryGridIcon);
        AddTab(steamTabIcon, steamTabLabel, steamTabBorder, steamTabRectangle, steamGridLabel, steamGridIcon);
        AddTab(otherTabIcon, otherTabLabel, otherTabBorder, otherTabRectangle, otherGridLabel, otherGridIcon);

        // Start state: the Find panel and its tab; nothing of a search, an analysis or a dialog yet.
        foreach (UIElement hidden in new UIElement[] { usbPanel, filesGrid, softGrid, registryPanel, otherGrid, steamGrid, dropdownPanel, usbTabBorder, lastActivityTabBorder, softTabBorder, registryTabBorder, steamTabBorder, otherTabBorder, findTabLabel, findTabIcon, searchProgressPanel, filterGrid, filesProgressGrid, busyIndicator })
        {
            hidden.Visibility = Visibility.Hidden;
        }
    }
}
