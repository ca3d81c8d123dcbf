/*
 * Shows a small dialog for choosing one of four interface languages. Each option's click handler
 * plays a click sound, stores the language number (1 to 4) in the persisted application settings,
 * saves at once, and leaves only its own option checked. PlaySound also sets isChanged.
 * CloseDialog reads that flag to decide whether to show a notice before closing. The constructor
 * fills the labels from translation keys.
 */
#pragma warning disable CS8981
#pragma warning disable IDE1006
#pragma warning disable IDE0060
#pragma warning disable CS8604
#pragma warning disable CS8625
#pragma warning disable CS0169
#pragma warning disable CS0649
using System;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Core;
using CHEAT_CHECKER.Properties;
#nullable disable

public partial class LanguageWindow : Window, System.IDisposable
{
    /// <summary>
    /// CloseDialog sets this to Cancel on every close, even after a language was saved.
    /// </summary>
    public MessageBoxResult CloseResult { get; set; }

    private SoundPlayer BTNClickSound = new(Core.Properties.Resources.Click2);
    /// <summary>
    /// Becomes true on the first option click and is never reset, so picking the already active
    /// language still triggers the notice on close.
    /// </summary>
    private bool isChanged = false;

    public LanguageWindow()
    {
        InitializeComponent();
        ChangeLanguageLabel.Content = Translations.GetTranslationString("ChangeLaung");
        CloseButton.Content = Translations.GetTranslationString("EditAndClose");
        // Each language in its own name, in the order of its AppLanguage value.
        Language1Option.Content = "Русский";
        Language2Option.Content = "English";
        Language3Option.Content = "Українська";
        Language4Option.Content = "中文";
    }

    private void CloseDialog(object sender, RoutedEventArgs e)
    {
        if (isChanged)
        {
            // The dialog is hidden first so it does not stay on screen while the notice is shown.
            Hide();
            DialogService.ShowMessage(Translations.GetTranslationString("ForRestrat"), 2);
        }
        CloseResult = MessageBoxResult.Cancel;
        Close();
    }

    /// <summary>
    /// Dispose only closes the window, so a using block around the dialog closes it on exit.
    /// </summary>
    public void Dispose()
    {
        Close();
    }

    private void DragDialog(object sender, MouseButtonEventArgs e)
    {
        // WPF's DragMove requires the left mouse button to be held, so this handler must be tied
        // to a left-button press.
        DragMove();
    }

    private void PlaySound()
    {
        BTNClickSound.Play();
        // Every language handler calls this, so any option click marks the dialog as changed.
        isChanged = true;
    }

    private void ToggleButton_Click(object sender, RoutedEventArgs e)
    {
        PlaySound();
        Settings.Default.AppLanguage = 1;
        // Saved immediately, so the choice persists even though closing reports Cancel.
        Settings.Default.Save();
        // All four options are set explicitly so exactly one stays checked, including the clicked
        // one.
        Language2Option.IsChecked = false;
        Language1Option.IsChecked = true;
        Language3Option.IsChecked = false;
        Language4Option.IsChecked = false;
    }

    private void ToggleButton_Click_1(object sender, RoutedEventArgs e)
    {
        PlaySound();
        Settings.Default.AppLanguage = 2;
        Settings.Default.Save();
        Language2Option.IsChecked = true;
        Language1Option.IsChecked = false;
        Language3Option.IsChecked = false;
        Language4Option.IsChecked = false;
    }

    private void ToggleButton_Click_2(object sender, RoutedEventArgs e)
    {
        PlaySound();
        Settings.Default.AppLanguage = 3;
        Settings.Default.Save();
        Language2Option.IsChecked = false;
        Language1Option.IsChecked = false;
        Language3Option.IsChecked = true;
        Language4Option.IsChecked = false;
    }

    private void ToggleButton_Click_3(object sender, RoutedEventArgs e)
    {
        PlaySound();
        Settings.Default.AppLanguage = 4;
        Settings.Default.Save();
        Language2Option.IsChecked = false;
        Language1Option.IsChecked = false;
        Language3Option.IsChecked = false;
        Language4Option.IsChecked = true;
    }
}
