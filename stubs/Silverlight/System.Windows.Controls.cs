// Stand-in for Silverlight's System.Windows.Controls namespace (System.Windows.dll, and ChildWindow from
// the Silverlight SDK's System.Windows.Controls.dll), with only the types and members that Tetris uses.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace System.Windows.Controls
{
    public class Control : FrameworkElement
    {
        //The element that has the keyboard focus; null gives it to the page
        internal static Control Focused;

        public bool IsEnabled { get; set; } = true;

        //Takes effect only on an element that is on screen: in the page or an open ChildWindow
        public bool Focus()
        {
            if (Application.Current.RootVisual?.Holds(this) != true && ChildWindow.Open?.Holds(this) != true)
                return false;
            Focused = this;
            return true;
        }
    }

    public class ContentControl : Control
    {
        public object Content { get; set; }

        internal override IEnumerable<UIElement> Parts
        {
            get { return Content is UIElement part ? new[] { part } : Enumerable.Empty<UIElement>(); }
        }
    }

    public class UserControl : ContentControl
    {
    }

    public class Button : ContentControl
    {
        public event RoutedEventHandler Click;

        internal void OnClick()
        {
            Click?.Invoke(this, new RoutedEventArgs());
        }
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; } = "";
    }

    public class TextBox : Control
    {
        public string Text { get; set; } = "";
    }

    public class ListBox : Control
    {
        public IEnumerable ItemsSource { get; set; }

        public DataTemplate ItemTemplate { get; set; }
    }

    public class DataTemplate : DependencyObject
    {
        //The XAML that each item is shown through
        internal XElement Content;
    }

    public class Panel : FrameworkElement
    {
        /// <summary>
        /// A child can be added here while it is still in another panel; Silverlight throws when an
        /// element already has a parent.
        /// </summary>
        public List<UIElement> Children { get; } = new List<UIElement>();

        internal override IEnumerable<UIElement> Parts
        {
            get { return Children; }
        }
    }

    public class Canvas : Panel
    {
        public static readonly DependencyProperty LeftProperty = DependencyProperty.Register("Left", typeof(double), typeof(Canvas), new PropertyMetadata(0.0));
        public static readonly DependencyProperty TopProperty = DependencyProperty.Register("Top", typeof(double), typeof(Canvas), new PropertyMetadata(0.0));
    }

    public class Grid : Panel
    {
    }

    public class StackPanel : Panel
    {
    }

    public class Border : FrameworkElement
    {
        public UIElement Child { get; set; }

        internal override IEnumerable<UIElement> Parts
        {
            get { return Child == null ? Enumerable.Empty<UIElement>() : new[] { Child }; }
        }
    }

    public class ChildWindow : ContentControl
    {
        //The window that is open over the page
        internal static ChildWindow Open;

        bool? dialogResult;

        public object Title { get; set; }

        public event EventHandler Closed;

        public void Show()
        {
            Open = this;
        }

        //Setting it closes the window and gives the focus back to the page
        public bool? DialogResult
        {
            get { return dialogResult; }
            set
            {
                dialogResult = value;
                Open = null;
                Focused = null;
                Closed?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
