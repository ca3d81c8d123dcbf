using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

public partial class MainWindow : Window
{
    /// <summary>
    /// Set to this during InitializeComponent and null before it runs.
    /// </summary>
    internal MainWindow rootWindow;
    internal Image logoImage;
    internal Grid mainGrid;
    internal Label browsersFilesLabel;
    internal Label analysFilesLabel;
    internal Label gameProcessLabel;
    internal Label registryAnalysisLabel;
    internal Grid filesGrid;
    internal DataGrid filesDataGrid;
    /// <summary>
    /// Columns are added to their DataGrid's Columns, not through AddToLayout, because a
    /// DataGridColumn is not a UIElement.
    /// </summary>
    internal DataGridTextColumn filesNameColumn;
    internal DataGridTextColumn filesPathColumn;
    internal DataGridTemplateColumn filesDateColumn;
    internal Grid filterGrid;
    internal Label fastFilterLabel;
    /// <summary>
    /// Only Checked is handled here, so unchecking runs no handler.
    /// </summary>
    internal CheckBox filterCheckBox;
    internal TextBox searchInTableBox;
    internal CheckBox useRegularCheckBox;
    /// <summary>
    /// These five use Click, which fires on both check and uncheck; each calls its own SetFilter
    /// handler, whose name does not follow the box's field name.
    /// </summary>
    internal CheckBox usbCheckBox;
    internal CheckBox lastActivityCheckBox;
    internal CheckBox executedProgramsCheckBox;
    internal CheckBox shellBagsCheckBox;
    internal CheckBox jumpListsCheckBox;
    internal Label asyncLabel;
    internal Label exportActivityLabel;
    internal Image exportActivityIcon;
    internal Image loadedIcon;
    internal Button loadButton;
    internal Label loadLabel;
    internal Grid progressGrid;
    internal Label progressLabel;
    internal ProgressBar progressBar;
    internal Label progressPercentLabel;
    internal Rectangle pagerRectangle;
    internal Button previousPageButton;
    internal Label previousPageLabel;
    internal Button nextPageButton;
    internal Button page1Button;
    internal Button page2Button;
    internal Button page3Button;
    internal Button page4Button;
    internal Button page5Button;
    /// <summary>
    /// Runs the same GoToPreviousPage handler as previousPageButton.
    /// </summary>
    internal Button previousPageButton2;
    internal Label pageLabel;
    internal Button lastPageButton;
    internal Label lastPageLabel;
    internal Image pagerIcon;
    internal Grid logGrid;
    internal Label logTitleLabel;
    internal Label logSubtitleLabel;
    internal Grid logHeaderGrid;
    internal Grid logListGrid;
    internal ListView logListView;
    internal Rectangle userRectangle;
    internal TextBlock userNameText;
    internal Label userSidLabel;
    internal Label userSidValueLabel;
    internal TextBlock machineNameText;
    internal Label osLabel;
    internal Label osValueLabel;
    internal Label accountsLabel;
    internal Label exportAccountsLabel;
    internal Label busyActionLabel;
    internal Label checkIpLabel;
    internal Rectangle ipRectangle;
    internal Label ipAddressLabel;
    internal Grid hostGrid;
    internal Label keyboardLabel;
    internal Label gameDialogLabel;
    internal Label gameLabel;
    internal Button nvidiaButton;
    internal Label nvidiaLabel;
    internal Label dataUsageLabel;
    internal Label servicesLabel;
    internal Label toolsLabel;
    internal Label mouseLabel;
    internal Button mouseSoftwareButton;
    internal Label optionsLabel;
    internal Label gameTitleLabel;
    internal Label gameStatusLabel;
    internal Label systemInfoLabel1;
    internal Label systemInfoLabel2;
    internal Label systemInfoLabel3;
    internal Label systemInfoLabel4;
    internal Label systemInfoLabel5;
    internal Label systemInfoLabel6;
    internal Label systemInfoLabel7;
    internal Label systemInfoLabel8;
    internal Label systemInfoLabel9;
    internal Image systemInfoIcon;
    internal Label systemInfoLabel10;
    internal Grid registryPanel;
    internal DataGrid registryGrid;
    internal DataGridTemplateColumn registryIconColumn;
    internal DataGridTextColumn registryPathColumn;
    internal Image registryIcon;
    internal Button runCheckButton;
    internal Label runCheckLabel;
    internal Grid checkProgressGrid;
    internal Label checkProgressLabel;
    internal ProgressBar checkProgressBar;
    internal Label checkProgressPercentLabel;
    internal Grid resultsPanel;
    internal DataGrid resultsGrid;
    internal DataGridTextColumn resultsNameColumn;
    internal DataGridTemplateColumn resultsIconColumn;
    internal DataGridTextColumn resultsPathColumn;
    internal DataGridTextColumn resultsDateColumn;
    internal DataGridTextColumn resultsSizeColumn;
    internal Label exportingLabel;
    internal Grid searchIdlePanel;
    /// <summary>
    /// Its click runs HandleSearchCompletedUi, the same handler as a click on doneImage.
    /// </summary>
    internal Button cancelButton;
    internal Label cancelLabel;
    internal Rectangle progressBarLeft;
    internal Rectangle progressBarRight;
    internal Label elapsedLabel;
    internal Label counterLabel;
    internal Image spinnerImage;
    internal Image doneImage;
    /// <summary>
    /// Its click runs ResetSearch.
    /// </summary>
    internal Button openFolderButton;
    internal Label openFolderLabel;
    internal Image checkImage;
    /// <summary>
    /// Its click runs OnHomeClick.
    /// </summary>
    internal Button pauseButton;
    internal Label pauseLabel;
    internal Grid summaryPanel;
    internal DataGrid summaryGrid;
    internal DataGridTextColumn summaryNameColumn;
    internal DataGridTextColumn summaryValueColumn;
    internal DataGridTextColumn summaryDateColumn;
    internal DataGridTextColumn summaryStatusColumn;
    internal Label categoryLabel;
    internal Rectangle titleBarRectangle;
    internal Button exitButton;
    internal Button minimizeButton;
    internal Button languageButton;
    internal Button settingsButton;
    internal Button dropdownButton;
    /// <summary>
    /// enabledIcon, disabledIcon and loadingIcon have no handlers attached here.
    /// </summary>
    internal Image enabledIcon;
    internal Image disabledIcon;
    internal Image loadingIcon;
    internal Button soundButton;
    internal Image soundIcon;
    internal Rectangle menuRectangle;
    internal TextBlock menuTitleText;
    internal TextBlock menuSubtitleText;
    internal Label menuLabel;
    internal Image otherIcon1;
    internal Image detailIcon;
    internal Image secondaryIcon;
    internal Label detailLabel1;
    internal Label detailLabel2;
    internal Label detailLabel3;
    internal Label footerLabel;
    internal Image footerIcon;
    internal Border categoryBorder;
    internal Rectangle categoryRectangle;
    internal Label findLabel;
    internal Image findIcon;
    internal Label infoLabel;
    internal Image infoIcon;
    internal Border panelBorder;
    internal Label usbLabel;
    internal Image usbIcon;
    internal Border statusBorder;
    internal Label lastActivityLabel;
    internal Image lastActivityIcon;
    internal Border actionBorder;
    internal Image softIcon;
    internal Label softLabel;
    internal Border detailBorder;
    internal Label registryLabel;
    internal Image registryMenuIcon;
    internal Border footerBorder;
    internal Label steamLabel;
    internal Image steamIcon;
    internal Border pathBorder;
    internal Label steamAccountsLabel;
    internal Image steamAccountsIcon;
    internal Label titleLabel;
    internal Image titleIcon;
    internal Label subtitleLabel;
    internal Image subtitleIcon;
    internal Rectangle bannerRectangle;
    internal Label bannerTitleLabel;
    internal Label bannerSubtitleLabel;
    internal TextBlock bannerText;
    internal Label banner1Label;
    internal Label banner2Label;
    internal Image bannerImage;
    internal Image busyIndicator;
    internal Grid dropdownPanel;
    internal Label banner2LinkLabel;
    internal Label dropdownTitleLabel;
    internal Button showDropdownButton;
    internal ScrollViewer dropdownScrollViewer;
    internal ListView dropdownListView;

