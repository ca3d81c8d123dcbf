using System.Windows;
using System.Windows.Controls;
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
        return element;
    }

    /// <summary>
    /// Adds a panel of the window to the root grid; the elements added after it go into it, so that
    /// switching panels shows and hides them together.
    /// </summary>
    private Grid AddPanel()
    {
        layoutPanel = null;
        layoutPanel = AddToLayout(new Grid());
        return (Grid)layoutPanel;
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

        logoImage = AddToLayout(new Image());
        logoImage.MouseLeftButtonDown += OnHeaderMouseDrag;
        logoRectangle = AddToLayout(new Rectangle());
        checkIdLabel = AddToLayout(new Label());

        mainGrid = AddPanel();

        AddToLayout(new Button()).Click += OpenBrowserDownloadsView;
        AddToLayout(new Button()).Click += OpenEverything;
        AddToLayout(new Button()).Click += OpenBrowsingHistoryView;
        browsersFilesLabel = AddToLayout(new Label());
        analysFilesLabel = AddToLayout(new Label());
        AddToLayout(new Button()).Click += OpenShellbagAnalyzer;
        AddToLayout(new Button()).Click += OpenSystemInformer;
        gameProcessLabel = AddToLayout(new Label());
        AddToLayout(new Button()).Click += OpenOpenedFilesView;
        AddToLayout(new Button()).Click += OpenUserAssistView;
        AddToLayout(new Button()).Click += OpenExecutedProgramsList;
        AddToLayout(new Button()).Click += OpenLastActivityView;
        AddToLayout(new Button()).Click += OpenRegistryFinder;
        registryAnalysisLabel = AddToLayout(new Label());

        filesGrid = AddPanel();
        filesDataGrid = AddToLayout(new DataGrid());
        filesDataGrid.BeginningEdit += CancelCellEdit;
        filesDataGrid.MouseDoubleClick += OpenSelectedFileLocation;
        filesNameColumn = new DataGridTextColumn();
        filesDataGrid.Columns.Add(filesNameColumn);
        filesPathColumn = new DataGridTextColumn();
        filesDataGrid.Columns.Add(filesPathColumn);
        filesDateColumn = new DataGridTemplateColumn();
        filesDataGrid.Columns.Add(filesDateColumn);

        filterGrid = AddToLayout(new Grid());
        AddToLayout(new Image()).MouseLeftButtonDown += ShowRegistryGrid;
        fastFilterLabel = AddToLayout(new Label());
        filterCheckBox = AddToLayout(new CheckBox());
        filterCheckBox.Checked += SetFilterAhk;
        searchInTableBox = AddToLayout(new TextBox());
        searchInTableBox.GotFocus += ClearSearchText;
        useRegularCheckBox = AddToLayout(new CheckBox());
        useRegularCheckBox.Unchecked += OnOptionCheckedChanged;
        useRegularCheckBox.Checked += OnOptionCheckedChanged;
        usbCheckBox = AddToLayout(new CheckBox());
        usbCheckBox.Click += SetFilterAmc;
        lastActivityCheckBox = AddToLayout(new CheckBox());
        lastActivityCheckBox.Click += SetFilterExe;
        executedProgramsCheckBox = AddToLayout(new CheckBox());
        executedProgramsCheckBox.Click += SetFilterRar;
        shellBagsCheckBox = AddToLayout(new CheckBox());
        shellBagsCheckBox.Click += SetFilterZip;
        jumpListsCheckBox = AddToLayout(new CheckBox());
        jumpListsCheckBox.Click += SetFilterCs2;

        AddToLayout(new Button()).Click += HandleAsyncClick;
        resetFilterLabel = AddToLayout(new Label());
        AddToLayout(new Button()).Click += RunSearchFromTextBox;
        AddToLayout(new Button()).Click += ExportLastActivity;
        exportTableLabel = AddToLayout(new Label());
        filesImage1 = AddToLayout(new Image());
        filesImage2 = AddToLayout(new Image());
        startLastActivityButton = AddToLayout(new Button());
        startLastActivityButton.Click += OnLoadedAsync;
        startLastActivityLabel = AddToLayout(new Label());

        filesProgressGrid = AddToLayout(new Grid());
        filesProgressLabel = AddToLayout(new Label());
        filesProgressBar = AddToLayout(new ProgressBar());
        filesProgressValueLabel = AddToLayout(new Label());

        filesSeparator = AddToLayout(new Rectangle());
        backButton = AddToLayout(new Button());
        backButton.Click += GoToPreviousPage;
        filesPageInfoLabel = AddToLayout(new Label());
        nextButton = AddToLayout(new Button());
        nextButton.Click += GoToNextPage;
        firstPageButton = AddToLayout(new Button());
        firstPageButton.Click += GoToPage1;
        pageButton1 = AddToLayout(new Button());
        pageButton1.Click += GoToPage2;
        pageButton2 = AddToLayout(new Button());
        pageButton2.Click += GoToPage3;
        pageButton3 = AddToLayout(new Button());
        pageButton3.Click += GoToPage4;
        pageButton4 = AddToLayout(new Button());
        pageButton4.Click += GoToPage5;
        pageButton5 = AddToLayout(new Button());
        pageButton5.Click += GoToPreviousPage;
        pageLabel = AddToLayout(new Label());
        toEndButton = AddToLayout(new Button());
        toEndButton.Click += GoToLastPage;
        filesCountLabel = AddToLayout(new Label());
        filesCountImage = AddToLayout(new Image());

        steamGrid = AddPanel();
        currentAccountLabel = AddToLayout(new Label());
        otherAccountsLabel = AddToLayout(new Label());
        currentAccountGrid = AddToLayout(new Grid());
        otherAccountsGrid = AddToLayout(new Grid());
        steamAccountsList = AddToLayout(new ListView());
        steamAccountsList.MouseDoubleClick += OpenSteamProfile;
        steamAccountsList.MouseRightButtonUp += CopySteamIdToClipboard;

        steamSeparator1 = AddToLayout(new Rectangle());
        steamNameText = AddToLayout(new TextBlock());
        steamLabel1 = AddToLayout(new Label());
        AddToLayout(new Image()).MouseLeftButtonDown += CopyUserSidToClipboard;
        steamLabel2 = AddToLayout(new Label());
        steamIdText = AddToLayout(new TextBlock());
        steamLabel3 = AddToLayout(new Label());
        steamLabel4 = AddToLayout(new Label());
        steamLabel5 = AddToLayout(new Label());
        AddToLayout(new Button()).Click += ExportAccounts;
        exportAccountLabel = AddToLayout(new Label());
        AddToLayout(new Button()).Click += RunWithBusyIndicator;
        checkSteamLabel = AddToLayout(new Label());
        AddToLayout(new Button()).Click += CheckIpAddress;
        checkIpLabel = AddToLayout(new Label());
        steamSeparator2 = AddToLayout(new Rectangle());
        steamLabel6 = AddToLayout(new Label());
        AddToLayout(new Image()).MouseLeftButtonDown += CopyIpAddress;
        hostGrid = AddPanel();

        AddToLayout(new Button()).Click += ToggleOnScreenKeyboard;
        emulateClicks3Label = AddToLayout(new Label());
        AddToLayout(new Button()).Click += ShowGameDialog;
        emulateClicks2Label = AddToLayout(new Label());
        openSystemAppsLabel = AddToLayout(new Label());
        openSystemAppsButton = AddToLayout(new Button());
        openSystemAppsButton.Click += OpenNvidiaSettings;
        openNvidiaLabel = AddToLayout(new Label());
        AddToLayout(new Button()).Click += OpenDataUsageSettings;
        dataUsageLabel = AddToLayout(new Label());
        AddToLayout(new Button()).Click += OpenServicesConsole;
        servicesLabel = AddToLayout(new Label());
        detectMacrosLabel = AddToLayout(new Label());
        emulateClicksLabel = AddToLayout(new Label());
        detectMacrosButton = AddToLayout(new Button());
        detectMacrosButton.Click += OpenMouseSoftware;
        AddToLayout(new Button()).Click += ShowOptionsDialog;
        detectMacros3Label = AddToLayout(new Label());
        macrosLabel1 = AddToLayout(new Label());
        gameStatusLabel = AddToLayout(new Label());

        macrosLabel2 = AddToLayout(new Label());
        macrosLabel3 = AddToLayout(new Label());
        macrosLabel4 = AddToLayout(new Label());
        macrosLabel5 = AddToLayout(new Label());
        macrosLabel6 = AddToLayout(new Label());
        macrosLabel7 = AddToLayout(new Label());
        macrosLabel8 = AddToLayout(new Label());
        macrosLabel9 = AddToLayout(new Label());
        macrosLabel10 = AddToLayout(new Label());
        macrosImage = AddToLayout(new Image());
        macrosLabel11 = AddToLayout(new Label());

        registryPanel = AddPanel();
        registryGrid = AddToLayout(new DataGrid());
        registryGrid.BeginningEdit += CancelCellEdit;
        registryGrid.MouseDoubleClick += OpenSelectedRegistryPath;
        registryNameColumn = new DataGridTemplateColumn();
        registryGrid.Columns.Add(registryNameColumn);
        registryPathColumn = new DataGridTextColumn();
        registryGrid.Columns.Add(registryPathColumn);
        registryImage = AddToLayout(new Image());
        startRegistryButton = AddToLayout(new Button());
        startRegistryButton.Click += RunCheckAsync;
        startRegistryLabel = AddToLayout(new Label());

        registryProgressGrid = AddToLayout(new Grid());
        registryProgressLabel = AddToLayout(new Label());
        registryProgressBar = AddToLayout(new ProgressBar());
        registryProgressValueLabel = AddToLayout(new Label());

        resultsPanel = AddPanel();
        resultsGrid = AddToLayout(new DataGrid());
        resultsGrid.BeginningEdit += CancelCellEdit;
        resultsGrid.MouseDoubleClick += OnFileRowDoubleClick;
        resultsNameColumn = new DataGridTextColumn();
        resultsGrid.Columns.Add(resultsNameColumn);
        resultsIdColumn = new DataGridTemplateColumn();
        resultsGrid.Columns.Add(resultsIdColumn);
        resultsSizeColumn = new DataGridTextColumn();
        resultsGrid.Columns.Add(resultsSizeColumn);
        resultsChangedColumn = new DataGridTextColumn();
        resultsGrid.Columns.Add(resultsChangedColumn);
        resultsLastAccessColumn = new DataGridTextColumn();
        resultsGrid.Columns.Add(resultsLastAccessColumn);
        exportingLabel = AddToLayout(new Label());

        searchIdlePanel = AddToLayout(new Grid());
        cancelButton = AddToLayout(new Button());
        cancelButton.Click += HandleSearchCompletedUi;
        stopSearchLabel = AddToLayout(new Label());
        progressBarLeft = AddToLayout(new Rectangle());
        progressBarRight = AddToLayout(new Rectangle());
        elapsedLabel = AddToLayout(new Label());
        counterLabel = AddToLayout(new Label());
        spinnerImage = AddToLayout(new Image());
        doneImage = AddToLayout(new Image());
        doneImage.MouseLeftButtonDown += HandleSearchCompletedUi;
        openFolderButton = AddToLayout(new Button());
        openFolderButton.Click += ResetSearch;
        restartLabel = AddToLayout(new Label());
        checkImage = AddToLayout(new Image());
        pauseButton = AddToLayout(new Button());
        pauseButton.Click += OnHomeClick;
        startSearchLabel = AddToLayout(new Label());

        usbPanel = AddPanel();
        summaryGrid = AddToLayout(new DataGrid());
        summaryGrid.BeginningEdit += CancelCellEdit;
        usbNameColumn = new DataGridTextColumn();
        summaryGrid.Columns.Add(usbNameColumn);
        usbDescriptionColumn = new DataGridTextColumn();
        summaryGrid.Columns.Add(usbDescriptionColumn);
        usbInstallDateColumn = new DataGridTextColumn();
        summaryGrid.Columns.Add(usbInstallDateColumn);
        usbDisconnectDateColumn = new DataGridTextColumn();
        summaryGrid.Columns.Add(usbDisconnectDateColumn);
        layoutPanel = null;
        categoryLabel = AddToLayout(new Label());

        menuSeparator = AddToLayout(new Rectangle());
        menuButton1 = AddToLayout(new Button());
        menuButton1.Click += OnExitClick;
        menuButton2 = AddToLayout(new Button());
        menuButton2.Click += OnMinimizeClick;
        menuButton3 = AddToLayout(new Button());
        menuButton3.Click += OpenLanguageDialog;
        menuButton4 = AddToLayout(new Button());
        menuButton4.Click += OpenSettingsDialog;
        menuButton5 = AddToLayout(new Button());
        menuButton5.Click += ToggleDropdownPanel;
        enabledIcon = AddToLayout(new Image());
        disabledIcon = AddToLayout(new Image());
        loadingIcon = AddToLayout(new Image());
        soundButton = AddToLayout(new Button());
        soundButton.Click += ToggleSoundIcon;
        soundIcon = AddToLayout(new Image());

        menuSeparator2 = AddToLayout(new Rectangle());
        versionText = AddToLayout(new TextBlock());
        statusText = AddToLayout(new TextBlock());
        menuLabel = AddToLayout(new Label());
        otherIcon1 = AddToLayout(new Image());
        otherIcon1.MouseLeftButtonDown += ShowSoftGrid;
        detailIcon = AddToLayout(new Image());
        detailIcon.MouseLeftButtonDown += ShowRegistryGrid;
        secondaryIcon = AddToLayout(new Image());
        secondaryIcon.MouseLeftButtonDown += ShowCategoryView;
        detailLabel1 = AddToLayout(new Label());
        detailLabel1.MouseLeftButtonDown += ShowSoftGrid;
        detailLabel2 = AddToLayout(new Label());
        detailLabel2.MouseLeftButtonDown += ShowRegistryGrid;
        detailLabel3 = AddToLayout(new Label());
        detailLabel3.MouseLeftButtonDown += ShowCategoryView;
        footerLabel = AddToLayout(new Label());
        footerLabel.MouseLeftButtonDown += ShowSteamGrid;
        footerIcon = AddToLayout(new Image());
        footerIcon.MouseLeftButtonDown += ShowSteamGrid;

        categoryBorder = AddToLayout(new Border());
        categoryBorder.MouseLeftButtonDown += OnFindGridClick;
        menuSeparator3 = AddToLayout(new Rectangle());
        findGridLabel = AddToLayout(new Label());
        findGridLabel.MouseLeftButtonDown += OnFindGridClick;
        findGridIcon = AddToLayout(new Image());
        findGridIcon.MouseLeftButtonDown += OnFindGridClick;
        infoLabel = AddToLayout(new Label());
        infoLabel.MouseLeftButtonDown += OnFindGridClick;
        infoIcon = AddToLayout(new Image());
        infoIcon.MouseLeftButtonDown += OnFindGridClick;

        panelBorder = AddToLayout(new Border());
        panelBorder.MouseLeftButtonDown += ShowUsbGrid;
        usbGridLabel = AddToLayout(new Label());
        usbGridLabel.MouseLeftButtonDown += ShowUsbGrid;
        usbGridIcon = AddToLayout(new Image());
        usbGridIcon.MouseLeftButtonDown += ShowUsbGrid;

        statusBorder = AddToLayout(new Border());
        statusBorder.MouseLeftButtonDown += ShowLastActivityGrid;
        lastActivityGridLabel = AddToLayout(new Label());
        lastActivityGridLabel.MouseLeftButtonDown += ShowLastActivityGrid;
        lastActivityGridIcon = AddToLayout(new Image());
        lastActivityGridIcon.MouseLeftButtonDown += ShowLastActivityGrid;

        actionBorder = AddToLayout(new Border());
        actionBorder.MouseLeftButtonDown += ShowSoftGrid;
        softGridIcon = AddToLayout(new Image());
        softGridIcon.MouseLeftButtonDown += ShowSoftGrid;
        softGridLabel = AddToLayout(new Label());
        softGridLabel.MouseLeftButtonDown += ShowSoftGrid;

        detailBorder = AddToLayout(new Border());
        detailBorder.MouseLeftButtonDown += ShowRegistryGrid;
        AddToLayout(new Rectangle()).MouseLeftButtonDown += ShowRegistryGrid;
        registryGridLabel = AddToLayout(new Label());
        registryGridLabel.MouseLeftButtonDown += ShowRegistryGrid;
        registryGridIcon = AddToLayout(new Image());
        registryGridIcon.MouseLeftButtonDown += ShowRegistryGrid;

        footerBorder = AddToLayout(new Border());
        footerBorder.MouseLeftButtonDown += ShowSteamGrid;
        AddToLayout(new Rectangle()).MouseLeftButtonDown += ShowSteamGrid;
        steamGridLabel = AddToLayout(new Label());
        steamGridLabel.MouseLeftButtonDown += ShowSteamGrid;
        steamGridIcon = AddToLayout(new Image());
        steamGridIcon.MouseLeftButtonDown += ShowSteamGrid;

        pathBorder = AddToLayout(new Border());
        pathBorder.MouseLeftButtonDown += ShowSteamGrid;
        AddToLayout(new Rectangle()).MouseLeftButtonDown += ShowSteamGrid;
        otherGridLabel = AddToLayout(new Label());
        otherGridLabel.MouseLeftButtonDown += ShowSteamGrid;
        otherGridIcon = AddToLayout(new Image());
        otherGridIcon.MouseLeftButtonDown += ShowSteamGrid;

        titleLabel = AddToLayout(new Label());
        titleLabel.MouseLeftButtonDown += ShowUsbGrid;
        titleIcon = AddToLayout(new Image());
        titleIcon.MouseLeftButtonDown += ShowUsbGrid;
        subtitleLabel = AddToLayout(new Label());
        subtitleLabel.MouseLeftButtonDown += ShowLastActivityGrid;
        subtitleIcon = AddToLayout(new Image());
        subtitleIcon.MouseLeftButtonDown += ShowLastActivityGrid;

        headerSeparator = AddToLayout(new Rectangle());
        headerLabel1 = AddToLayout(new Label());
        headerLabel2 = AddToLayout(new Label());
        headerText = AddToLayout(new TextBlock());
        headerLabel3 = AddToLayout(new Label());
        headerLabel3.MouseLeftButtonDown += OpenBanner1Link;
        AddToLayout(new Image()).MouseLeftButtonDown += OpenBanner1Link;
        headerLabel4 = AddToLayout(new Label());
        headerLabel4.MouseLeftButtonDown += OpenBanner2Link;
        AddToLayout(new Image()).MouseLeftButtonDown += OpenBanner2Link;
        headerImage = AddToLayout(new Image());
        banner2Rectangle = AddToLayout(new Rectangle());
        banner2TopText = AddToLayout(new TextBlock());
        banner2BottomText = AddToLayout(new TextBlock());
        busyIndicator = AddToLayout(new Image());
        busyIndicator.MouseLeftButtonDown += OnHeaderMouseDrag;

        dropdownPanel = AddToLayout(new Grid());
        nothingFoundLabel = AddToLayout(new Label());
        nothingFoundLabel.MouseLeftButtonDown += OpenBanner2Link;
        autoDetectLabel = AddToLayout(new Label());
        autoDetectButton = AddToLayout(new Button());
        autoDetectButton.Click += ShowDropdownPanel;
        autoDetectScrollViewer = AddToLayout(new ScrollViewer());
        autoDetectList = AddToLayout(new ListView());
        autoDetectList.MouseDoubleClick += (sender, e) => FixSelectedDetection();
    }
}
