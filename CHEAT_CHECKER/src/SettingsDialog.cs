/*
 * Builds its whole layout in code, 480 wide with the height taken from the content: two checkboxes
 * stacked above a save button, each text fetched from Translations. Saving stores both states,
 * writes them with Save, confirms and closes. Dispose only closes the window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Core;
using CHEAT_CHECKER.Properties;

/// <summary>
/// The settings dialog: the caller sets both toggles from the settings, and the button saves them.
/// </summary>
public class SettingsDialog : Window, IDisposable
{
    /// <summary>
    /// These fields are declared as ToggleButton but hold CheckBox instances, so callers can read
    /// and set IsChecked directly.
    /// </summary>
    public ToggleButton ToggleButton_Discord;
    public ToggleButton ToggleButton_AvatarCache;

    public SettingsDialog()
    {
        Title = Translations.GetTranslationString("Settings");
        Width = 480;
        SizeToContent = SizeToContent.Height;
        WindowStartupLocation = WindowStartupLocation.CenterScreen;
        ResizeMode = ResizeMode.NoResize;
        var panel = new StackPanel { Margin = new Thickness(16) };
        ToggleButton_Discord = new CheckBox { Content = Translations.GetTranslationString("Settings1"), Margin = new Thickness(0, 4, 0, 4) };
        ToggleButton_AvatarCache = new CheckBox { Content = Translations.GetTranslationString("Settings3"), Margin = new Thickness(0, 4, 0, 4) };
        var saveButton = new Button { Content = Translations.GetTranslationString("SaveAndExit"), Margin = new Thickness(0, 12, 0, 0), Padding = new Thickness(8, 4, 8, 4) };
        saveButton.Click += SaveAndExit;
        panel.Children.Add(ToggleButton_Discord);
        panel.Children.Add(ToggleButton_AvatarCache);
        panel.Children.Add(saveButton);
        Content = panel;
    }

    private void SaveAndExit(object sender, RoutedEventArgs e)
    {
        // GetValueOrDefault turns an indeterminate checkbox into false.
        Settings.Default.EnabledDiscordRTC = ToggleButton_Discord.IsChecked.GetValueOrDefault();
        Settings.Default.EnabledAvatarCache = ToggleButton_AvatarCache.IsChecked.GetValueOrDefault();
        // Save writes the user-scoped values to the user's settings file; without it the changes
        // last only for this run.
        Settings.Default.Save();
        DialogService.ShowMessage(Translations.GetTranslationString("SettingsSaved"), 2);
        Close();
    }

    public void Dispose()
    {
        Close();
    }
}
