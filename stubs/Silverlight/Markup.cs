// Stand-in for Silverlight 2's System.Windows.Markup namespace: reads XAML with System.Xml onto the
// stand-in's types and the project's own (clr-namespace), with plain conversions of attribute text.
// A member that the stand-in lacks is an error naming it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Linq;

namespace System.Windows.Markup
{
    public class XamlParseException : Exception
    {
        public XamlParseException(string message) : base(message)
        {
        }
    }

    public static class XamlReader
    {
        const string PRESENTATION = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        const string XAML = "http://schemas.microsoft.com/winfx/2006/xaml";
        static readonly string[] Namespaces = { "System.Windows", "System.Windows.Controls", "System.Windows.Shapes", "System.Windows.Media", "System.Windows.Media.Animation" };

        public static object Load(string xaml)
        {
            return Load(xaml, null);
        }

        /// <summary>
        /// Reads the XAML onto the component, or onto a new object of its root's type when there is
        /// none; its names become the root's name scope.
        /// </summary>
        internal static object Load(string xaml, object component)
        {
            XElement root = XElement.Parse(xaml);
            Dictionary<string, object> names = new Dictionary<string, object>();
            object result = component ?? Activator.CreateInstance(TypeOf(root.Name));
            Apply(result, root, component ?? result, names);
            FrameworkElement framework = result as FrameworkElement;
            if (framework != null)
            {
                framework.NameScope = names;
            }
            return result;
        }

        static Type TypeOf(XName name)
        {
            Type type = null;
            if (name.NamespaceName == PRESENTATION)
            {
                type = Namespaces.Select(n => typeof(UIElement).Assembly.GetType(n + "." + name.LocalName)).FirstOrDefault(t => t != null);
            }
            else if (name.NamespaceName.StartsWith("clr-namespace:"))
            {
                string clrNamespace = name.NamespaceName.Substring("clr-namespace:".Length).Split(';')[0];
                type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(clrNamespace + "." + name.LocalName)).FirstOrDefault(t => t != null);
            }
            if (type == null)
            {
                throw new XamlParseException("The stand-in has no type " + name);
            }
            return type;
        }

        static void Apply(object target, XElement element, object component, Dictionary<string, object> names)
        {
            Type type = target.GetType();
            foreach (XAttribute attribute in element.Attributes())
            {
                string name = attribute.Name.LocalName;
                if (attribute.IsNamespaceDeclaration || attribute.Name == XName.Get("Class", XAML))
                {
                    continue;
                }
                if (attribute.Name == XName.Get("Name", XAML))
                {
                    names[attribute.Value] = target;
                    if (target is FrameworkElement)
                    {
                        ((FrameworkElement)target).Name = attribute.Value;
                    }
                    continue;
                }
                if (name.Contains('.') && attribute.Name.Namespace == XNamespace.None)
                {
                    // An attached property such as Canvas.Left.
                    string[] parts = name.Split('.');
                    FieldInfo field = TypeOf(XName.Get(parts[0], PRESENTATION)).GetField(parts[1] + "Property");
                    if (field == null)
                    {
                        throw new XamlParseException("The stand-in has no attached property " + name);
                    }
                    DependencyProperty property = (DependencyProperty)field.GetValue(null);
                    ((DependencyObject)target).SetValue(property, Convert(attribute.Value, property.PropertyType));
                    continue;
                }
                EventInfo handler = attribute.Name.Namespace == XNamespace.None ? type.GetEvent(name) : null;
                if (handler != null)
                {
                    handler.AddEventHandler(target, Delegate.CreateDelegate(handler.EventHandlerType, component, attribute.Value));
                    continue;
                }
                PropertyInfo info = attribute.Name.Namespace == XNamespace.None ? type.GetProperty(name) : null;
                if (info == null || !info.CanWrite)
                {
                    throw new XamlParseException("The stand-in's " + type.Name + " has no member " + attribute.Name);
                }
                info.SetValue(target, Convert(attribute.Value, info.PropertyType), null);
            }
            foreach (XElement child in element.Elements())
            {
                string name = child.Name.LocalName;
                if (name.Contains('.'))
                {
                    // A property element such as UserControl.Resources or Canvas.RenderTransform.
                    PropertyInfo info = type.GetProperty(name.Substring(name.IndexOf('.') + 1));
                    if (info == null)
                    {
                        throw new XamlParseException("The stand-in's " + type.Name + " has no member " + name);
                    }
                    foreach (XElement valueElement in child.Elements())
                    {
                        object value = Create(valueElement, component, names);
                        if (typeof(IList).IsAssignableFrom(info.PropertyType))
                        {
                            ((IList)info.GetValue(target, null)).Add(value);
                        }
                        else
                        {
                            info.SetValue(target, value, null);
                        }
                    }
                    continue;
                }
                AddContent(target, Create(child, component, names));
            }
        }