    /// <summary>
    /// Guards against a second call, which would otherwise rebuild the grid and attach every event
    /// handler twice.
    /// </summary>
    private bool isInitialized;

    /// <summary>
    /// Every element goes into the single mainGrid and is returned so the caller can store it or
    /// attach a handler in the same expression.
    /// </summary>
    private T AddToLayout<T>(T element) where T : UIElement
    {
        // Children are drawn in insertion order, so an element added later covers an earlier one
        // that overlaps it.
        mainGrid.Children.Add(element);
        return element;
    }

    /// <summary>
    /// Builds the whole window in code and wires every handler. mainGrid must be created and set as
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

        mainGrid = new Grid();
        Content = mainGrid;

        logoImage = AddToLayout(new Image());
        logoImage.MouseLeftButtonDown += OnHeaderMouseDrag;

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

        filesGrid = AddToLayout(new Grid());
        filesDataGrid = AddToLayout(new DataGrid());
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
        asyncLabel = AddToLayout(new Label());
        AddToLayout(new Button()).Click += RunSearchFromTextBox;
        AddToLayout(new Button()).Click += ExportLastActivity;
        exportActivityLabel = AddToLayout(new Label());
        exportActivityIcon = AddToLayout(new Image());
        loadedIcon = AddToLayout(new Image());
        loadButton = AddToLayout(new Button());
        loadButton.Click += OnLoadedAsync;
        loadLabel = AddToLayout(new Label());

