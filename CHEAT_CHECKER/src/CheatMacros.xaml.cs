/*
 * Runs a draggable window where the user paints fading strokes over crosshair images. A mouse
 * press on the sample grid starts a stroke and a 50 ms timer. Each tick thickens the pen and
 * begins a fresh polyline at the cursor, while mouse moves add points to whichever polyline is
 * newest. Releasing the button or leaving the grid stops the timer, resets the thickness and fades
 * the newest polyline out. The swatch handlers pick the brush for later polylines, and the
 * crosshair buttons swap the visible images and wipe the canvas.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

using Core;
using Application = System.Windows.Application;
using System.Windows.Media.Animation;
using System.Windows.Threading;

/// <summary>
/// Логика взаимодействия для CheckMacrosWindow.xaml
/// </summary>
public partial class CheckMacrosWindow : Window, IDisposable
{
    /// <summary>
    /// True from a press on the sample grid until the next release or leave; MouseMove and
    /// Timer_Tick draw nothing while it is false.
    /// </summary>
    private bool _isDrawing;
    private Point _startPoint;
    /// <summary>
    /// Newest polyline on the canvas, replaced on every UpdateCurrentLine call, so mouse moves only
    /// ever extend the latest one.
    /// </summary>
    private Polyline _currentPolyline;
    private DispatcherTimer _timer;
    /// <summary>
    /// Stroke thickness for the next polyline; it grows by _scaleRate per timer tick and is reset
    /// to 1 in StopDrawing.
    /// </summary>
    private double _delta;
    /// <summary>
    /// With a 50 ms interval, 0.1 per tick adds 2 units of thickness per second held: after one
    /// second _delta is 1 + 20 × 0.1 = 3.
    /// </summary>
    private double _scaleRate;
    /// <summary>
    /// Brush given to each new polyline; changing it does not recolor polylines already on the
    /// canvas, because each keeps the Stroke it was created with.
    /// </summary>
    private Brush paintBrush = Brushes.White;

    public CheckMacrosWindow()
    {
        InitializeComponent();

        _delta = 1;
        _scaleRate = 0.1;

        _timer = new DispatcherTimer();
        _timer.Interval = TimeSpan.FromMilliseconds(50);
        _timer.Tick += Timer_Tick;

        whiteSwatch.Visibility = Visibility.Visible;
        redSwatch.Visibility = Visibility.Hidden;
        yellowSwatch.Visibility = Visibility.Hidden;

        greenSwatch.Visibility = Visibility.Hidden;
        azureSwatch.Visibility = Visibility.Hidden;
        blueSwatch.Visibility = Visibility.Hidden;
        purpleSwatch.Visibility = Visibility.Hidden;

        // Captions are set in code from Translations lookups by key.
        detectMacrosLabel.Content = Translations.GetTranslationString("DetectMacros");
        standardCrosshairButton.Content = Translations.GetTranslationString("StandartCrosshair");
        cs2ModelsButton.Content = Translations.GetTranslationString("Cs2modelsCrosshair");
        clearCanvasButton.Content = Translations.GetTranslationString("ClearCanvas");
        shablonsCanvasLabel.Content = Translations.GetTranslationString("ShablonsCanvas");
        settingsCanvasLabel.Content = Translations.GetTranslationString("SettingsCanvas");
        colorsCanvasLabel.Content = Translations.GetTranslationString("ColorsCanvas");
    }

    public void Dispose()
    {
        Close();
    }

    private void borderMain_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        // DragMove must run while the left button is down, which this handler ensures, and it lets
        // the window be moved by dragging the border.
        DragMove();
    }

    private void btnExit_Click(object sender, RoutedEventArgs e)
    {
        Close();
    }

    private void Timer_Tick(object sender, EventArgs e)
    {
        // Thickness grows before the new polyline is made, so each segment drawn while the button
        // is held is thicker than the one before.
        _delta += _scaleRate;

        // Each tick starts a separate polyline at the cursor; the previous one stays on the canvas
        // at its own thickness.
        if (_currentPolyline != null && _isDrawing)
        {
            Point position = Mouse.GetPosition(drawingCanvas);

            // Continuously update the current drawing line
            UpdateCurrentLine(position);
        }
    }

    private void sampleGrid_MouseDown(object sender, MouseButtonEventArgs e)
    {
        // MouseMove relies on this flag to know that _currentPolyline exists; the flag stays true
        // until StopDrawing.
        _isDrawing = true;

        // Start drawing a new polyline when a mouse button is pressed
        _startPoint = e.GetPosition(drawingCanvas);

        // Initialize the current drawing line
        UpdateCurrentLine(_startPoint);
        // The first tick comes 50 ms after this, so the polyline made on the press uses the
        // current _delta, which is 1 after start-up or after StopDrawing.
        _timer.Start();
    }

    private void sampleGrid_MouseMove(object sender, MouseEventArgs e)
    {
        if (!_isDrawing)
            return;

        // When mouse is held down and dragged, add new points to the polyline
        Point endPoint = e.GetPosition(drawingCanvas);

        _currentPolyline.Points.Add(endPoint);

        _startPoint = endPoint;
    }

    private void sampleGrid_MouseUp(object sender, MouseButtonEventArgs e)
    {
        StopDrawing();
    }

    private void sampleGrid_MouseLeave(object sender, MouseEventArgs e)
    {
        StopDrawing();
    }

    /// <summary>
    /// Runs both on release and on leaving the grid. Only the polyline in _currentPolyline is
    /// faded; earlier polylines made during a held press remain until the canvas is cleared.
    /// </summary>
    private void StopDrawing()
    {
        _isDrawing = false;
        _timer.Stop();
        _delta = 1; // Reset to original size

        // Implement a gradual fading effect for the drawing by removing the last line gradually
        AnimateLineRemoval(_currentPolyline);
    }

    private void UpdateCurrentLine(Point position)
    {
        // A new Polyline is created on every call because StrokeThickness applies to the whole
        // shape, and each tick needs the larger _delta.
        _currentPolyline = new Polyline
        {
            Stroke = paintBrush,
            StrokeThickness = _delta
        };

        _currentPolyline.Points.Add(position);
        drawingCanvas.Children.Add(_currentPolyline);
    }

    private void AnimateLineRemoval(Polyline Line)
    {
        // Null when StopDrawing runs before any press has created a polyline, for example when the
        // mouse leaves the grid without a click.
        if (Line == null)
            return;

        var fadeOutAnimation = new DoubleAnimation
        {
            From = 1,
            To = 0,
            Duration = new Duration(TimeSpan.FromSeconds(3)), // Adjust the duration of the fading effect
            FillBehavior = FillBehavior.HoldEnd // Keep the target opacity after the animation ends
        };

        // The handler captures Line, so the faded polyline is the one removed even if
        // _currentPolyline has since moved on to a newer stroke.
        fadeOutAnimation.Completed += (sender, e) =>
        {
            drawingCanvas.Children.Remove(Line); // Remove the line after the animation completes
        };

        Line.BeginAnimation(OpacityProperty, fadeOutAnimation); // Apply the animation to the Line's opacity
    }

    /// <summary>
    /// Every swatch handler follows this pattern: it hides all seven selection markers except its
    /// own and sets paintBrush, which takes effect from the next polyline created.
    /// </summary>
    private void borderWhite_MouseDown(object sender, MouseButtonEventArgs e)
    {
        whiteSwatch.Visibility = Visibility.Visible;
        redSwatch.Visibility = Visibility.Hidden;
        yellowSwatch.Visibility = Visibility.Hidden;

        greenSwatch.Visibility = Visibility.Hidden;
        azureSwatch.Visibility = Visibility.Hidden;
        blueSwatch.Visibility = Visibility.Hidden;
        purpleSwatch.Visibility = Visibility.Hidden;

        paintBrush = Brushes.White;
    }

    private void borderRed_MouseDown(object sender, MouseButtonEventArgs e)
    {
        whiteSwatch.Visibility = Visibility.Hidden;
        redSwatch.Visibility = Visibility.Visible;
        yellowSwatch.Visibility = Visibility.Hidden;

        greenSwatch.Visibility = Visibility.Hidden;
        azureSwatch.Visibility = Visibility.Hidden;
        blueSwatch.Visibility = Visibility.Hidden;
        purpleSwatch.Visibility = Visibility.Hidden;

        paintBrush = Brushes.Red;
    }

    private void borderYellow_MouseDown(object sender, MouseButtonEventArgs e)
    {
        whiteSwatch.Visibility = Visibility.Hidden;
        redSwatch.Visibility = Visibility.Hidden;
        yellowSwatch.Visibility = Visibility.Visible;

        greenSwatch.Visibility = Visibility.Hidden;
        azureSwatch.Visibility = Visibility.Hidden;
        blueSwatch.Visibility = Visibility.Hidden;
        purpleSwatch.Visibility = Visibility.Hidden;

        paintBrush = Brushes.Yellow;
    }

    private void borderGreen_MouseDown(object sender, MouseButtonEventArgs e)
    {
        whiteSwatch.Visibility = Visibility.Hidden;
        redSwatch.Visibility = Visibility.Hidden;
        yellowSwatch.Visibility = Visibility.Hidden;

        greenSwatch.Visibility = Visibility.Visible;
        azureSwatch.Visibility = Visibility.Hidden;
        blueSwatch.Visibility = Visibility.Hidden;
        purpleSwatch.Visibility = Visibility.Hidden;

        paintBrush = Brushes.LightGreen;
    }

    /// <summary>
    /// Shows azureSwatch and paints with Brushes.Azure.
    /// </summary>
    private void borderAqua_MouseDown(object sender, MouseButtonEventArgs e)
    {
        whiteSwatch.Visibility = Visibility.Hidden;
        redSwatch.Visibility = Visibility.Hidden;
        yellowSwatch.Visibility = Visibility.Hidden;

        greenSwatch.Visibility = Visibility.Hidden;
        azureSwatch.Visibility = Visibility.Visible;
        blueSwatch.Visibility = Visibility.Hidden;
        purpleSwatch.Visibility = Visibility.Hidden;

        paintBrush = Brushes.Azure;
    }

    /// <summary>
    /// Shows blueSwatch and paints with Brushes.Blue.
    /// </summary>
    private void borderTurquoise_MouseDown(object sender, MouseButtonEventArgs e)
    {
        whiteSwatch.Visibility = Visibility.Hidden;
        redSwatch.Visibility = Visibility.Hidden;
        yellowSwatch.Visibility = Visibility.Hidden;

        greenSwatch.Visibility = Visibility.Hidden;
        azureSwatch.Visibility = Visibility.Hidden;
        blueSwatch.Visibility = Visibility.Visible;
        purpleSwatch.Visibility = Visibility.Hidden;

        paintBrush = Brushes.Blue;
    }

    /// <summary>
    /// Shows purpleSwatch and paints with Brushes.MediumPurple.
    /// </summary>
    private void borderBlue_MouseDown(object sender, MouseButtonEventArgs e)
    {
        whiteSwatch.Visibility = Visibility.Hidden;
        redSwatch.Visibility = Visibility.Hidden;
        yellowSwatch.Visibility = Visibility.Hidden;

        greenSwatch.Visibility = Visibility.Hidden;
        azureSwatch.Visibility = Visibility.Hidden;
        blueSwatch.Visibility = Visibility.Hidden;
        purpleSwatch.Visibility = Visibility.Visible;

        paintBrush = Brushes.MediumPurple;
    }

    private void Clear_Click(object sender, RoutedEventArgs e)
    {
        // Removes every stroke at once, including strokes that are still fading.
        drawingCanvas.Children.Clear();
    }

    /// <summary>
    /// Shows crosshair images three to six and hides one and two, then clears the canvas so old
    /// strokes do not sit over the new template.
    /// </summary>
    private void BtnStandart_Click(object sender, RoutedEventArgs e)
    {
        crosshairImageOne.Visibility = Visibility.Hidden;
        crosshairImageTwo.Visibility = Visibility.Hidden;
        crosshairImageThree.Visibility = Visibility.Visible;
        crosshairImageFour.Visibility = Visibility.Visible;

        crosshairImageFive.Visibility = Visibility.Visible;
        crosshairImageSix.Visibility = Visibility.Visible;

        drawingCanvas.Children.Clear();
    }

    /// <summary>
    /// The reverse of BtnStandart_Click: images one and two are visible, three to six are hidden,
    /// and the canvas is cleared.
    /// </summary>
    private void CrossCs2Models_Click(object sender, RoutedEventArgs e)
    {
        crosshairImageOne.Visibility = Visibility.Visible;
        crosshairImageTwo.Visibility = Visibility.Visible;
        crosshairImageThree.Visibility = Visibility.Hidden;
        crosshairImageFour.Visibility = Visibility.Hidden;

        crosshairImageFive.Visibility = Visibility.Hidden;
        crosshairImageSix.Visibility = Visibility.Hidden;

        drawingCanvas.Children.Clear();
    }
}
