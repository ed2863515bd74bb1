// Stand-in for the XAML reader behind Silverlight's Application.LoadComponent: it creates the elements
// of an embedded .xaml, sets the attributes and hooks the events that the stand-in's types have, and
// passes over what nothing reads (brushes, margins, row definitions, Grid.Row).
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Xml.Linq;

namespace System.Windows
{
    internal static class XamlLoader
    {
        static readonly XName XName = XNamespace.Get("http://schemas.microsoft.com/winfx/2006/xaml") + "Name";
        static readonly string[] PresentationNamespaces = { "System.Windows", "System.Windows.Controls", "System.Windows.Shapes" };

        //resourceLocator is "/Assembly;component/path.xaml"
        internal static void Load(object component, Uri resourceLocator)
        {
            string[] parts = resourceLocator.OriginalString.TrimStart('/').Split(";component/");
            using (Stream stream = Assembly.Load(parts[0]).GetManifestResourceStream(parts[1]))
            {
                Apply(component, XElement.Load(stream), component);
            }
        }

        //Sets the element's attributes on target, then creates its content
        static void Apply(object target, XElement element, object root)
        {
            foreach (XAttribute attribute in element.Attributes())
            {
                if (attribute.Name == XName)
                {
                    ((FrameworkElement)target).Name = attribute.Value;
                    ((FrameworkElement)root).Names[attribute.Value] = target;
                }
                if (attribute.Name.Namespace != XNamespace.None)
                    continue;
                EventInfo ev = target.GetType().GetEvent(attribute.Name.LocalName);
                PropertyInfo property = target.GetType().GetProperty(attribute.Name.LocalName);
                if (ev != null)
                    ev.AddEventHandler(target, Delegate.CreateDelegate(ev.EventHandlerType, root, attribute.Value));
                else if (property != null && Convert(attribute.Value, property.PropertyType) is object value)
                    property.SetValue(target, value);
            }
            foreach (XElement child in element.Elements())
            {
                if (child.Name.LocalName.Contains('.'))
                {
                    //A property element such as ListBox.ItemTemplate sets that property where there is one
                    PropertyInfo property = target.GetType().GetProperty(child.Name.LocalName.Split('.')[1]);
                    property?.SetValue(target, Create(child.Elements().Single(), root));
                }
                else if (target is Panel panel)
                    panel.Children.Add((UIElement)Create(child, root));
                else if (target is Border border)
                    border.Child = (UIElement)Create(child, root);
                else
                    ((ContentControl)target).Content = Create(child, root);
            }
        }

        static object Create(XElement element, object root)
        {
            string ns = element.Name.NamespaceName;
            Type type = (ns.StartsWith("clr-namespace:") ? new[] { ns.Substring(14).Split(';')[0] } : PresentationNamespaces)
                .Select(name => typeof(XamlLoader).Assembly.GetType(name + "." + element.Name.LocalName))
                .FirstOrDefault(found => found != null)
                ?? throw new NotSupportedException("The Silverlight stand-in has no " + element.Name.LocalName);
            object created = Activator.CreateInstance(type);
            if (created is DataTemplate template)
                template.Content = element.Elements().Single();
            else
                Apply(created, element, root);
            return created;
        }

        static object Convert(string value, Type type)
        {
            // A markup extension such as {Binding Name} reaches a string or object property as
            // that literal text. A value of a type not listed gives null, so the attribute is
            // skipped. Silverlight would make a binding or convert the value.
            if (type == typeof(string) || type == typeof(object))
                return value;
            if (type == typeof(double))
                return double.Parse(value, CultureInfo.InvariantCulture);
            if (type == typeof(bool))
                return bool.Parse(value);
            if (type.IsEnum)
                return Enum.Parse(type, value);
            return null;
        }
    }
}
