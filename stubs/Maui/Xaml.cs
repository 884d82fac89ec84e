// Stands in for .NET MAUI's XAML loader: builds a page's elements from its XAML, sets the members they have,
// joins each event to the page's handler of that name and keeps each {Binding} against the BindingContext.
using System.Collections;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Microsoft.Maui.Controls.Xaml;

public static class Extensions
{
    static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2009/xaml";
    static readonly Regex Binding = new(@"^\{Binding\s*([^,}]*)(?:,\s*StringFormat='(.*)')?\}$");

    public static TXaml LoadFromXaml<TXaml>(this TXaml view, string xaml) where TXaml : Element
    {
        Fill(view, XElement.Parse(xaml), view);
        return view;
    }

    static object Create(XElement node, Element root)
    {
        if (node.Name.LocalName == nameof(DataTemplate)) return new DataTemplate(() => Create(node.Elements().Single(), root));
        var target = Activator.CreateInstance(typeof(Element).Assembly.GetType($"{typeof(Element).Namespace}.{node.Name.LocalName}", true)!)!;
        Fill(target, node, root);
        return target;
    }

    static void Fill(object target, XElement node, Element root)
    {
        var type = target.GetType();
        foreach (var attribute in node.Attributes())
        {
            var (name, value) = (attribute.Name.LocalName, attribute.Value);
            if (attribute.Name == X + "Name") root.Names[value] = target;
            else if (attribute.Name.Namespace != XNamespace.None) continue;
            else if (type.GetEvent(name) is { } handler)
                handler.AddEventHandler(target, root.GetType().GetMethod(value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)!
                    .CreateDelegate(handler.EventHandlerType!, root));
            else if (type.GetProperty(name) is not { CanWrite: true } property) continue;
            else if (Binding.Match(value) is { Success: true } binding)
                ((Element)target).Bindings.Add((property, binding.Groups[1].Value, binding.Groups[2].Success ? binding.Groups[2].Value : null));
            else property.SetValue(target, Convert.ChangeType(value, property.PropertyType));
        }
        foreach (var child in node.Elements())
        {
            // <Type.Property> sets that property; any other child goes to the type's [ContentProperty], or into the target itself if it is a list.
            var parts = child.Name.LocalName.Split('.');
            var property = parts.Length == 2 ? type.GetProperty(parts[1])
                : type.GetCustomAttribute<ContentPropertyAttribute>() is { } content ? type.GetProperty(content.Name) : null;
            foreach (var made in (parts.Length == 2 ? child.Elements() : [child]).Select(element => Create(element, root)))
                if ((property == null ? target : property.GetValue(target)) is IList list) list.Add(made);
                else property!.SetValue(target, made);
        }
    }
}
