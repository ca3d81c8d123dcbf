using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media.Imaging;

/// <summary>
/// The window's view: where InitializeComponent puts each element, and the templates of its grids
/// and lists.
/// </summary>
public partial class MainWindow : Window
{
    /// <summary>
    /// The header above the panels: the window's buttons, texts, logo and banners flow in
    /// headerBar; the seven tabs lie in one row in tabStrip.
    /// </summary>
    private WrapPanel headerBar;
    private StackPanel tabStrip;

    /// <summary>
    /// The flow of the panel being built, and the ScrollViewer around it.
    /// </summary>
    private WrapPanel panelFlow;
    private ScrollViewer panelScroll;

    /// <summary>
    /// The element that AddToLayout added last.
    /// </summary>
    private UIElement lastAdded;

    /// <summary>
    /// A steam account's card: 97 high, so that with its spacing each card adds the 105 that
    /// SteamAccountCardBuilder adds to the list's height.
    /// </summary>
    private const string SteamAccountCard =
        "<Grid Width=\"520\" Height=\"97\">" +
        "<Rectangle Width=\"64\" Height=\"64\" HorizontalAlignment=\"Left\" VerticalAlignment=\"Top\" Fill=\"{Binding Avatar}\"/>" +
        "<StackPanel Margin=\"74,0,60,0\">" +
        "<TextBlock Text=\"{Binding Nickname}\" FontWeight=\"Bold\"/>" +
        "<TextBlock Text=\"{Binding SteamID}\"/>" +
        "<TextBlock Text=\"{Binding Vac_Ban}\"/>" +
        "<TextBlock Text=\"{Binding LastActivity}\"/>" +
        "</StackPanel>" +
        "<TextBlock Text=\"{Binding Lvl}\" Foreground=\"{Binding LvlColor}\" Effect=\"{Binding LvlColorEffect}\" FontWeight=\"Bold\" HorizontalAlignment=\"Right\" VerticalAlignment=\"Top\" Margin=\"0,0,8,0\"/>" +
        "<TextBlock Text=\"BAN\" Foreground=\"#FFE04848\" FontWeight=\"Bold\" HorizontalAlignment=\"Right\" VerticalAlignment=\"Bottom\" Margin=\"0,0,8,0\" Visibility=\"{Binding VisibilityShowBan}\"/>" +
        "</Grid>";

    /// <summary>
    /// A detection of the auto-detect list: 132 high, so that with its spacing each adds the 140
    /// that UpdateAutoDetectList adds to the list's height. Its button runs the row's fix.
    /// </summary>
    private const string AutoDetectEntry =
        "<Grid Width=\"320\" Height=\"132\">" +
        "<Image Source=\"{Binding Icon}\" Width=\"32\" Height=\"32\" HorizontalAlignment=\"Left\" VerticalAlignment=\"Top\"/>" +
        "<StackPanel Margin=\"40,0,0,0\">" +
        "<TextBlock Text=\"{Binding Tittle}\" Foreground=\"{Binding StatusColor}\" FontWeight=\"Bold\" TextWrapping=\"Wrap\"/>" +
        "<TextBlock Text=\"{Binding Text}\" TextWrapping=\"Wrap\"/>" +
        "<TextBlock Text=\"{Binding Date}\"/>" +
        "<Button Content=\"{Binding ButtonText}\" Visibility=\"{Binding ButtonVisibility}\" HorizontalAlignment=\"Left\" Margin=\"0,4,0,0\"/>" +
        "</StackPanel>" +
        "</Grid>";

    /// <summary>
    /// The root grid's two rows: the header, then the cell that the seven panels share.
    /// </summary>
    private void CreateRootLayout()
    {
        Width = 1280;
        Height = 860;
        rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        rootGrid.RowDefinitions.Add(new RowDefinition());
        var header = new StackPanel();
        rootGrid.Children.Add(header);
        header.Children.Add(headerBar = new WrapPanel());
        header.Children.Add(tabStrip = new StackPanel { Orientation = Orientation.Horizontal });
        layoutPanel = headerBar;
    }

    /// <summary>
    /// Makes the elements added next flow inside container (a panel or a border), which the code
    /// shows and hides with them, until EndInside goes back to the panel's own flow.
    /// </summary>
    private Panel Inside(FrameworkElement container, Panel flow = null)
    {
        flow ??= new WrapPanel();
        if (container is Border border)
            border.Child = flow;
        else
            ((Panel)container).Children.Add(flow);
        return layoutPanel = flow;
    }

    private void EndInside()
    {
        layoutPanel = panelFlow;
    }

    /// <summary>
    /// Gives a grid, list or container of the panel being built the panel's whole width, so that
    /// it lies on a row of its own; with a height, its rows scroll inside it.
    /// </summary>
    private void Wide(FrameworkElement element, double height = double.NaN)
    {
        element.Margin = new Thickness(0, 4, 0, 4);
        element.SetBinding(WidthProperty, new Binding(nameof(ScrollViewer.ViewportWidth)) { Source = panelScroll });
        element.Height = height;
    }

    /// <summary>
    /// A results grid: wide, bounded, with only the columns that InitializeComponent adds.
    /// </summary>
    private void SetUpGrid(DataGrid grid)
    {
        grid.AutoGenerateColumns = false;
        grid.CanUserAddRows = false;
        Wide(grid, 420);
    }

    /// <summary>
    /// Gives the button added last the caption that tells what it does.
    /// </summary>
    private void Caption(object content)
    {
        ((ContentControl)lastAdded).Content = content;
    }

    /// <summary>
    /// An image that is clicked gets a size and a blank placeholder, without which it can't be hit.
    /// </summary>
    private static void Clickable(Image image, string placeholder)
    {
        image.Width = 24;
        image.Height = 24;
        image.Source = new BitmapImage(new Uri("pack://application:,,,/" + placeholder));
    }

    /// <summary>
    /// Moves one tab's elements into its cell of the tab strip: the unselected tab's icon and label
    /// in a row, and in the same place the selected tab's border, which holds the rest. The Show*
    /// methods show either the border or that icon and label.
    /// </summary>
    private void AddTab(UIElement icon, UIElement label, Border border, params UIElement[] inBorder)
    {
        var cell = new Grid();
        tabStrip.Children.Add(cell);
        cell.Children.Add(Row(icon, label));
        ((Panel)border.Parent).Children.Remove(border);
        cell.Children.Add(border);
        border.Child = Row(inBorder);
        border.Background = System.Windows.Media.Brushes.Transparent;
        border.BorderBrush = SystemColors.HighlightBrush;
        border.BorderThickness = new Thickness(0, 0, 0, 2);
    }

    private static StackPanel Row(params UIElement[] elements)
    {
        var row = new StackPanel { Orientation = Orientation.Horizontal };
        foreach (UIElement element in elements)
        {
            ((Panel)((FrameworkElement)element).Parent).Children.Remove(element);
            row.Children.Add(element);
        }
        return row;
    }

    private static DataTemplate Template(string xaml)
    {
        return (DataTemplate)XamlReader.Parse("<DataTemplate xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\">" + xaml + "</DataTemplate>");
    }

    /// <summary>
    /// The cell of a template column: its row's icon, then its text.
    /// </summary>
    private static DataTemplate IconAndText(string icon, string text)
    {
        return Template("<StackPanel Orientation=\"Horizontal\"><Image Source=\"{Binding " + icon + "}\" Width=\"16\" Height=\"16\"/><TextBlock Text=\"{Binding " + text + "}\" Margin=\"4,0\"/></StackPanel>");
    }
}