        static object Create(XElement element, object component, Dictionary<string, object> names)
        {
            object created = Activator.CreateInstance(TypeOf(element.Name));
            Apply(created, element, component, names);
            return created;
        }

        static void AddContent(object target, object content)
        {
            // Only panels and user controls take child elements here, where Silverlight fills
            // whatever content property a type declares.
            if (target is Panel)
            {
                ((Panel)target).Children.Add((UIElement)content);
            }
            else if (target is UserControl)
            {
                ((UserControl)target).Content = (UIElement)content;
            }
            else
            {
                throw new XamlParseException("The stand-in's " + target.GetType().Name + " takes no content");
            }
        }

        /// <summary>
        /// Converts attribute text: numbers, enums, colour names and #hex to brushes, Thickness,
        /// Duration, path data and uris.
        /// </summary>
        static object Convert(string text, Type type)
        {
            CultureInfo culture = CultureInfo.InvariantCulture;
            if (type == typeof(string))
            {
                return text;
            }
            if (type == typeof(double) || type == typeof(int) || type == typeof(bool))
            {
                return System.Convert.ChangeType(text, type, culture);
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, text);
            }
            if (type == typeof(Brush))
            {
                return new SolidColorBrush(ToColor(text));
            }
            if (type == typeof(Thickness))
            {
                double[] v = text.Split(',').Select(s => double.Parse(s, culture)).ToArray();
                return v.Length == 1 ? new Thickness(v[0], v[0], v[0], v[0]) : v.Length == 2 ? new Thickness(v[0], v[1], v[0], v[1]) : new Thickness(v[0], v[1], v[2], v[3]);
            }
            if (type == typeof(Duration))
            {
                // Only TimeSpan text such as 0:0:2 is read here; Silverlight's XAML also takes
                // Automatic and Forever for a Duration.
                return new Duration(TimeSpan.Parse(text, culture));
            }
            if (type == typeof(Geometry))
            {
                return new Geometry(text);
            }
            if (type == typeof(Uri))
            {
                return new Uri(text, UriKind.RelativeOrAbsolute);
            }
            throw new XamlParseException("The stand-in cannot convert \"" + text + "\" to " + type.Name);
        }

        static Color ToColor(string text)
        {
            if (text.StartsWith("#"))
            {
                uint argb = uint.Parse(text.Substring(1), NumberStyles.HexNumber);
                if (text.Length == 7)
                {
                    argb |= 0xFF000000;
                }
                return Color.FromArgb((byte)(argb >> 24), (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb);
            }
            // Only the few colours that this stub's Colors defines are known here, where
            // Silverlight's XAML takes its full list of named colours, many more than its Colors
            // class has.
            PropertyInfo named = typeof(Colors).GetProperty(text);
            if (named == null)
            {
                throw new XamlParseException("The stand-in has no colour " + text);
            }
            return (Color)named.GetValue(null, null);
        }
    }
}
