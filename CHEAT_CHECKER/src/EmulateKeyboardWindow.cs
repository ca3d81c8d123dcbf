/*
 * Opens a small always-on-top window whose button starts or pauses a 1.5-second timer. Each tick
 * sends the next key from a fixed list to whichever window has focus, cycling through the keys in
 * order. Closing the window stops the timer, and a failed key press also stops it and logs the
 * error.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Core;
using WindowsInput;
using WindowsInput.Native;

/// <summary>
/// In-game check: while started, presses the keys that open common cheat menus into the game, one
/// after another, so that a hidden menu shows itself.
/// </summary>
public class EmulateKeyboardWindow : Window, IDisposable
{
    private static readonly VirtualKeyCode[] CheatMenuKeys = { VirtualKeyCode.INSERT, VirtualKeyCode.HOME, VirtualKeyCode.END, VirtualKeyCode.DELETE };

    private readonly InputSimulator inputSimulator = new InputSimulator();
    private readonly DispatcherTimer timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1.5) };
    private readonly Button startButton;
    /// <summary>
    /// Index into CheatMenuKeys. It is not reset on pause, so restarting continues from the key
    /// that would have come next.
    /// </summary>
    private int nextKey;

    public EmulateKeyboardWindow()
    {
        Title = Translations.GetTranslationString("EmulateClicks");
        Width = 320;
        Height = 120;
        Topmost = true;
        WindowStartupLocation = WindowStartupLocation.CenterScreen;
        startButton = new Button { Content = Translations.GetTranslationString("StartInGame"), Margin = new Thickness(16) };
        startButton.Click += StartOrPause;
        Content = startButton;
        timer.Tick += PressNextKey;
        // Dispose calls Close, so disposing also stops the timer through this handler.
        Closed += (sender, e) => timer.Stop();
    }

    private void StartOrPause(object sender, RoutedEventArgs e)
    {
        if (timer.IsEnabled)
            timer.Stop();
        else
            timer.Start();
        // Read after toggling, so the label names what the next click will do.
        startButton.Content = Translations.GetTranslationString(timer.IsEnabled ? "StopInGame" : "StartInGame");
    }

    private void PressNextKey(object sender, EventArgs e)
    {
        try
        {
            inputSimulator.Keyboard.KeyPress(CheatMenuKeys[nextKey]);
            // For example, after index 3 (DELETE) the index wraps back to 0 (INSERT).
            nextKey = (nextKey + 1) % CheatMenuKeys.Length;
        }
        catch (Exception ex)
        {
            timer.Stop();
            Utilities.SaveLog(nameof(PressNextKey), ex.ToString());
        }
    }

    public void Dispose()
    {
        Close();
    }
}