        progressGrid = AddToLayout(new Grid());
        progressLabel = AddToLayout(new Label());
        progressBar = AddToLayout(new ProgressBar());
        progressPercentLabel = AddToLayout(new Label());

        pagerRectangle = AddToLayout(new Rectangle());
        previousPageButton = AddToLayout(new Button());
        previousPageButton.Click += GoToPreviousPage;
        previousPageLabel = AddToLayout(new Label());
        nextPageButton = AddToLayout(new Button());
        nextPageButton.Click += GoToNextPage;
        page1Button = AddToLayout(new Button());
        page1Button.Click += GoToPage1;
        page2Button = AddToLayout(new Button());
        page2Button.Click += GoToPage2;
        page3Button = AddToLayout(new Button());
        page3Button.Click += GoToPage3;
        page4Button = AddToLayout(new Button());
        page4Button.Click += GoToPage4;
        page5Button = AddToLayout(new Button());
        page5Button.Click += GoToPage5;
        previousPageButton2 = AddToLayout(new Button());
        previousPageButton2.Click += GoToPreviousPage;
        pageLabel = AddToLayout(new Label());
        lastPageButton = AddToLayout(new Button());
        lastPageButton.Click += GoToLastPage;
        lastPageLabel = AddToLayout(new Label());
        pagerIcon = AddToLayout(new Image());

        logGrid = AddToLayout(new Grid());
        logTitleLabel = AddToLayout(new Label());
        logSubtitleLabel = AddToLayout(new Label());
        logHeaderGrid = AddToLayout(new Grid());
        logListGrid = AddToLayout(new Grid());
        logListView = AddToLayout(new ListView());

