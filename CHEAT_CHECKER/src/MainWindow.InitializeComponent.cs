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
        Grid.SetRow(panel, 1);
        rootGrid.Children.Add(panel);
        panelScroll = new ScrollViewer { HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
        panel.Children.Add(panelScroll);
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

        mainGrid = AddPanel();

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
        filterCheckBox = AddToLayout(new CheckBox());
        filterCheckBox.Content = ".ahk";
        filterCheckBox.Checked += SetFilterAhk;
        searchInTableBox = AddToLayout(new TextBox());
        searchInTableBox.Width = 300;
        searchInTableBox.GotFocus += ClearSearchText;
        useRegularCheckBox = AddToLayout(new CheckBox());
        useRegularCheckBox.Unchecked += OnOptionCheckedChanged;
        useRegularCheckBox.Checked += OnOptionCheckedChanged;
        usbCheckBox = AddToLayout(new CheckBox());
        usbCheckBox.Content = ".amc";
        usbCheckBox.Click += SetFilterAmc;
        lastActivityCheckBox = AddToLayout(new CheckBox());
        lastActivityCheckBox.Content = ".exe";
        lastActivityCheckBox.Click += SetFilterExe;
        executedProgramsCheckBox = AddToLayout(new CheckBox());
        executedProgramsCheckBox.Content = ".rar";
        executedProgramsCheckBox.Click += SetFilterRar;
        shellBagsCheckBox = AddToLayout(new CheckBox());
        shellBagsCheckBox.Content = ".zip";
        shellBagsCheckBox.Click += SetFilterZip;
        jumpListsCheckBox = AddToLayout(new CheckBox());
        jumpListsCheckBox.Content = "cs2";
        jumpListsCheckBox.Click += SetFilterCs2;

        AddToLayout(new Button()).Click += HandleAsyncClick;
        resetFilterLabel = AddToLayout(new Label());
        AddToLayout(new Button()).Click += RunSearchFromTextBox;
        Caption("🔍");
        AddToLayout(new Button()).Click += ExportLastActivity;
        exportTableLabel = AddToLayout(new Label());
        filesImage1 = AddToLayout(new Image());
        filesImage2 = AddToLayout(new Image());
        EndInside();
        startLastActivityButton = AddToLayout(new Button());
        startLastActivityButton.Click += OnLoadedAsync;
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
        firstPageButton = AddToLayout(new Button());
        firstPageButton.Content = "1";
        firstPageButton.Click += GoToPage1;
        pageButton1 = AddToLayout(new Button());
        pageButton1.Content = "2";
        pageButton1.Click += GoToPage2;
        pageButton2 = AddToLayout(new Button());
        pageButton2.Content = "3";
        pageButton2.Click += GoToPage3;
        pageButton3 = AddToLayout(new Button());
        pageButton3.Content = "4";
        pageButton3.Click += GoToPage4;
        pageButton4 = AddToLayout(new Button());
        pageButton4.Content = "5";
        pageButton4.Click += GoToPage5;
        pageButton5 = AddToLayout(new Button());
        pageButton5.Content = "<";
        pageButton5.Click += GoToPreviousPage;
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

        steamSeparator1 = AddToLayout(new Rectangle());
        steamSeparator1.Width = 64;
        steamSeparator1.Height = 64;
        steamNameText = AddToLayout(new TextBlock());
        steamLabel1 = AddToLayout(new Label());
        AddToLayout(new Image()).MouseLeftButtonDown += CopyUserSidToClipboard;
        Clickable((Image)lastAdded, "copy.png");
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
        steamSeparator2.Width = 24;
        steamSeparator2.Height = 16;
        steamLabel6 = AddToLayout(new Label());
        AddToLayout(new Image()).MouseLeftButtonDown += CopyIpAddress;
        Clickable((Image)lastAdded, "copy.png");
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
        startRegistryButton.Click += RunCheckAsync;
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

        searchIdlePanel = AddToLayout(new Grid());
        Wide(searchIdlePanel);
        Inside(searchIdlePanel);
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
        EndInside();
        checkImage = AddToLayout(new Image());
        pauseButton = AddToLayout(new Button());
        pauseButton.Click += OnHomeClick;
        startSearchLabel = AddToLayout(new Label());

        usbPanel = AddPanel();
        summaryGrid = AddToLayout(new DataGrid());
        SetUpGrid(summaryGrid);
        summaryGrid.BeginningEdit += CancelCellEdit;
        usbNameColumn = new DataGridTextColumn();
        usbNameColumn.Binding = new Binding("Device_name");
        summaryGrid.Columns.Add(usbNameColumn);
        usbDescriptionColumn = new DataGridTextColumn();
        usbDescriptionColumn.Binding = new Binding("Description");
        summaryGrid.Columns.Add(usbDescriptionColumn);
        usbInstallDateColumn = new DataGridTextColumn();
        usbInstallDateColumn.Binding = new Binding("Created_date");
        summaryGrid.Columns.Add(usbInstallDateColumn);
        usbDisconnectDateColumn = new DataGridTextColumn();
        usbDisconnectDateColumn.Binding = new Binding("Last_plug_unplug_date");
        summaryGrid.Columns.Add(usbDisconnectDateColumn);
        layoutPanel = headerBar;
        categoryLabel = AddToLayout(new Label());

        menuSeparator = AddToLayout(new Rectangle());
        menuButton1 = AddToLayout(new Button());
        menuButton1.Content = "✕";
        menuButton1.Click += OnExitClick;
        menuButton2 = AddToLayout(new Button());
        menuButton2.Content = "—";
        menuButton2.Click += OnMinimizeClick;
        menuButton3 = AddToLayout(new Button());
        menuButton3.Content = "🌐";
        menuButton3.Click += OpenLanguageDialog;
        menuButton4 = AddToLayout(new Button());
        menuButton4.Content = "⚙";
        menuButton4.Click += OpenSettingsDialog;
        menuButton5 = AddToLayout(new Button());
        menuButton5.Click += ToggleDropdownPanel;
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
        UIElement registryTabRectangle = lastAdded;
        registryGridLabel = AddToLayout(new Label());
        registryGridLabel.MouseLeftButtonDown += ShowRegistryGrid;
        registryGridIcon = AddToLayout(new Image());
        registryGridIcon.MouseLeftButtonDown += ShowRegistryGrid;

        footerBorder = AddToLayout(new Border());
        footerBorder.MouseLeftButtonDown += ShowSteamGrid;
        AddToLayout(new Rectangle()).MouseLeftButtonDown += ShowSteamGrid;
        UIElement steamTabRectangle = lastAdded;
        steamGridLabel = AddToLayout(new Label());
        steamGridLabel.MouseLeftButtonDown += ShowSteamGrid;
        steamGridIcon = AddToLayout(new Image());
        steamGridIcon.MouseLeftButtonDown += ShowSteamGrid;

        pathBorder = AddToLayout(new Border());
        pathBorder.MouseLeftButtonDown += ShowCategoryView;
        AddToLayout(new Rectangle()).MouseLeftButtonDown += ShowCategoryView;
        UIElement otherTabRectangle = lastAdded;
        otherGridLabel = AddToLayout(new Label());
        otherGridLabel.MouseLeftButtonDown += ShowCategoryView;
        otherGridIcon = AddToLayout(new Image());
        otherGridIcon.MouseLeftButtonDown += ShowCategoryView;

        titleLabel = AddToLayout(new Label());
        titleLabel.MouseLeftButtonDown += ShowUsbGrid;
        titleIcon = AddToLayout(new Image());
        titleIcon.MouseLeftButtonDown += ShowUsbGrid;
        subtitleLabel = AddToLayout(new Label());
        subtitleLabel.MouseLeftButtonDown += ShowLastActivityGrid;
        subtitleIcon = AddToLayout(new Image());
        subtitleIcon.MouseLeftButtonDown += ShowLastActivityGrid;

        headerSeparator = AddToLayout(new Rectangle());
        headerSeparator.Width = 240;
        headerSeparator.Height = 60;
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
        autoDetectButton = AddToLayout(new Button());
        autoDetectButton.Content = "✕";
        autoDetectButton.HorizontalAlignment = HorizontalAlignment.Right;
        autoDetectButton.Click += ShowDropdownPanel;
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
        AddTab(infoIcon, infoLabel, categoryBorder, menuSeparator3, findGridLabel, findGridIcon);
        AddTab(titleIcon, titleLabel, panelBorder, usbGridLabel, usbGridIcon);
        AddTab(subtitleIcon, subtitleLabel, statusBorder, lastActivityGridLabel, lastActivityGridIcon);
        AddTab(otherIcon1, detailLabel1, actionBorder, softGridIcon, softGridLabel);
        AddTab(detailIcon, detailLabel2, detailBorder, registryTabRectangle, registryGridLabel, registryGridIcon);
        AddTab(footerIcon, footerLabel, footerBorder, steamTabRectangle, steamGridLabel, steamGridIcon);
        AddTab(secondaryIcon, detailLabel3, pathBorder, otherTabRectangle, otherGridLabel, otherGridIcon);

        // Start state: the Find panel and its tab; nothing of a search, an analysis or a dialog yet.
        foreach (UIElement hidden in new UIElement[] { usbPanel, filesGrid, mainGrid, registryPanel, hostGrid, steamGrid, dropdownPanel, panelBorder, statusBorder, actionBorder, detailBorder, footerBorder, pathBorder, infoLabel, infoIcon, searchIdlePanel, filterGrid, filesProgressGrid, busyIndicator })
        {
            hidden.Visibility = Visibility.Hidden;
        }
    }
}
