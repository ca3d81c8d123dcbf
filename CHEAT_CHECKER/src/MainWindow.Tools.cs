/*
 * Holds the main window's handlers and helpers for paging the last-activity list, putting USB,
 * activity and registry updates onto the UI thread, opening outside tools and system pages,
 * switching tabs and resetting the file search. The paging code shares currentPage, pageSize and
 * allActivityFiles. PageCount is worked out from the list size, and RefreshPage rebuilds
 * filesDataGrid from one slice of that list. Because of this, each page handler sets CurrentPage
 * before it calls RefreshPage. Updates from other threads go through
 * Application.Current.Dispatcher.Invoke, which runs them on the UI thread and blocks the caller
 * until they finish. AddUsbDevice, RefreshUsbGrid and RefreshRegistryGrid log their failures
 * instead of throwing them.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media.Imaging;
using Core;
using Core.Classes;

public partial class MainWindow : Window
{
	public int CurrentPage
	{
		get
		{
			return this.currentPage;
		}
		set
		{
			this.currentPage = value;
		}
	}

	public int PageSize
	{
		get
		{
			return this.pageSize;
		}
		set
		{
			this.pageSize = value;
		}
	}

	/// <summary>
	/// Rounds up so a part-filled last page still counts: 45 files with PageSize 20 gives
	/// Ceiling(2.25) = 3, and an empty list gives 0.
	/// </summary>
	public int PageCount
	{
		get
		{
			return (int)Math.Ceiling((double)this.allActivityFiles.Count / this.PageSize);
		}
	}

	private void RefreshPage(int page)
	{
		this.filesDataGrid.Items.Clear();
		// Pages start at 1, so page 3 with PageSize 20 skips 40 items and takes up to 20. A page
		// past the end leaves the grid empty and raises no error.
		foreach (FoundedFile_LastActivity file in this.allActivityFiles.Skip((page - 1) * this.PageSize).Take(this.PageSize))
		{
			this.filesDataGrid.Items.Add(file);
		}
		// The label shows the requested page over PageCount, so GoToPage1 on an empty list reads
		// 1/0.
		this.pageLabel.Content = page.ToString() + "/" + this.PageCount.ToString();
	}

	private void GoToPreviousPage(object sender, RoutedEventArgs e)
	{
		if (this.CurrentPage > 1)
		{
			this.CurrentPage--;
			this.RefreshPage(this.CurrentPage);
		}
	}

	private void GoToNextPage(object sender, RoutedEventArgs e)
	{
		// When PageCount is 0 this test fails, so Next does nothing on an empty list.
		if (this.CurrentPage < this.PageCount)
		{
			this.CurrentPage++;
			this.RefreshPage(this.CurrentPage);
		}
	}

	/// <summary>
	/// Copies the values into an ActivityAdder and runs its AddActivityEntry on the UI thread.
	/// Unlike the USB path below, nothing here catches an exception from that call.
	/// </summary>
	private void AddActivityEntry(string displayName, string filePath, string time)
	{
		ActivityAdder adder = new ActivityAdder();
		adder.FilePath = filePath;
		adder.DisplayName = displayName;
		adder.Time = time;
		adder.ParentWindow = this;
		Application.Current.Dispatcher.Invoke(adder.AddActivityEntry);
	}

	/// <summary>
	/// Removes characters that XML 1.0 forbids: control characters other than tab, LF and CR, and
	/// also U+FFFE and U+FFFF.
	/// </summary>
	private string RemoveInvalidXmlChars(string text)
	{
		// Characters above U+FFFF come as surrogate pairs: a pair stays, a lone surrogate goes.
		string pattern = "[^\\u0009\\u000A\\u000D\\u0020-\\uD7FF\\uE000-\\uFFFD\\uD800-\\uDFFF]|[\\uD800-\\uDBFF](?![\\uDC00-\\uDFFF])|(?<![\\uD800-\\uDBFF])[\\uDC00-\\uDFFF]";
		return Regex.Replace(text, pattern, string.Empty);
	}

	/// <summary>
	/// Every value arrives as a string, the online and alert flags included, and is passed
	/// unchanged to UsbDeviceAdder.
	/// </summary>
	public void AddUsbDevice(string deviceName, string description, string createdDate, string lastPlugDate, string isOnline, string driveLetter, string isAlert, string vendorId, string productId)
	{
		UsbDeviceAdder update = new UsbDeviceAdder();
		update.IsOnline = isOnline;
		update.IsAlert = isAlert;
		update.DeviceName = deviceName;
		update.Description = description;
		update.CreatedDate = createdDate;
		update.DriveLetter = driveLetter;
		update.LastPlugDate = lastPlugDate;
		update.VendorId = vendorId;
		update.ProductId = productId;
		update.ParentWindow = this;
		try
		{
			Application.Current.Dispatcher.Invoke(update.AddUsbDevice);
		}
		catch (Exception ex)
		{
			Utilities.SaveLog(MethodBase.GetCurrentMethod().Name, ex.ToString());
		}
	}

	public void RefreshUsbGrid()
	{
		try
		{
			// Start_ShowUSBEvents runs on the UI thread while the caller waits for it to finish.
			Application.Current.Dispatcher.Invoke(this.Start_ShowUSBEvents);
		}
		catch (Exception ex)
		{
			Utilities.SaveLog(MethodBase.GetCurrentMethod().Name, ex.ToString());
		}
	}

	private void ExportLastActivity(object sender, RoutedEventArgs e)
	{
		Utilities.ExportDataLastActivity(this.filesDataGrid.Items);
	}

	private void OpenBanner1Link(object sender, MouseButtonEventArgs e)
	{
		// UseShellExecute lets the shell choose the handler for the address, and the window is
		// then minimised.
		Process.Start(new ProcessStartInfo
		{
			FileName = ProjectInfo.banner1_linkurl,
			UseShellExecute = true
		});
		base.WindowState = WindowState.Minimized;
	}

	private void OpenBanner2Link(object sender, MouseButtonEventArgs e)
	{
		Process.Start(new ProcessStartInfo
		{
			FileName = ProjectInfo.banner2_linkurl,
			UseShellExecute = true
		});
		base.WindowState = WindowState.Minimized;
	}

	public void RefreshRegistryGrid()
	{
		try
		{
			Application.Current.Dispatcher.Invoke(this.FillRegistryGrid);
		}
		catch (Exception ex)
		{
			Utilities.SaveLog(MethodBase.GetCurrentMethod().Name, ex.ToString());
		}
	}

	private void OpenSelectedRegistryPath(object sender, MouseButtonEventArgs e)
	{
		try
		{
			// When the current row is not a ReestrKey, the as-cast gives null and the resulting
			// exception is caught and logged here.
			string path = (this.registryGrid.CurrentCell.Item as ReestrKey).Path;
			Utilities.OpenFileOrPath(path);
		}
		catch (Exception ex)
		{
			Utilities.SaveLog(MethodBase.GetCurrentMethod().Name, ex.ToString());
		}
	}

	/// <summary>
	/// Makes sure DusmSvc is running. If it is stopped, its start mode is first set to Automatic
	/// when it is not already, then it is started and awaited for up to 10 seconds. It returns true
	/// when the service was already running. Any exception gives false, including the timeout that
	/// WaitForStatus throws and a start refused for lack of rights.
	/// </summary>
	private static bool EnableDusmService()
	{
		try
		{
			using (ServiceController serviceController = new ServiceController("DusmSvc"))
			{
				if (serviceController.Status != ServiceControllerStatus.Running)
				{
					if (serviceController.StartType != ServiceStartMode.Automatic)
					{
						Utilities.ChangeServiceConfig(serviceController, ServiceStartMode.Automatic);
						// Refresh reloads the controller's cached status and start mode after the
						// configuration change.
						serviceController.Refresh();
					}
					serviceController.Start();
					serviceController.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(10.0));
				}
			}
			return true;
		}
		catch
		{
			return false;
		}
	}

	private void HideDropdownPanel(object sender, RoutedEventArgs e)
	{
		this.dropdownPanel.Visibility = Visibility.Hidden;
	}

	private void ToggleDropdownPanel(object sender, RoutedEventArgs e)
	{
		// Each toggle first resets the three status icons to the enabled state, then shows or
		// hides the panel.
		this.loadingIcon.Visibility = Visibility.Hidden;
		this.enabledIcon.Visibility = Visibility.Visible;
		this.disabledIcon.Visibility = Visibility.Hidden;
		if (this.dropdownPanel.Visibility == Visibility.Hidden)
		{
			this.dropdownPanel.Visibility = Visibility.Visible;
		}
		else
		{
			this.dropdownPanel.Visibility = Visibility.Hidden;
		}
	}

	private void CheckSteamBans(object sender, RoutedEventArgs e)
	{
		this.busyIndicator.Visibility = Visibility.Visible;
		DialogService.ShowBanCheck();
		// The indicator is hidden again as soon as ShowBanCheck returns.
		this.busyIndicator.Visibility = Visibility.Hidden;
	}

	private void CopyIpAddress(object sender, MouseButtonEventArgs e)
	{
		try
		{
			this.busyIndicator.Visibility = Visibility.Visible;
			// Clipboard.SetText throws ExternalException when it can't get the clipboard. That
			// case shows the exception's message, while any other failure only hides the
			// indicator.
			Clipboard.SetText(ProjectInfo.IP);
			DialogService.ShowMessage(Translations.GetTranslationString("Export_Text5") + " ( " + ProjectInfo.IP + " )", 2);
			this.busyIndicator.Visibility = Visibility.Hidden;
		}
		catch (ExternalException ex)
		{
			this.busyIndicator.Visibility = Visibility.Hidden;
			DialogService.ShowMessage(ex.Message, 2);
		}
		catch
		{
			this.busyIndicator.Visibility = Visibility.Hidden;
		}
	}

	private void CheckIpAddress(object sender, RoutedEventArgs e)
	{
		this.busyIndicator.Visibility = Visibility.Visible;
		DialogService.ShowIpBans(ProjectInfo.IP);
		this.busyIndicator.Visibility = Visibility.Hidden;
	}

	private void ShowOtherGrid(object sender, MouseButtonEventArgs e)
	{
		Grid grid = this.FindActivePanelExcept(this.otherGrid);
		// When FindActivePanelExcept gives null, the tab state is left as it is.
		if (grid == null)
		{
			return;
		}
		this.SwitchPanelWithFade(grid, this.otherGrid);
		this.categoryLabel.Content = Translations.GetTranslationString("Other");
		// Every tab follows one rule: the selected tab shows its border and hides its icon and
		// label, and every other tab does the reverse.
		this.findTabBorder.Visibility = Visibility.Hidden;
		this.findTabLabel.Visibility = Visibility.Visible;
		this.findTabIcon.Visibility = Visibility.Visible;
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
		this.otherTabBorder.Visibility = Visibility.Visible;
		this.otherTabLabel.Visibility = Visibility.Hidden;
		this.otherTabIcon.Visibility = Visibility.Hidden;
		this.steamTabBorder.Visibility = Visibility.Hidden;
		this.steamTabIcon.Visibility = Visibility.Visible;
		this.steamTabLabel.Visibility = Visibility.Visible;
		// The status line reports whether any process named cs2 exists at the moment this tab is
		// opened.
		if (Process.GetProcessesByName("cs2").Length != 0)
		{
			this.gameStatusLabel.Content = Translations.GetTranslationString("ProcGame") + ":  " + Translations.GetTranslationString("ProcGameYes") + "!";
			return;
		}
		this.gameStatusLabel.Content = Translations.GetTranslationString("ProcGame") + ":  " + Translations.GetTranslationString("ProcGameNo") + "!";
	}

	private void OpenDataUsageSettings(object sender, RoutedEventArgs e)
	{
		try
		{
			// When the settings page can't be opened, the empty catch leaves the window as it is.
			Process.Start(new ProcessStartInfo
			{
				FileName = "ms-settings:datausage",
				UseShellExecute = true
			});
			base.WindowState = WindowState.Minimized;
		}
		catch
		{
		}
	}

	private void OpenNvidiaSettings(object sender, RoutedEventArgs e)
	{
		try
		{
			string nvidiaPath = AppForStrings.GetNvidiaPath();
			// GetNvidiaPath returns an empty string when nvcplui.exe is missing, which takes this
			// first branch.
			if (string.IsNullOrEmpty(nvidiaPath) || string.IsNullOrWhiteSpace(nvidiaPath))
			{
				DialogService.ShowMessage("", 2);
			}
			else
			{
				Process.Start(nvidiaPath);
				base.WindowState = WindowState.Minimized;
			}
		}
		catch
		{
			DialogService.ShowMessage("", 2);
		}
	}

	private void OpenServicesConsole(object sender, RoutedEventArgs e)
	{
		try
		{
			Process.Start(new ProcessStartInfo
			{
				FileName = "services.msc",
				UseShellExecute = true
			});
			base.WindowState = WindowState.Minimized;
		}
		catch
		{
		}
	}

	private void OpenMouseSoftware(object sender, RoutedEventArgs e)
	{
		try
		{
			// Path is empty when GetMouseInfo found none of the known mouse programs.
			if (!string.IsNullOrEmpty(this.mouseSoftware.Path))
			{
				Process.Start(new ProcessStartInfo
				{
					FileName = this.mouseSoftware.Path,
					UseShellExecute = true
				});
				base.WindowState = WindowState.Minimized;
			}
			else
			{
				DialogService.ShowMessage("", 2);
			}
		}
		catch
		{
			DialogService.ShowMessage("", 2);
		}
	}

	private void ShowCheckMacrosWindow(object sender, RoutedEventArgs e)
	{
		this.busyIndicator.Visibility = Visibility.Visible;
		new CheckMacrosWindow().ShowDialog();
		this.busyIndicator.Visibility = Visibility.Hidden;
	}

	private void ShowGameDialog(object sender, RoutedEventArgs e)
	{
		// The keyboard dialog opens only while a cs2 process exists; otherwise a message is shown
		// instead.
		if (Process.GetProcessesByName("cs2").Length != 0)
		{
			this.busyIndicator.Visibility = Visibility.Visible;
			new EmulateKeyboardWindow().ShowDialog();
			this.busyIndicator.Visibility = Visibility.Hidden;
			return;
		}
		MessageBox.Show(Translations.GetTranslationString("GameNotLaunched"));
	}

	private void ToggleOnScreenKeyboard(object sender, RoutedEventArgs e)
	{
		try
		{
			// Tries TabTip first and falls back to osk when no TabTip process is found after
			// TabTip is started. When the keyboard it picked is already running, the user is
			// asked, and on Yes every instance is killed and awaited before a new one starts.
			string tabTipPath = Path.Combine("C:\\Program Files\\Common Files\\Microsoft Shared\\ink", "TabTip.exe");
			Process[] tabTipProcesses = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(tabTipPath));
			if (tabTipProcesses.Length == 0)
			{
				Process.Start(tabTipPath);
				// The 500 ms wait gives the new process time to show up before the second lookup,
				// so a TabTip that exits at once counts as a failed start.
				Thread.Sleep(500);
				tabTipProcesses = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(tabTipPath));
				if (tabTipProcesses.Length == 0)
				{
					string oskPath = "C:\\Windows\\System32\\osk.exe";
					Process[] oskProcesses = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(oskPath));
					if (oskProcesses.Length == 0)
					{
						Process.Start(oskPath);
					}
					else if (DialogService.ShowMessage("", 1) == MessageBoxResult.Yes)
					{
						foreach (Process process in oskProcesses)
						{
							process.Kill();
							// WaitForExit makes sure the old instance is gone before the restart
							// below.
							process.WaitForExit();
						}
						Process.Start(oskPath);
					}
				}
			}
			else if (DialogService.ShowMessage("", 1) == MessageBoxResult.Yes)
			{
				foreach (Process process in tabTipProcesses)
				{
					process.Kill();
					process.WaitForExit();
				}
				Process.Start(tabTipPath);
			}
		}
		catch (Exception ex)
		{
			MessageBox.Show("Не удалось запустить экранную клавиатуру: " + ex.Message);
		}
	}

	private void ToggleSoundIcon(object sender, RoutedEventArgs e)
	{
		// The image is chosen from the state before the click, and the flag flips only after the
		// image loads, so a failed load leaves both unchanged.
		string uriString = this.isSoundEnabled ? "pack://application:,,,/soundminus.png" : "pack://application:,,,/sound_plus.png";
		try
		{
			this.soundIcon.Source = new BitmapImage(new Uri(uriString));
			this.isSoundEnabled = !this.isSoundEnabled;
		}
		catch (Exception ex)
		{
			DialogService.ShowMessage("Ошибка при изменении изображения: " + ex.Message, 2);
		}
	}

	/// <summary>
	/// The fixed page buttons don't check PageCount, so a page past the end shows an empty grid
	/// with a label such as 5/3.
	/// </summary>
	private void GoToPage1(object sender, RoutedEventArgs e)
	{
		this.CurrentPage = 1;
		this.RefreshPage(1);
	}

	private void GoToPage2(object sender, RoutedEventArgs e)
	{
		this.CurrentPage = 2;
		this.RefreshPage(2);
	}

	private void GoToPage3(object sender, RoutedEventArgs e)
	{
		this.CurrentPage = 3;
		this.RefreshPage(3);
	}

	private void GoToPage4(object sender, RoutedEventArgs e)
	{
		this.CurrentPage = 4;
		this.RefreshPage(4);
	}

	private void GoToPage5(object sender, RoutedEventArgs e)
	{
		this.CurrentPage = 5;
		this.RefreshPage(5);
	}

	private void GoToLastPage(object sender, RoutedEventArgs e)
	{
		// With an empty list PageCount is 0, so CurrentPage becomes 0 and the label reads 0/0.
		this.CurrentPage = this.PageCount;
		this.RefreshPage(this.PageCount);
	}

	private void OnUseRegexChanged(object sender, RoutedEventArgs e)
	{
		CheckBox checkBox = sender as CheckBox;
		if (checkBox != null)
		{
			// An indeterminate checkbox, whose IsChecked is null, counts as off.
			this.useRegex = (checkBox.IsChecked ?? false);
		}
	}

	private void OpenUserAssistView(object sender, RoutedEventArgs e)
	{
		// GetPath_Apps ends with a directory separator, so the file name can be appended directly.
		Utilities.OpenFile(AppForStrings.GetPath_Apps() + "UserAssistView.exe");
		base.WindowState = WindowState.Minimized;
	}

	private void OpenExecutedProgramsList(object sender, RoutedEventArgs e)
	{
		Utilities.OpenFile(AppForStrings.GetPath_Apps() + "ExecutedProgramsList.exe");
		base.WindowState = WindowState.Minimized;
	}

	private void OpenLastActivityView(object sender, RoutedEventArgs e)
	{
		Utilities.OpenFile(AppForStrings.GetPath_Apps() + "LastActivityView.exe");
		base.WindowState = WindowState.Minimized;
	}

	private void OpenRegistryFinder(object sender, RoutedEventArgs e)
	{
		Utilities.OpenFile(AppForStrings.GetPath_Apps() + "RegistryFinder.exe");
		base.WindowState = WindowState.Minimized;
	}

	private void ResetSearch(object sender, RoutedEventArgs e)
	{
		this.fileSearcher.StopSearch();
		// A cancelled CancellationTokenSource can't be reset, so a fresh one replaces it, and
		// later searches must read the field again to get the new token.
		this.cancellationSource.Cancel();
		this.cancellationSource = new CancellationTokenSource();
		this.cancelButton.Visibility = Visibility.Visible;
		this.startSearchButton.Visibility = Visibility.Visible;
		this.restartSearchButton.Visibility = Visibility.Hidden;
		this.searchProgressPanel.Visibility = Visibility.Hidden;
		this.checkImage.Visibility = Visibility.Visible;
		this.resultsGrid.Visibility = Visibility.Hidden;
		// The rest returns the search tab to its starting state: results cleared, timer at zero,
		// folder cleared and export flag off.
		this.resultsGrid.Items.Clear();
		this.exportingLabel.Visibility = Visibility.Hidden;
		this.exportStarted = false;
		this.elapsedTime = TimeSpan.FromSeconds(0.0);
		this.currentFolderLabel.Content = null;
		this.currentFolder = "";
		this.elapsedLabel.Content = "00:00:00";
	}
}