        userRectangle = AddToLayout(new Rectangle());
        userNameText = AddToLayout(new TextBlock());
        userSidLabel = AddToLayout(new Label());
        AddToLayout(new Image()).MouseLeftButtonDown += CopyUserSidToClipboard;
        userSidValueLabel = AddToLayout(new Label());
        machineNameText = AddToLayout(new TextBlock());
        osLabel = AddToLayout(new Label());
        osValueLabel = AddToLayout(new Label());
        accountsLabel = AddToLayout(new Label());
        AddToLayout(new Button()).Click += ExportAccounts;
        exportAccountsLabel = AddToLayout(new Label());
        AddToLayout(new Button()).Click += RunWithBusyIndicator;
        busyActionLabel = AddToLayout(new Label());
        AddToLayout(new Button()).Click += CheckIpAddress;
        checkIpLabel = AddToLayout(new Label());
        ipRectangle = AddToLayout(new Rectangle());
        ipAddressLabel = AddToLayout(new Label());
        AddToLayout(new Image()).MouseLeftButtonDown += CopyIpAddress;
        hostGrid = AddToLayout(new Grid());

        AddToLayout(new Button()).Click += ToggleOnScreenKeyboard;
        keyboardLabel = AddToLayout(new Label());
        AddToLayout(new Button()).Click += ShowGameDialog;
        gameDialogLabel = AddToLayout(new Label());
        gameLabel = AddToLayout(new Label());
        nvidiaButton = AddToLayout(new Button());
        nvidiaButton.Click += OpenNvidiaSettings;
        nvidiaLabel = AddToLayout(new Label());
        AddToLayout(new Button()).Click += OpenDataUsageSettings;
        dataUsageLabel = AddToLayout(new Label());
        AddToLayout(new Button()).Click += OpenServicesConsole;
        servicesLabel = AddToLayout(new Label());
        toolsLabel = AddToLayout(new Label());
        mouseLabel = AddToLayout(new Label());
        mouseSoftwareButton = AddToLayout(new Button());
        mouseSoftwareButton.Click += OpenMouseSoftware;
        AddToLayout(new Button()).Click += ShowOptionsDialog;
        optionsLabel = AddToLayout(new Label());
        gameTitleLabel = AddToLayout(new Label());
        gameStatusLabel = AddToLayout(new Label());

        systemInfoLabel1 = AddToLayout(new Label());
        systemInfoLabel2 = AddToLayout(new Label());
        systemInfoLabel3 = AddToLayout(new Label());
        systemInfoLabel4 = AddToLayout(new Label());
        systemInfoLabel5 = AddToLayout(new Label());
        systemInfoLabel6 = AddToLayout(new Label());
        systemInfoLabel7 = AddToLayout(new Label());
        systemInfoLabel8 = AddToLayout(new Label());
        systemInfoLabel9 = AddToLayout(new Label());
        systemInfoIcon = AddToLayout(new Image());
        systemInfoLabel10 = AddToLayout(new Label());

        registryPanel = AddToLayout(new Grid());
        registryGrid = AddToLayout(new DataGrid());
        registryGrid.MouseDoubleClick += OpenSelectedRegistryPath;
        registryIconColumn = new DataGridTemplateColumn();
        registryGrid.Columns.Add(registryIconColumn);
        registryPathColumn = new DataGridTextColumn();
        registryGrid.Columns.Add(registryPathColumn);
        registryIcon = AddToLayout(new Image());
        runCheckButton = AddToLayout(new Button());
        runCheckButton.Click += RunCheckAsync;
        runCheckLabel = AddToLayout(new Label());

        checkProgressGrid = AddToLayout(new Grid());
        checkProgressLabel = AddToLayout(new Label());
        checkProgressBar = AddToLayout(new ProgressBar());
        checkProgressPercentLabel = AddToLayout(new Label());

        resultsPanel = AddToLayout(new Grid());
        resultsGrid = AddToLayout(new DataGrid());
        resultsGrid.MouseDoubleClick += OnFileRowDoubleClick;
        resultsNameColumn = new DataGridTextColumn();
        resultsGrid.Columns.Add(resultsNameColumn);
        resultsIconColumn = new DataGridTemplateColumn();
        resultsGrid.Columns.Add(resultsIconColumn);
        resultsPathColumn = new DataGridTextColumn();
        resultsGrid.Columns.Add(resultsPathColumn);
        resultsDateColumn = new DataGridTextColumn();
        resultsGrid.Columns.Add(resultsDateColumn);
        resultsSizeColumn = new DataGridTextColumn();
        resultsGrid.Columns.Add(resultsSizeColumn);
        exportingLabel = AddToLayout(new Label());

