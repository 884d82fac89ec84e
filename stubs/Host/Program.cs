// Stands in for the MAUI platform (a phone or desktop window): starts UniVerse through MauiProgram.CreateMauiApp()
// and shows its current page as text. What can be acted on is numbered: a number clicks, taps or invokes it, a number
// and text types the text into that entry or editor, a two-button alert is answered by typing one of its buttons,
// an empty line shows the page again and the end of input quits.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;
using UniVerse;
using UniVerse.Host;

var loop = new UiLoop();
var targets = new List<Element>();
NavigationPage navigation = null!;
Run(() => navigation = (NavigationPage)MauiProgram.CreateMauiApp().Services.GetRequiredService<Application>().MainPage!);
Show();
while (Console.ReadLine() is { } line)
{
    var page = navigation.CurrentPage;
    var parts = line.Trim().Split(' ', 2);
    if (page.Alert is { } alert)
    {
        if (parts[0] == alert.Accept || parts[0] == alert.Cancel) Run(() => page.AnswerAlert(parts[0] == alert.Accept));
    }
    else if (int.TryParse(parts[0], out var number) && number >= 1 && number <= targets.Count)
        Run(() => Act(targets[number - 1], parts.Length > 1 ? parts[1] : ""));
    Show();
}

// A one-button alert is shown and closed with its button; a two-button one waits for the next line.
void Run(Action action)
{
    loop.Run(action, Waiting);
    while (navigation.CurrentPage is { Alert: { Accept: null } alert } page)
    {
        Console.WriteLine($"** {alert.Title}: {alert.Message} [{alert.Cancel}]");
        loop.Run(() => page.AnswerAlert(false), Waiting);
    }
}

bool Waiting() => navigation.CurrentPage.Alert != null;

void Show()
{
    if (navigation.CurrentPage.Alert is { } alert)
    {
        Console.WriteLine($"** {alert.Title}: {alert.Message} [{alert.Accept} / {alert.Cancel}]");
        return;
    }
    targets.Clear();
    Console.WriteLine(new string('-', 40));
    foreach (var text in Describe(navigation.CurrentPage).ToList()) Console.WriteLine(text);
}

IEnumerable<string> Describe(Element element)
{
    if (element is VisualElement { IsVisible: false }) return [];
    string Number()
    {
        targets.Add(element);
        return $"[{targets.Count}] ";
    }
    return element switch
    {
        Label label => string.IsNullOrEmpty(label.Text) ? [] : [label.Text],
        InputView input => [Number() + (string.IsNullOrEmpty(input.Text) ? $"<{input.Placeholder}>" : input.Text)],
        Button button => [Number() + button.Text],
        SwipeItem item => [Number() + item.Text],
        CollectionView list => list.LogicalChildren.Select(view => "  * " + string.Join("  ", Describe(view))),
        View { GestureRecognizers.Count: > 0 } => [Number() + string.Join("  ", element.LogicalChildren.SelectMany(Describe))],
        _ => element.LogicalChildren.SelectMany(Describe)
    };
}

static void Act(Element target, string text)
{
    switch (target)
    {
        case Button button: button.SendClicked(); break;
        case SwipeItem item: item.OnInvoked(); break;
        case InputView input: input.Text = text; break;
        case View view: view.GestureRecognizers[0].SendTapped(view); break;
    }
}
