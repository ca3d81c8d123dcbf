/*
 * Window code-behind that only loads its XAML content and has no logic or state of its own.
 */
#pragma warning disable CS8981
#pragma warning disable IDE1006
#pragma warning disable IDE1006
#pragma warning disable CS8604
#pragma warning disable CS8625
#pragma warning disable CS0169
#pragma warning disable CS0649
using System.Windows;

/// <summary>
/// Interaction logic for MainWindow2.xaml
/// </summary>
public partial class MainWindow2 : System.Windows.Window
{
    public MainWindow2()
    {
        InitializeComponent();
    }
}