        searchIdlePanel = AddToLayout(new Grid());
        cancelButton = AddToLayout(new Button());
        cancelButton.Click += HandleSearchCompletedUi;
        cancelLabel = AddToLayout(new Label());
        progressBarLeft = AddToLayout(new Rectangle());
        progressBarRight = AddToLayout(new Rectangle());
        elapsedLabel = AddToLayout(new Label());
        counterLabel = AddToLayout(new Label());
        spinnerImage = AddToLayout(new Image());
        doneImage = AddToLayout(new Image());
        doneImage.MouseLeftButtonDown += HandleSearchCompletedUi;
        openFolderButton = AddToLayout(new Button());
        openFolderButton.Click += ResetSearch;
        openFolderLabel = AddToLayout(new Label());
        checkImage = AddToLayout(new Image());
        pauseButton = AddToLayout(new Button());
        pauseButton.Click += OnHomeClick;
        pauseLabel = AddToLayout(new Label());

        summaryPanel = AddToLayout(new Grid());
        summaryGrid = AddToLayout(new DataGrid());
        summaryNameColumn = new DataGridTextColumn();
        summaryGrid.Columns.Add(summaryNameColumn);
        summaryValueColumn = new DataGridTextColumn();
        summaryGrid.Columns.Add(summaryValueColumn);
        summaryDateColumn = new DataGridTextColumn();
        summaryGrid.Columns.Add(summaryDateColumn);
        summaryStatusColumn = new DataGridTextColumn();
        summaryGrid.Columns.Add(summaryStatusColumn);
        categoryLabel = AddToLayout(new Label());

        titleBarRectangle = AddToLayout(new Rectangle());
        exitButton = AddToLayout(new Button());
        exitButton.Click += OnExitClick;
        minimizeButton = AddToLayout(new Button());
        minimizeButton.Click += OnMinimizeClick;
        languageButton = AddToLayout(new Button());
        languageButton.Click += OpenLanguageDialog;
        settingsButton = AddToLayout(new Button());
        settingsButton.Click += OpenSettingsDialog;
        dropdownButton = AddToLayout(new Button());
        dropdownButton.Click += ToggleDropdownPanel;
        enabledIcon = AddToLayout(new Image());
        disabledIcon = AddToLayout(new Image());
        loadingIcon = AddToLayout(new Image());
        soundButton = AddToLayout(new Button());
        soundButton.Click += ToggleSoundIcon;
        soundIcon = AddToLayout(new Image());

        menuRectangle = AddToLayout(new Rectangle());
        menuTitleText = AddToLayout(new TextBlock());
        menuSubtitleText = AddToLayout(new TextBlock());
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
        categoryRectangle = AddToLayout(new Rectangle());
        findLabel = AddToLayout(new Label());
        findLabel.MouseLeftButtonDown += OnFindGridClick;
        findIcon = AddToLayout(new Image());
        findIcon.MouseLeftButtonDown += OnFindGridClick;
        infoLabel = AddToLayout(new Label());
        infoLabel.MouseLeftButtonDown += OnFindGridClick;
        infoIcon = AddToLayout(new Image());
        infoIcon.MouseLeftButtonDown += OnFindGridClick;

        panelBorder = AddToLayout(new Border());
        panelBorder.MouseLeftButtonDown += ShowUsbGrid;
        usbLabel = AddToLayout(new Label());
        usbLabel.MouseLeftButtonDown += ShowUsbGrid;
        usbIcon = AddToLayout(new Image());
        usbIcon.MouseLeftButtonDown += ShowUsbGrid;

