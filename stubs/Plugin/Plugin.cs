// Stand-in for the Silverlight browser plug-in: it creates Tetris.App, raises Startup, shows the
// RootVisual as text, hands it the user's clicks, keys and typing, and lets time pass for its timers.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

public class Plugin
{
    //A Canvas is shown as a grid of cells of this many pixels
    const double Cell = 20;

    public Application App { get; private set; }

    public FrameworkElement Page
    {
        get { return (FrameworkElement)App.RootVisual; }
    }

    //Starts afresh, forgetting the timers, window and focus of an earlier app, as a new plug-in would
    public void Start()
    {
        DispatcherTimer.Started.Clear();
        ChildWindow.Open = null;
        Control.Focused = null;
        App = new Tetris.App();
        App.OnStartup();
    }

    //The part of that name in the open ChildWindow, else on the page
    public T Find<T>(string name) where T : FrameworkElement
    {
        return ChildWindow.Open?.FindName(name) as T ?? Page.FindName(name) as T
            ?? throw new InvalidOperationException("There is no " + typeof(T).Name + " " + name + ".");
    }

    public void Click(string name)
    {
        Button button = Find<Button>(name);
        // A disabled button refuses the click with an error here, whereas in Silverlight a click
        // on a disabled button does nothing.
        if (!button.IsEnabled)
            throw new InvalidOperationException(name + " is disabled.");
        button.OnClick();
    }

    /// <summary>
    /// The key is raised only on the focused control, or on the page when no control has focus. It
    /// does not bubble up to the parents as Silverlight's routed KeyDown does.
    /// </summary>
    public void Key(Key key)
    {
        (Control.Focused ?? App.RootVisual).OnKeyDown(new KeyEventArgs(key));
    }

    public void Type(string name, string text)
    {
        TextBox box = Find<TextBox>(name);
        box.Focus();
        box.Text = text;
    }

    public void Wait(double seconds)
    {
        DispatcherTimer.Pass(TimeSpan.FromSeconds(seconds));
    }

    //Runs one typed command and gives the screen after it, or why it was refused
    public string Run(string line)
    {
        string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (words[0])
            {
                case "click":
                    Click(words[1]);
                    break;
                case "key":
                    Key(Enum.Parse<Key>(words[1]));
                    break;
                case "type":
                    Type(words[1], words.Length > 2 ? words[2] : "");
                    break;
                case "wait":
                    Wait(double.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                case "show":
                    break;
                default:
                    return "Unknown command: " + words[0] + "\n";
            }
        }
        catch (Exception e) when (e is InvalidOperationException || e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
        {
            return e.Message + "\n";
        }
        return Show();
    }

    public string Show()
    {
        StringBuilder screen = new StringBuilder();
        Draw(App.RootVisual, screen);
        if (ChildWindow.Open != null)
        {
            screen.AppendLine("=== " + ChildWindow.Open.Title + " ===");
            Draw(ChildWindow.Open, screen);
        }
        return screen.ToString();
    }

    static void Draw(UIElement element, StringBuilder screen)
    {
        switch (element)
        {
            case TextBlock text:
                if (text.Text != "")
                    screen.AppendLine(text.Text);
                break;
            case TextBox box:
                screen.AppendLine(box.Name + ": [" + box.Text + "]" + (box == Control.Focused ? " (focus)" : ""));
                break;
            case Button button:
                screen.AppendLine("[" + button.Content + "] " + button.Name + (button.IsEnabled ? "" : " (disabled)"));
                break;
            case ListBox list:
                string[] paths = Regex.Matches(list.ItemTemplate.Content.ToString(), @"\{Binding (\w+)\}")
                    .Select(match => match.Groups[1].Value).ToArray();
                foreach (object item in list.ItemsSource)
                    screen.AppendLine("  " + string.Join("  ", paths.Select(path => item.GetType().GetProperty(path).GetValue(item))));
                break;
            case Canvas canvas:
                DrawCanvas(canvas, screen);
                break;
            default:
                foreach (UIElement part in element.Parts)
                    Draw(part, screen);
                break;
        }
    }

    //Marks with # each cell where a child stands
    static void DrawCanvas(Canvas canvas, StringBuilder screen)
    {
        int columns = (int)(canvas.Width / Cell), rows = (int)(canvas.Height / Cell);
        char[][] cells = Enumerable.Range(0, rows).Select(row => new string('.', columns).ToCharArray()).ToArray();
        foreach (FrameworkElement child in canvas.Children)
        {
            double left = (double)child.GetValue(Canvas.LeftProperty), top = (double)child.GetValue(Canvas.TopProperty);
            for (int y = (int)Math.Floor(top / Cell); y < Math.Ceiling((top + child.Height) / Cell); y++)
            {
                for (int x = (int)Math.Floor(left / Cell); x < Math.Ceiling((left + child.Width) / Cell); x++)
                {
                    if (x >= 0 && x < columns && y >= 0 && y < rows)
                        cells[y][x] = '#';
                }
            }
        }
        screen.AppendLine(canvas.Name + ":");
        foreach (char[] row in cells)
            screen.AppendLine("  " + new string(row));
    }
}
