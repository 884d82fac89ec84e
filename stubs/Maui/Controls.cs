// Stands in for .NET MAUI's controls (Microsoft.Maui.Controls): only the types and members that UniVerse's pages,
// their XAML and the console host use. Nothing is drawn, so layout, colour and font attributes have no member.
using System.Collections;
using System.Reflection;

namespace Microsoft.Maui.Controls;

[AttributeUsage(AttributeTargets.Class)]
public sealed class ContentPropertyAttribute(string name) : Attribute
{
    public string Name { get; } = name;
}

public class Element
{
    object? _bindingContext;

    internal Dictionary<string, object> Names { get; } = [];
    internal List<(PropertyInfo Property, string Path, string? Format)> Bindings { get; } = [];

    // Sets each {Binding} of this element from the context, then hands the context down to the elements inside.
    public object? BindingContext
    {
        get => _bindingContext;
        set
        {
            _bindingContext = value;
            foreach (var (property, path, format) in Bindings)
            {
                // Values are read once, when the context is set. Unlike in MAUI, later changes to
                // the source or to the target are not carried across, and a dotted path finds
                // nothing.
                var found = path == "." ? value : value?.GetType().GetProperty(path)?.GetValue(value);
                property.SetValue(this, format == null ? found : string.Format(format, found));
            }
            foreach (var child in LogicalChildren) child.BindingContext = value;
        }
    }

    public virtual IEnumerable<Element> LogicalChildren => [];

    /// <summary>
    /// A name that is not known throws here, whereas MAUI's FindByName returns null.
    /// </summary>
    public object FindByName(string name) => Names[name];
}

public class VisualElement : Element
{
    public bool IsVisible { get; set; } = true;

    /// <summary>
    /// Always reports success and moves no focus, unlike MAUI, where the result tells whether focus
    /// was taken.
    /// </summary>
    public bool Focus() => true;
}

public class View : VisualElement
{
    public IList<TapGestureRecognizer> GestureRecognizers { get; } = new List<TapGestureRecognizer>();

    public override IEnumerable<Element> LogicalChildren => GestureRecognizers;
}

[ContentProperty(nameof(Content))]
public class ContentView : View
{
    public View? Content { get; set; }

    public override IEnumerable<Element> LogicalChildren => Content == null ? base.LogicalChildren : base.LogicalChildren.Append(Content);
}

public class Frame : ContentView;

public class ScrollView : ContentView;

public class SwipeView : ContentView
{
    public SwipeItems? LeftItems { get; set; }
    public SwipeItems? RightItems { get; set; }

    public override IEnumerable<Element> LogicalChildren => base.LogicalChildren.Concat(LeftItems ?? []).Concat(RightItems ?? []);
}

public class SwipeItems : List<SwipeItem>;

public class SwipeItem : Element
{
    public string? Text { get; set; }
    public object? CommandParameter { get; set; }

    public event EventHandler? Invoked;

    public void OnInvoked() => Invoked?.Invoke(this, EventArgs.Empty);
}

public class TapGestureRecognizer : Element
{
    public event EventHandler? Tapped;

    public void SendTapped(View sender) => Tapped?.Invoke(sender, EventArgs.Empty);
}

[ContentProperty(nameof(Children))]
public class Layout : View
{
    public IList<View> Children { get; } = new List<View>();

    public override IEnumerable<Element> LogicalChildren => base.LogicalChildren.Concat(Children);
}

public class Grid : Layout;

public class VerticalStackLayout : Layout;

public class HorizontalStackLayout : Layout;

public class BoxView : View;

public class Label : View
{
    public string? Text { get; set; }
}

public class InputView : View
{
    public string? Text { get; set; }
    public string? Placeholder { get; set; }
}

public class Entry : InputView;

public class Editor : InputView;

public class Button : View
{
    public string? Text { get; set; }

    public event EventHandler? Clicked;

    public void SendClicked() => Clicked?.Invoke(this, EventArgs.Empty);
}

public sealed class DataTemplate(Func<object> loadTemplate)
{
    public object CreateContent() => loadTemplate();
}

public class CollectionView : View
{
    IEnumerable? _itemsSource;
    List<View> _views = [];

    public DataTemplate? ItemTemplate { get; set; }

    // Each time it is set, one view is made from ItemTemplate for each item, with the item as its BindingContext.
    public IEnumerable? ItemsSource
    {
        get => _itemsSource;
        set
        {
            _itemsSource = value;
            _views = value?.Cast<object>().Select(item =>
            {
                var view = (View)ItemTemplate!.CreateContent();
                view.BindingContext = item;
                return view;
            }).ToList() ?? [];
        }
    }

    public override IEnumerable<Element> LogicalChildren => base.LogicalChildren.Concat(_views);
}

public sealed record AlertArguments(string Title, string Message, string? Accept, string Cancel)
{
    public TaskCompletionSource<bool> Result { get; } = new();
}

public class Page : VisualElement
{
    public NavigationPage Navigation { get; internal set; } = null!;

    // The alert the page shows until whatever hosts it answers.
    public AlertArguments? Alert { get; private set; }

    public Task DisplayAlert(string title, string message, string cancel) => DisplayAlert(title, message, null, cancel);

    public Task<bool> DisplayAlert(string title, string message, string? accept, string cancel)
    {
        Alert = new(title, message, accept, cancel);
        return Alert.Result.Task;
    }

    public void AnswerAlert(bool accept)
    {
        var alert = Alert!;
        Alert = null;
        alert.Result.SetResult(accept);
    }
}

[ContentProperty(nameof(Content))]
public class ContentPage : Page
{
    public View? Content { get; set; }

    public override IEnumerable<Element> LogicalChildren => Content == null ? [] : [Content];
}

public class NavigationPage : Page
{
    readonly List<Page> _stack = [];

    public NavigationPage(Page root) => PushAsync(root);

    public Page CurrentPage => _stack[^1];

    public Task PushAsync(Page page)
    {
        page.Navigation = this;
        _stack.Add(page);
        return Task.CompletedTask;
    }

    public Task<Page> PopAsync()
    {
        var page = CurrentPage;
        _stack.Remove(page);
        return Task.FromResult(page);
    }
}

public class Application
{
    public Page? MainPage { get; set; }
}
