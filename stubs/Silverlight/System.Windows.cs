// Stand-in for Silverlight's System.Windows namespace (System.Windows.dll), with only the types and
// members that Tetris uses: it keeps values and raises events, and nothing is drawn.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace System.Windows
{
    public class DependencyProperty
    {
        internal PropertyMetadata Metadata;

        /// <summary>
        /// Only the metadata is kept here and the name, property type and owner type are ignored,
        /// unlike Silverlight, which registers the property under that name for that owner.
        /// </summary>
        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata)
        {
            return new DependencyProperty { Metadata = typeMetadata };
        }
    }

    public class PropertyMetadata
    {
        internal object DefaultValue;

        public PropertyMetadata(object defaultValue)
        {
            DefaultValue = defaultValue;
        }
    }

    public class DependencyObject
    {
        Dictionary<DependencyProperty, object> values = new Dictionary<DependencyProperty, object>();

        public object GetValue(DependencyProperty dp)
        {
            return values.TryGetValue(dp, out object value) ? value : dp.Metadata.DefaultValue;
        }

        public void SetValue(DependencyProperty dp, object value)
        {
            values[dp] = value;
        }
    }

    //Equal when X and Y are
    public record struct Point(double X, double Y);

    public delegate void StartupEventHandler(object sender, StartupEventArgs e);

    public class StartupEventArgs : EventArgs
    {
    }

    public class Application
    {
        public Application()
        {
            Current = this;
        }

        public static Application Current { get; private set; }

        public UIElement RootVisual { get; set; }

        public event StartupEventHandler Startup;

        //Raised by the plug-in once it has created the application
        internal void OnStartup()
        {
            Startup?.Invoke(this, new StartupEventArgs());
        }

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            XamlLoader.Load(component, resourceLocator);
        }
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class RoutedEventArgs : EventArgs
    {
    }

    public class UIElement : DependencyObject
    {
        public event KeyEventHandler KeyDown;

        internal void OnKeyDown(KeyEventArgs e)
        {
            KeyDown?.Invoke(this, e);
        }

        //The elements that this one holds
        internal virtual IEnumerable<UIElement> Parts
        {
            get { return Enumerable.Empty<UIElement>(); }
        }

        internal bool Holds(UIElement element)
        {
            return this == element || Parts.Any(part => part.Holds(element));
        }
    }

    public class FrameworkElement : UIElement
    {
        //The x:Name parts of the XAML that this element was loaded from
        internal Dictionary<string, object> Names = new Dictionary<string, object>();

        public double Width { get; set; } = double.NaN;

        public double Height { get; set; } = double.NaN;

        public string Name { get; set; }

        public object FindName(string name)
        {
            return Names.TryGetValue(name, out object element) ? element : null;
        }
    }
}
