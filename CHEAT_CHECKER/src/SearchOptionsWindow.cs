/*
 * Lets the user choose where a later scan should look and whether the icon and signature checks
 * run, and stores the result in the SearchOptions object held on the window. Three modes fill
 * SearchPaths: a fixed set of user folders, the visible top-level folders of the system drive, or
 * drive roots toggled in a pop-up list. The first two replace the list, while each drive click
 * adds to or removes from whatever the list already holds. Each mode handler also swaps arrows,
 * icons and captions so the chosen mode's button reads "Choosen" and the other two "Choose".
 * Search refuses an empty list; otherwise it logs each path and closes, while Clear closes with
 * SearchPaths set to null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Core;
using Core.Classes;

public partial class SearchOptionsWindow : Window, IDisposable
{
      /// <summary>
      /// The result read after the window closes. Every handler writes into this one instance, so
      /// it must be assigned before any button can be clicked.
      /// </summary>
      public SearchOptions Options;
      /// <summary>
      /// A snapshot of the drives taken once in the constructor, so a drive attached while the
      /// window is open does not appear in the list.
      /// </summary>
      public DriveInfo[] Drives;

      /// <summary>
      /// Sets the starting visuals and the empty options, then fills every caption from the
      /// translation table.
      /// </summary>
      public SearchOptionsWindow()
      {
            InitializeComponent();
            this.Options = null;
            // The drive list panel is built from this array each time it opens.
            this.Drives = DriveInfo.GetDrives();
            this.FastSearchArrow.Visibility = Visibility.Hidden;
            this.ManualSearchArrow.Visibility = Visibility.Hidden;
            this.DriveSearchArrow.Visibility = Visibility.Hidden;
            this.FastSearchActiveIcon.Visibility = Visibility.Visible;
            this.FastSearchIdleIcon.Visibility = Visibility.Hidden;
            this.FastSearchMarker.Visibility = Visibility.Visible;
            this.RootSearchArrow.Visibility = Visibility.Hidden;
            this.DriveIcon.Visibility = Visibility.Visible;
            this.ListArrow.Visibility = Visibility.Hidden;
            // Starts with both flags false and an empty list. Pressing Search without picking a
            // mode warns and keeps the window open, while ClearButton_Click returns null.
            this.Options = new SearchOptions
            {
                  IconSearchEnabled = false,
                  SignatureSearchEnabled = false,
                  SearchPaths = new List<string>()
            };
            // All three mode buttons start as "Choose", which matches the empty SearchPaths.
            this.FastSearchButton.Content = Translations.GetTranslationString("Choose");
            this.RootFoldersButton.Content = Translations.GetTranslationString("Choose");
            this.DriveListButton.Content = Translations.GetTranslationString("Choose");
            this.FastSearchLabel.Content = Translations.GetTranslationString("FastSearch");
            this.SystemDiskLabel.Content = Translations.GetTranslationString("SystemDisk");
            this.ManualSearchLabel.Content = Translations.GetTranslationString("ManualSearch");
            this.SearchTextLabel1.Content = Translations.GetTranslationString("SearchText1");
            this.SearchTextLabel2.Content = Translations.GetTranslationString("SearchText2");
            this.SearchTextLabel3.Content = Translations.GetTranslationString("SearchText3");
            this.SearchTextLabel4.Content = Translations.GetTranslationString("SearchText4");
            this.SearchTextLabel5.Content = Translations.GetTranslationString("SearchText5");
            this.SearchTextLabel6.Content = Translations.GetTranslationString("SearchText6");
            this.SearchLabel1.Content = Translations.GetTranslationString("Search1");
            this.SearchButton.Content = Translations.GetTranslationString("SearchBtn1");
            // Each size label is built from two translated pieces around a fixed figure. For
            // example, the ~4 label becomes SearchText11 + " ~4 " + SearchText12.
            this.SizeLabel4.Content = Translations.GetTranslationString("SearchText11") + " ~4 " + Translations.GetTranslationString("SearchText12");
            this.SizeLabel10.Content = Translations.GetTranslationString("SearchText11") + " ~10 " + Translations.GetTranslationString("SearchText12");
            this.FastSearchDescription.Text = Translations.GetTranslationString("SearchText7") + "\n" + Translations.GetTranslationString("SearchText8");
            this.SearchHintText.Text = Translations.GetTranslationString("SearchText9") + "\n" + Translations.GetTranslationString("SearchText10");
      }

      /// <summary>
      /// Disposing only closes the window, so a using block around the dialog closes it on exit.
      /// </summary>
      public void Dispose()
      {
            this.Close();
      }

      /// <summary>
      /// The left mouse button drags the window by any part of it that raises this event.
      /// </summary>
      private void OnWindowMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
      {
            this.DragMove();
      }

      /// <summary>
      /// Fast mode: replaces any earlier selection, including picked drives, with four folders of
      /// the current user.
      /// </summary>
      private void FastSearchButton_Click(object sender, RoutedEventArgs e)
      {
            this.FastSearchArrow.Visibility = Visibility.Visible;
            this.ManualSearchArrow.Visibility = Visibility.Hidden;
            this.DriveSearchArrow.Visibility = Visibility.Hidden;
            this.FastSearchActiveIcon.Visibility = Visibility.Hidden;
            this.FastSearchIdleIcon.Visibility = Visibility.Visible;
            this.FastSearchMarker.Visibility = Visibility.Visible;
            this.RootSearchArrow.Visibility = Visibility.Hidden;
            this.DriveIcon.Visibility = Visibility.Visible;
            this.ListArrow.Visibility = Visibility.Hidden;
            // Clearing first keeps a second click from adding the four folders twice.
            this.Options.SearchPaths.Clear();
            // Downloads is built by appending "\Downloads" to the profile path, for example
            // C:\Users\name → C:\Users\name\Downloads.
            this.Options.SearchPaths.Add(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + "\\Downloads");
            this.Options.SearchPaths.Add(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
            this.Options.SearchPaths.Add(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments));
            this.Options.SearchPaths.Add(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData));
            this.FastSearchButton.Content = Translations.GetTranslationString("Choosen");
            this.RootFoldersButton.Content = Translations.GetTranslationString("Choose");
            this.DriveListButton.Content = Translations.GetTranslationString("Choose");
      }

      /// <summary>
      /// Only shows and rebuilds the drive list. The mode and SearchPaths change when a row is
      /// clicked, not here.
      /// </summary>
      private void DriveListButton_Click(object sender, RoutedEventArgs e)
      {
            this.DriveListPanel.Visibility = Visibility.Visible;
            // The height starts at zero and grows by 90 for each listed drive. For example, three
            // ready drives give a height of 270.
            this.DriveListView.Height = 0.0;
            this.DriveListView.Items.Clear();
            this.DriveListView.Items.Refresh();
            foreach (DriveInfo drive in this.Drives)
            {
                  try
                  {
                        // Drives that are not ready, such as an empty card reader, are skipped and
                        // add no row or height.
                        if (drive.IsReady)
                        {
                              string volumeName = drive.VolumeLabel;
                              ImageSource icon = null;
                              // A drive that is still in SearchPaths keeps its green dot when the panel reopens.
                              ImageSource choose = new BitmapImage(new Uri(this.Options.SearchPaths.Contains(drive.Name) ? "pack://application:,,,/GreenDot.png" : "pack://application:,,,/GrayDot.png"));
                              // The icon follows DriveType. A type missing from this chain, such
                              // as CDRom, leaves the icon null.
                              if (drive.DriveType == DriveType.Removable) icon = new BitmapImage(new Uri("pack://application:,,,/Removable.png"));
                              else if (drive.DriveType == DriveType.Fixed) icon = new BitmapImage(new Uri("pack://application:,,,/Fixed.png"));
                              else if (drive.DriveType == DriveType.Ram) icon = new BitmapImage(new Uri("pack://application:,,,/Ram.png"));
                              else if (drive.DriveType == DriveType.Unknown) icon = new BitmapImage(new Uri("pack://application:,,,/Unknown.png"));
                              else if (drive.DriveType == DriveType.Network) icon = new BitmapImage(new Uri("pack://application:,,,/Network.png"));
                              else if (drive.DriveType == DriveType.NoRootDirectory) icon = new BitmapImage(new Uri("pack://application:,,,/NoRootDirectory.png"));
                              // The C:\ root overrides its type icon with the Windows image,
                              // whatever its DriveType.
                              if (drive.Name == "C:\\") icon = new BitmapImage(new Uri("pack://application:,,,/Windows.png"));
                              DevicesLogical item = new DevicesLogical
                              {
                                    Icon = icon,
                                    VolumeName = volumeName,
                                    VolumeLink = drive.Name,
                                    Choose = choose
                              };
                              this.DriveListView.Items.Add(item);
                              this.DriveListView.Height += 90.0;
                        }
                  }
                  catch (IOException ex)
                  {
                        // An IOException while reading one drive, for example from VolumeLabel,
                        // writes a console message and moves on to the next drive.
                        Console.WriteLine("Ошибка доступа к диску " + drive.Name + ": " + ex.Message);
                  }
            }
      }

      /// <summary>
      /// Manual mode: lists the top-level folders at the root of the drive that holds the system
      /// directory, replacing any earlier paths.
      /// </summary>
      private void RootFoldersButton_Click(object sender, RoutedEventArgs e)
      {
            this.FastSearchArrow.Visibility = Visibility.Hidden;
            this.ManualSearchArrow.Visibility = Visibility.Visible;
            this.DriveSearchArrow.Visibility = Visibility.Hidden;
            this.FastSearchButton.Content = Translations.GetTranslationString("Choose");
            this.RootFoldersButton.Content = Translations.GetTranslationString("Choosen");
            this.DriveListButton.Content = Translations.GetTranslationString("Choose");
            this.FastSearchActiveIcon.Visibility = Visibility.Visible;
            this.FastSearchIdleIcon.Visibility = Visibility.Hidden;
            this.FastSearchMarker.Visibility = Visibility.Hidden;
            this.RootSearchArrow.Visibility = Visibility.Visible;
            this.DriveIcon.Visibility = Visibility.Visible;
            this.ListArrow.Visibility = Visibility.Hidden;
            // The root comes from Environment.SystemDirectory. For example, C:\Windows\system32
            // gives C:\, so the directories listed are those directly under C:\.
            string[] directories = Directory.GetDirectories(Path.GetPathRoot(Environment.SystemDirectory));
            this.Options.SearchPaths.Clear();
            foreach (string directory in directories)
            {
                  DirectoryInfo info = new DirectoryInfo(directory);
                  
                  // A folder is skipped if it is named Windows in any letter case or carries
                  // either the Hidden or the System attribute. For example, Program Files is kept,
                  // while a hidden folder like ProgramData is dropped.
                  if (!info.Name.Equals("Windows", StringComparison.OrdinalIgnoreCase) 
                      && (info.Attributes & (FileAttributes.Hidden | FileAttributes.System)) == 0)
                  {
                        this.Options.SearchPaths.Add(directory);
                  }
            }
      }

      /// <summary>
      /// Toggles one drive root in SearchPaths without clearing it first, so roots picked after
      /// fast or manual mode are added to the folders those modes already put there.
      /// </summary>
      private void DriveItem_MouseLeftButtonDown(object sender, RoutedEventArgs e)
      {
            try
            {
                  // The clicked row, read from the template: the list selects it only after this handler.
                  if (((FrameworkElement)sender).DataContext is DevicesLogical item)
                  {
                        this.FastSearchArrow.Visibility = Visibility.Hidden;
                        this.ManualSearchArrow.Visibility = Visibility.Hidden;
                        this.DriveSearchArrow.Visibility = Visibility.Visible;
                        this.FastSearchButton.Content = Translations.GetTranslationString("Choose");
                        this.RootFoldersButton.Content = Translations.GetTranslationString("Choose");
                        this.DriveListButton.Content = Translations.GetTranslationString("Choosen");
                        this.FastSearchActiveIcon.Visibility = Visibility.Visible;
                        this.FastSearchIdleIcon.Visibility = Visibility.Hidden;
                        this.FastSearchMarker.Visibility = Visibility.Visible;
                        this.RootSearchArrow.Visibility = Visibility.Hidden;
                        this.DriveIcon.Visibility = Visibility.Hidden;
                        this.ListArrow.Visibility = Visibility.Visible;
                        string grayDot = "pack://application:,,,/GrayDot.png";
                        string greenDot = "pack://application:,,,/GreenDot.png";
                        // The row's VolumeLink is the drive name, for example "D:\", and the same
                        // string is matched when the list is rebuilt.
                        if (this.Options.SearchPaths.Contains(item.VolumeLink))
                        {
                              this.Options.SearchPaths.Remove(item.VolumeLink);
                              item.Choose = new BitmapImage(new Uri(grayDot));
                        }
                        else
                        {
                              this.Options.SearchPaths.Add(item.VolumeLink);
                              item.Choose = new BitmapImage(new Uri(greenDot));
                        }
                        // The list's items are refreshed so the changed Choose image of the row is
                        // shown.
                        this.DriveListView.Items.Refresh();
                  }
            }
            catch (Exception ex)
            {
                  // Any failure in the toggle is written to the log under this method's name
                  // instead of escaping the click handler.
                  Utilities.SaveLog(MethodBase.GetCurrentMethod().Name, ex.ToString());
            }
      }

      private void ExtendedSearchCheck_Click(object sender, RoutedEventArgs e)
      {
            // A sender that is not a CheckBox is ignored and leaves the flag unchanged.
            CheckBox checkBox = sender as CheckBox;
            if (checkBox != null)
            {
                  // An indeterminate (null) check state is stored as false.
                  this.Options.SignatureSearchEnabled = checkBox.IsChecked.GetValueOrDefault();
            }
      }

      private void FastSearchCheck_Click(object sender, RoutedEventArgs e)
      {
            CheckBox checkBox = sender as CheckBox;
            if (checkBox != null)
            {
                  // Same mapping as the signature-search flag: null counts as false.
                  this.Options.IconSearchEnabled = checkBox.IsChecked.GetValueOrDefault();
            }
      }

      /// <summary>
      /// Closes only when at least one path is selected. Otherwise it shows the message and leaves
      /// the window open for another choice.
      /// </summary>
      private void SearchButton_Click(object sender, RoutedEventArgs e)
      {
            // SearchPaths stays empty until a mode is chosen (null is set only in
            // ClearButton_Click, which closes the window).
            if (this.Options.SearchPaths.Count == 0)
            {
                  DialogService.ShowMessage("No type of search choosen!", 2);
                  return;
            }
            // Each selected path is written to the log under the key "1" before closing.
            foreach (string path in this.Options.SearchPaths)
            {
                  Utilities.SaveLog("1", path);
            }
            // Options stays filled after Close for the code that opened the window to read.
            this.Close();
      }

      private void CloseDriveListButton_Click(object sender, RoutedEventArgs e)
      {
            // Hides the drive panel but keeps every drive already toggled in SearchPaths.
            this.DriveListPanel.Visibility = Visibility.Hidden;
      }

      /// <summary>
      /// Cancels the selection: the flags keep their values, but the path list is dropped.
      /// </summary>
      private void ClearButton_Click(object sender, RoutedEventArgs e)
      {
            // Callers can tell a cancel (null) apart from a confirmed selection, which Search only
            // allows with at least one path.
            this.Options.SearchPaths = null;
            this.Close();
      }

      /// <summary>
      /// Plain holder for the chosen paths and the two flags, with no checks in the setters.
      /// </summary>
      public class SearchOptions
      {
            private List<string> _searchPaths;

            /// <summary>
            /// Nullable, so a flag that was never set reads null. The window's constructor sets
            /// both to false.
            /// </summary>
            private bool? _iconSearchEnabled;

            private bool? _signatureSearchEnabled;

            public List<string> SearchPaths
            {
                  get
                  {
                        return this._searchPaths;
                  }
                  set
                  {
                        this._searchPaths = value;
                  }
            }

            public bool? IconSearchEnabled
            {
                  get
                  {
                        return this._iconSearchEnabled;
                  }
                  set
                  {
                        this._iconSearchEnabled = value;
                  }
            }

            public bool? SignatureSearchEnabled
            {
                  get
                  {
                        return this._signatureSearchEnabled;
                  }
                  set
                  {
                        this._signatureSearchEnabled = value;
                  }
            }
      }
}