        statusBorder = AddToLayout(new Border());
        statusBorder.MouseLeftButtonDown += ShowLastActivityGrid;
        lastActivityLabel = AddToLayout(new Label());
        lastActivityLabel.MouseLeftButtonDown += ShowLastActivityGrid;
        lastActivityIcon = AddToLayout(new Image());
        lastActivityIcon.MouseLeftButtonDown += ShowLastActivityGrid;

        actionBorder = AddToLayout(new Border());
        actionBorder.MouseLeftButtonDown += ShowSoftGrid;
        softIcon = AddToLayout(new Image());
        softIcon.MouseLeftButtonDown += ShowSoftGrid;
        softLabel = AddToLayout(new Label());
        softLabel.MouseLeftButtonDown += ShowSoftGrid;

        detailBorder = AddToLayout(new Border());
        detailBorder.MouseLeftButtonDown += ShowRegistryGrid;
        AddToLayout(new Rectangle()).MouseLeftButtonDown += ShowRegistryGrid;
        registryLabel = AddToLayout(new Label());
        registryLabel.MouseLeftButtonDown += ShowRegistryGrid;
        registryMenuIcon = AddToLayout(new Image());
        registryMenuIcon.MouseLeftButtonDown += ShowRegistryGrid;

        footerBorder = AddToLayout(new Border());
        footerBorder.MouseLeftButtonDown += ShowSteamGrid;
        AddToLayout(new Rectangle()).MouseLeftButtonDown += ShowSteamGrid;
        steamLabel = AddToLayout(new Label());
        steamLabel.MouseLeftButtonDown += ShowSteamGrid;
        steamIcon = AddToLayout(new Image());
        steamIcon.MouseLeftButtonDown += ShowSteamGrid;

        pathBorder = AddToLayout(new Border());
        pathBorder.MouseLeftButtonDown += ShowSteamGrid;
        AddToLayout(new Rectangle()).MouseLeftButtonDown += ShowSteamGrid;
        steamAccountsLabel = AddToLayout(new Label());
        steamAccountsLabel.MouseLeftButtonDown += ShowSteamGrid;
        steamAccountsIcon = AddToLayout(new Image());
        steamAccountsIcon.MouseLeftButtonDown += ShowSteamGrid;

        titleLabel = AddToLayout(new Label());
        titleLabel.MouseLeftButtonDown += ShowUsbGrid;
        titleIcon = AddToLayout(new Image());
        titleIcon.MouseLeftButtonDown += ShowUsbGrid;
        subtitleLabel = AddToLayout(new Label());
        subtitleLabel.MouseLeftButtonDown += ShowLastActivityGrid;
        subtitleIcon = AddToLayout(new Image());
        subtitleIcon.MouseLeftButtonDown += ShowLastActivityGrid;

        bannerRectangle = AddToLayout(new Rectangle());
        bannerTitleLabel = AddToLayout(new Label());
        bannerSubtitleLabel = AddToLayout(new Label());
        bannerText = AddToLayout(new TextBlock());
        banner1Label = AddToLayout(new Label());
        banner1Label.MouseLeftButtonDown += OpenBanner1Link;
        AddToLayout(new Image()).MouseLeftButtonDown += OpenBanner1Link;
        banner2Label = AddToLayout(new Label());
        banner2Label.MouseLeftButtonDown += OpenBanner2Link;
        AddToLayout(new Image()).MouseLeftButtonDown += OpenBanner2Link;
        bannerImage = AddToLayout(new Image());
        busyIndicator = AddToLayout(new Image());
        busyIndicator.MouseLeftButtonDown += OnHeaderMouseDrag;

        dropdownPanel = AddToLayout(new Grid());
        banner2LinkLabel = AddToLayout(new Label());
        banner2LinkLabel.MouseLeftButtonDown += OpenBanner2Link;
        dropdownTitleLabel = AddToLayout(new Label());
        showDropdownButton = AddToLayout(new Button());
        showDropdownButton.Click += ShowDropdownPanel;
        dropdownScrollViewer = AddToLayout(new ScrollViewer());
        dropdownListView = AddToLayout(new ListView());
    }
}
