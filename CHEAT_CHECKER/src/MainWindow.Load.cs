/*
 * Startup loading for the main window: saved settings are applied, then the window's background
 * loads are started. Project info, banners, system info, Steam profiles, the NVIDIA button,
 * automatic detections, USB devices and the cheat database each load in their own struct state
 * machine, started through its builder with the window as Owner. DelegateCache holds shared worker
 * methods for those loads: a data usage service check, a scan of running processes against
 * certificate entries, and WMI queries for the system info panel. LoadStatisticsAsync sets the
 * order in which these loads depend on each other.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Imaging;
using Core;
using Core.Classes;
using CHEAT_CHECKER.Properties;

public partial class MainWindow : Window
{
    private partial struct AutoDetectStateMachine
    {
        /// <summary>
        /// Every creator in this file sets State to -1 before calling Builder.Start.
        /// </summary>
        public int State;

        public AsyncTaskMethodBuilder Builder;

        public MainWindow Owner;

        private AutoDetectContext AutoDetectContext;

        private TaskAwaiter<List<AutoDetectCheat>> Awaiter;
    }

    private sealed partial class DelegateCache
    {
        /// <summary>
        /// One shared object whose instance methods are passed as delegates, as FileScanFilter does
        /// with ToLowerText.
        /// </summary>
        public static readonly DelegateCache Instance = new DelegateCache();

        public static Func<List<AutoDetectCheat>> cleaningCheatsFactory;
        public static Func<bool> certificateCheck;
        public static Func<string> nvidiaPathFactory;
        public static Func<WindowsInfoForUI> windowsInfoFactory;

        internal string ToLowerText(string text)
        {
            return text.ToLower();
        }

        internal bool HasSignatureName(Cheat cheat)
        {
            return !string.IsNullOrEmpty(cheat.File_SignatureName);
        }

        internal string GetNvidiaDriverPath()
        {
            return AppForStrings.GetNvidiaPath();
        }

        /// <summary>
        /// Signs of a cleaned PC. ID 2: the data usage service (DusmSvc), whose records show what
        /// programs used the network, is not running; its fix starts the service.
        /// </summary>
        internal List<AutoDetectCheat> DetectCleaningCheats()
        {
            var detections = new List<AutoDetectCheat>();
            // Reading Status throws InvalidOperationException when no service has this name, and
            // nothing here catches it. The controller is disposed after the single check.
            using (ServiceController service = new ServiceController("DusmSvc"))
            {
                // Any state other than Running counts as a detection, including Stopped, Paused
                // and StartPending.
                if (service.Status != ServiceControllerStatus.Running)
                {
                    // Made on a worker thread: frozen, so that the list can show it.
                    var icon = new BitmapImage(new Uri("pack://application:,,,/Detected.png"));
                    icon.Freeze();
                    detections.Add(new AutoDetectCheat
                    {
                        AutoDetectID = 2,
                        Tittle = Translations.GetTranslationString("DataUsage1"),
                        Text = Translations.GetTranslationString("DataUsage2"),
                        ButtonText = Translations.GetTranslationString("DataUsage3"),
                        ButtonVisibility = Visibility.Visible,
                        Date = DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss"),
                        Icon = icon,
                        StatusColor = System.Windows.Media.Brushes.Red
                    });
                }
            }
            // When the service is running, the list is empty, and UpdateAutoDetectList then shows
            // the nothing-found state.
            return detections;
        }

        /// <summary>
        /// True when a running program is signed with a certificate that the cheat database names.
        /// </summary>
        internal bool FindCertifiedProcess()
        {
            // Returns at the first match, so later processes are not checked. False comes only
            // after every process either failed or did not match.
            foreach (Process process in Process.GetProcesses())
            {
                try
                {
                    // MainModule can also throw for processes of a different bitness. The catch
                    // below skips those processes as well.
                    string path = process.MainModule?.FileName;
                    if (path != null && DatabaseLoader.GetCertificateCheat(new FileInfo(path)) != null)
                        return true;
                }
                catch
                {
                    // System processes deny access to their modules.
                }
            }
            return false;
        }

        [DllImport("user32.dll")]
        private static extern int GetSystemMetrics(int index);

        /// <summary>
        /// The rows are mapped through value and joined with ", ". A PC with two video controllers
        /// gives "A, B", and a query with no rows gives "". The searcher is disposed afterwards.
        /// </summary>
        private static string Wmi(string query, Func<ManagementBaseObject, string> value)
        {
            using (var searcher = new ManagementObjectSearcher(query))
            {
                return string.Join(", ", searcher.Get().Cast<ManagementBaseObject>().Select(value));
            }
        }

        internal WindowsInfoForUI GetWindowsInfo()
        {
            string model = Wmi("SELECT Manufacturer, Model FROM Win32_ComputerSystem", item => item["Manufacturer"] + " " + item["Model"]);
            // A case-insensitive substring test on "Manufacturer Model". For example, "VMware,
            // Inc. VMware7,1" matches "VMware". VMName below receives the whole model text, not
            // the list entry that matched.
            string vmName = new[] { "VMware", "VirtualBox", "QEMU", "KVM", "Xen", "Parallels", "Virtual Machine" }
                .FirstOrDefault(name => model.Contains(name, StringComparison.OrdinalIgnoreCase));
            // GetSystemMetrics(80) is SM_CMONITORS, the number of display monitors.
            // TotalVisibleMemorySize is in kilobytes, so dividing twice by 1024 gives gigabytes to
            // one decimal: 16777216 becomes 16. A null InstallDate or LastBootUpTime throws at
            // ToString.
            return new WindowsInfoForUI
            {
                ScreensCount = GetSystemMetrics(80),
                WindowsVersion = Wmi("SELECT Caption FROM Win32_OperatingSystem", item => item["Caption"]?.ToString()),
                WindowsInstallDate = Wmi("SELECT InstallDate FROM Win32_OperatingSystem", item => ManagementDateTimeConverter.ToDateTime(item["InstallDate"].ToString()).ToString("dd.MM.yyyy HH:mm:ss")),
                WindowsStartupTime = Wmi("SELECT LastBootUpTime FROM Win32_OperatingSystem", item => ManagementDateTimeConverter.ToDateTime(item["LastBootUpTime"].ToString()).ToString("dd.MM.yyyy HH:mm:ss")),
                PcRAM = Wmi("SELECT TotalVisibleMemorySize FROM Win32_OperatingSystem", item => Math.Round(Convert.ToDouble(item["TotalVisibleMemorySize"]) / 1024 / 1024, 1).ToString()),
                Processor = Wmi("SELECT Name FROM Win32_Processor", item => item["Name"]?.ToString().Trim()),
                GPU = Wmi("SELECT Name FROM Win32_VideoController", item => item["Name"]?.ToString()),
                Motherboard = Wmi("SELECT Manufacturer, Product FROM Win32_BaseBoard", item => item["Manufacturer"] + " " + item["Product"]),
                DetectVM = vmName != null,
                VMName = vmName == null ? "" : model
            };
        }
    }

    private void LoadSettings()
    {
        // Copies the saved values into the static state that Translations and Initializing read.
        Translations.Language = Settings.Default.AppLanguage;
        Initializing.ServerUrl = Settings.Default.ServerUrl;
    }

    /// <summary>
    /// Starts what the window shows besides its panels. The project's information comes first,
    /// since the banners and the Steam cards read it; the banners load only when it came. The
    /// cheat database loads before the USB devices, whose tool is waited for; the
    /// certified-process check waits for the database.
    /// </summary>
    private async void LoadStatisticsAsync()
    {
        // If the project info fails to load, only the banners are skipped; every later load still
        // starts.
        if (await Initializing.LoadProjectInfo())
        {
            var banners = new LoadBannersStateMachine { Owner = this, Builder = AsyncVoidMethodBuilder.Create(), State = -1 };
            // Start runs the machine on this thread until its first await that has not completed,
            // then returns here.
            banners.Builder.Start(ref banners);
        }
        var systemInfo = new LoadSystemInfoStateMachine { Owner = this, Builder = AsyncTaskMethodBuilder.Create(), State = -1 };
        systemInfo.Builder.Start(ref systemInfo);
        var steamProfile = new CurrentSteamAccountStateMachine { Owner = this, Builder = AsyncTaskMethodBuilder.Create(), State = -1 };
        steamProfile.Builder.Start(ref steamProfile);
        var nvidia = new NvidiaButtonStateMachine { Owner = this, Builder = AsyncTaskMethodBuilder.Create(), State = -1 };
        nvidia.Builder.Start(ref nvidia);
        var autoDetect = new AutoDetectStateMachine { Owner = this, Builder = AsyncTaskMethodBuilder.Create(), State = -1 };
        autoDetect.Builder.Start(ref autoDetect);
        // Not awaited, and any failure is logged inside RefreshSteamAccountsAsync.
        _ = RefreshSteamAccountsAsync();
        // Started without awaiting, so the database loads while the USB devices are read.
        Task database = DatabaseLoader.LoadDatabaseAsync(false);
        await LoadUsbDevicesAsync();
        // Runs only after the USB list has been filled.
        RefreshUsbGrid();
        // The certified-process scan compares processes against database entries, so it must not
        // start before the database has loaded.
        await database;
        // No Owner is set, unlike the other machines in this method.
        var certified = new CertifiedProcessStateMachine { Builder = AsyncTaskMethodBuilder.Create(), State = -1 };
        certified.Builder.Start(ref certified);
    }

    private Task LoadLastActivityAsync()
    {
        var loader = new LoadLastActivityStateMachine { Owner = this, Builder = AsyncTaskMethodBuilder.Create(), State = -1 };
        loader.Builder.Start(ref loader);
        // Returning the builder's Task lets callers await the whole load.
        return loader.Builder.Task;
    }

    private Task LoadJumpListsAsync()
    {
        var loader = new LoadJumpListsStateMachine { Owner = this, Builder = AsyncTaskMethodBuilder.Create(), State = -1 };
        loader.Builder.Start(ref loader);
        return loader.Builder.Task;
    }

    private void OnResetFilterClick(object sender, RoutedEventArgs e)
    {
        ResetAndReload();
    }

    private void OnStartLastActivityClick(object sender, RoutedEventArgs e)
    {
        StartAnalysis();
    }

    private void OnStartRegistryClick(object sender, RoutedEventArgs e)
    {
        StartRegistryAnalysis();
    }

    private void AddMuiCacheEntry(string path, string name)
    {
        // The ".FriendlyAppName" and ".ApplicationCompany" markers are stripped inside
        // AddRegistryKey before the entry is added.
        new ApplicationEntry { RawPath = path, RawName = name, ParentWindow = this }.AddRegistryKey();
    }

    private void AddFoundFile(FileInfo file)
    {
        // Invoke is synchronous: the scanning thread waits until the row is added on the UI
        // thread, so rows appear in the order files are found.
        Dispatcher.Invoke(new FoundFileAdder { File = file, ParentWindow = this }.AddFoundFile);
    }
}
