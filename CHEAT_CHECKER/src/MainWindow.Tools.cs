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

	public int PageCount
	{
		get
		{
			return (int)Math.Ceiling((double)this.allActivityFiles.Count / (double)this.PageSize);
		}
	}

	private void RefreshPage(int page)
	{
		this.filesDataGrid.Items.Clear();
		foreach (FoundedFile_LastActivity file in this.allActivityFiles.Skip((page - 1) * this.PageSize).Take(this.PageSize))
		{
			this.filesDataGrid.Items.Add(file);
		}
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
		if (this.CurrentPage < this.PageCount)
		{
			this.CurrentPage++;
			this.RefreshPage(this.CurrentPage);
		}
	}

	private void DispatchStatusUpdate(string displayName, string filePath, string time)
	{
		ActivityAdder adder = new ActivityAdder();
		adder.FilePath = filePath;
		adder.DisplayName = displayName;
		adder.Time = time;
		adder.ParentWindow = this;
		Application.Current.Dispatcher.Invoke(new Action(adder.AddActivityEntry));
	}

	private string RemoveInvalidXmlChars(string text)
	{
		// Characters above U+FFFF come as surrogate pairs: a pair stays, a lone surrogate goes.
		string pattern = "[^\\u0009\\u000A\\u000D\\u0020-\\uD7FF\\uE000-\\uFFFD\\uD800-\\uDFFF]|[\\uD800-\\uDBFF](?![\\uDC00-\\uDFFF])|(?<![\\uD800-\\uDBFF])[\\uDC00-\\uDFFF]";
		return Regex.Replace(text, pattern, string.Empty);
	}

	public void AddFoundedFile(string deviceName, string description, string createdDate, string lastPlugDate, string isOnline, string driveLetter, string isAlert, string vendorId, string productId)
	{
		FoundedFileUpdate update = new FoundedFileUpdate();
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
			Application.Current.Dispatcher.Invoke(new Action(update.AddUsbDevice));
		}
		catch (Exception ex)
		{
			Utilities.SaveLog(MethodBase.GetCurrentMethod().Name, ex.ToString());
		}
	}

	public void ApplyResultsOnUi()
	{
		try
		{
			Application.Current.Dispatcher.Invoke(new Action(this.Start_ShowUSBEvens));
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

	public void UpdateOnUiThread()
	{
		try
		{
			Application.Current.Dispatcher.Invoke(new Action(this.Fill_DataGrid_AppInit_DLLs));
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
			string path = (this.registryGrid.CurrentCell.Item as ReestrKey).Path;
			Utilities.OpenFileOrPath(path);
		}
		catch (Exception ex)
		{
			Utilities.SaveLog(MethodBase.GetCurrentMethod().Name, ex.ToString());
		}
	}

	private static bool EnableDusmService()
	{
		bool result;
		try
		{
			using (ServiceController serviceController = new ServiceController("DusmSvc"))
			{
				if (serviceController.Status != ServiceControllerStatus.Running)
				{
					if (serviceController.StartType != ServiceStartMode.Automatic)
					{
						Utilities.ChangeServiceConfig(serviceController, ServiceStartMode.Automatic);
						serviceController.Refresh();
					}
					serviceController.Start();
					serviceController.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(10.0));
				}
			}
			result = true;
		}
		catch
		{
			result = false;
		}
		return result;
	}

	private void ShowDropdownPanel(object sender, RoutedEventArgs e)
	{
		this.dropdownPanel.Visibility = Visibility.Hidden;
	}

	private void ToggleDropdownPanel(object sender, RoutedEventArgs e)
	{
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

	private void RunWithBusyIndicator(object sender, RoutedEventArgs e)
	{
		this.busyIndicator.Visibility = Visibility.Visible;
		DialogService.B0316402();
		this.busyIndicator.Visibility = Visibility.Hidden;
	}

	private void CopyIpAddress(object sender, MouseButtonEventArgs e)
	{
		try
		{
			this.busyIndicator.Visibility = Visibility.Visible;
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
		DialogService.ww(ProjectInfo.IP);
		this.busyIndicator.Visibility = Visibility.Hidden;
	}

	private void ShowCategoryView(object sender, MouseButtonEventArgs e)
	{
		Grid grid = this.FindActivePanelExcept(this.hostGrid);
		if (grid == null)
		{
			return;
		}
		this.SwitchPanelWithFade(grid, this.hostGrid);
		this.categoryLabel.Content = Translations.GetTranslationString("Other");
		this.categoryBorder.Visibility = Visibility.Hidden;
		this.infoLabel.Visibility = Visibility.Visible;
		this.infoIcon.Visibility = Visibility.Visible;
		this.panelBorder.Visibility = Visibility.Hidden;
		this.titleIcon.Visibility = Visibility.Visible;
		this.titleLabel.Visibility = Visibility.Visible;
		this.statusBorder.Visibility = Visibility.Hidden;
		this.subtitleIcon.Visibility = Visibility.Visible;
		this.subtitleLabel.Visibility = Visibility.Visible;
		this.actionBorder.Visibility = Visibility.Hidden;
		this.otherIcon1.Visibility = Visibility.Visible;
		this.detailLabel1.Visibility = Visibility.Visible;
		this.detailBorder.Visibility = Visibility.Hidden;
		this.detailLabel2.Visibility = Visibility.Visible;
		this.detailIcon.Visibility = Visibility.Visible;
		this.pathBorder.Visibility = Visibility.Visible;
		this.detailLabel3.Visibility = Visibility.Hidden;
		this.secondaryIcon.Visibility = Visibility.Hidden;
		this.footerBorder.Visibility = Visibility.Hidden;
		this.footerIcon.Visibility = Visibility.Visible;
		this.footerLabel.Visibility = Visibility.Visible;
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

	private void ShowOptionsDialog(object sender, RoutedEventArgs e)
	{
		this.busyIndicator.Visibility = Visibility.Visible;
		new CheckMacrosWindow().ShowDialog();
		this.busyIndicator.Visibility = Visibility.Hidden;
	}

	private void ShowGameDialog(object sender, RoutedEventArgs e)
	{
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
			string fileName = Path.Combine("C:\\Program Files\\Common Files\\Microsoft Shared\\ink", "TabTip.exe");
			Process[] processesByName = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(fileName));
			if (processesByName.Length == 0)
			{
				Process.Start(fileName);
				Thread.Sleep(500);
				processesByName = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(fileName));
				if (processesByName.Length == 0)
				{
					string text2 = "C:\\Windows\\System32\\osk.exe";
					Process[] processesByName2 = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(text2));
					if (processesByName2.Length == 0)
					{
						Process.Start(text2);
					}
					else if (DialogService.ShowMessage("", 1) == MessageBoxResult.Yes)
					{
						foreach (Process process in processesByName2)
						{
							process.Kill();
							process.WaitForExit();
						}
						Process.Start(text2);
					}
				}
			}
			else if (DialogService.ShowMessage("", 1) == MessageBoxResult.Yes)
			{
				foreach (Process process2 in processesByName)
				{
					process2.Kill();
					process2.WaitForExit();
				}
				Process.Start(fileName);
			}
		}
		catch (Exception ex)
		{
			MessageBox.Show("Не удалось запустить экранную клавиатуру: " + ex.Message);
		}
	}

	private void ToggleSoundIcon(object sender, RoutedEventArgs e)
	{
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
		this.CurrentPage = this.PageCount;
		this.RefreshPage(this.PageCount);
	}

	private void OnOptionCheckedChanged(object sender, RoutedEventArgs e)
	{
		CheckBox checkBox = sender as CheckBox;
		if (checkBox != null)
		{
			this.isOptionChecked = (checkBox.IsChecked ?? false);
		}
	}

	private void OpenUserAssistView(object sender, RoutedEventArgs e)
	{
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
		this.cancellationSource.Cancel();
		this.cancellationSource = new CancellationTokenSource();
		this.cancelButton.Visibility = Visibility.Visible;
		this.pauseButton.Visibility = Visibility.Visible;
		this.openFolderButton.Visibility = Visibility.Hidden;
		this.searchIdlePanel.Visibility = Visibility.Hidden;
		this.checkImage.Visibility = Visibility.Visible;
		this.resultsGrid.Visibility = Visibility.Hidden;
		this.resultsGrid.Items.Clear();
		this.exportingLabel.Visibility = Visibility.Hidden;
		this.exportStarted = false;
		this.elapsedTime = TimeSpan.FromSeconds(0.0);
		this.counterLabel.Content = null;
		this.currentFilter = "";
		this.elapsedLabel.Content = "00:00:00";
	}
}
