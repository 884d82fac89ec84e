/*
 * Drives the recipe, to-do and budget pages end to end through the stubbed controls. Controls are
 * found by x:Name or by the text they show, and the tests assert on labels and list rows. Each
 * user action goes through Do, which returns once the work it started has settled or an alert is
 * up, so the assertions see the finished state. Typing only sets Text and starts no handler, so it
 * bypasses Do.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Hosting;
using UniVerse.Host;
using UniVerse.Models;
using UniVerse.Services;

namespace UniVerse.Tests;

// Each job as a user runs it: from MauiProgram.CreateMauiApp() and the home page, through the pages' own XAML elements,
// on the UI loop of the console host, with the app's data folder in a temporary directory.
public sealed class JobTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets its own empty data folder and
    /// database.
    /// </summary>
    readonly string _dataHome = Directory.CreateTempSubdirectory().FullName;
    readonly UiLoop _loop = new();
    /// <summary>
    /// Set by Start. A second Start builds a new app, with a new DatabaseService, over the same
    /// data folder.
    /// </summary>
    MauiApp _app = null!;

    public JobTests()
    {
        // On Unix, .NET takes LocalApplicationData from XDG_DATA_HOME, so this must be set before
        // Start for UniVerse.db3 to land under _dataHome.
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", _dataHome);
        Start();
    }

    public void Dispose() => Directory.Delete(_dataHome, true);

    /// <summary>
    /// Read fresh on each use, so it follows pushes, pops and a restart by Start.
    /// </summary>
    Page Page => ((NavigationPage)_app.Services.GetRequiredService<Application>().MainPage!).CurrentPage;

    void Start() => Do(() => _app = MauiProgram.CreateMauiApp());

    /// <summary>
    /// Stops as soon as an alert is up and leaves that alert for Answer.
    /// </summary>
    void Do(Action action) => _loop.Run(action, () => Page.Alert != null);

    /// <summary>
    /// Every element below this one, each placed before its own descendants; the element itself is
    /// not included.
    /// </summary>
    static IEnumerable<Element> All(Element element) => element.LogicalChildren.SelectMany(child => All(child).Prepend(child));

    /// <summary>
    /// Label texts in tree order, so Texts(item)[0] is a row's first label, which FirstTexts uses.
    /// </summary>
    static List<string?> Texts(Element element) => All(element).OfType<Label>().Select(label => label.Text).ToList();

    T Find<T>(string name) => (T)Page.FindByName(name);

    /// <summary>
    /// Takes the first button whose text matches exactly; if none matches, First throws and the
    /// test fails.
    /// </summary>
    void Click(string text) => Do(All(Page).OfType<Button>().First(button => button.Text == text).SendClicked);

    void Type(string name, string text) => Find<InputView>(name).Text = text;

    /// <summary>
    /// These views are rebuilt whenever the page sets ItemsSource again, so fetch them again after
    /// each action.
    /// </summary>
    List<Element> Items(string list) => Find<CollectionView>(list).LogicalChildren.ToList();

    List<string?> FirstTexts(string list) => Items(list).Select(item => Texts(item)[0]).ToList();

    void Swipe(Element item, string text) => Do(All(item).OfType<SwipeItem>().First(swipe => swipe.Text == text).OnInvoked);

    /// <summary>
    /// Sends a tap to the first view in the row that has a recognizer, using that view's first
    /// recognizer.
    /// </summary>
    void Tap(Element item)
    {
        var view = All(item).OfType<View>().First(view => view.GestureRecognizers.Count > 0);
        Do(() => view.GestureRecognizers[0].SendTapped(view));
    }

    /// <summary>
    /// Checks the title and message first, so a missing or different alert fails here rather than
    /// inside AnswerAlert.
    /// </summary>
    void Answer(string title, string message, bool accept)
    {
        Assert.Equal((title, message), (Page.Alert?.Title, Page.Alert?.Message));
        Do(() => Page.AnswerAlert(accept));
    }

    void AddRecipe(string name, string ingredients)
    {
        Type("RecipeNameEntry", name);
        Type("IngredientsEntry", ingredients);
        Click("SİSTEME KAYDET");
    }

    void AddTodo(string task)
    {
        Type("TodoEntry", task);
        Click("GÖREV EKLE");
    }

    void AddExpense(string description, string amount)
    {
        Type("DescEntry", description);
        Type("AmountEntry", amount);
        Click("HARCAMAYI İŞLE");
    }

    [Fact]
    public void HomePageOpensEachPageWhoseBackButtonReturnsAndWhatWasSavedIsThereInTheNextRun()
    {
        foreach (var title in new[] { "YEMEK TARİFLERİM", "YAPILACAKLAR", "BÜTÇE TAKİP SİSTEMİ" })
        {
            // Each pass must end back on MainPage, so that the next title's button can be found.
            Click(title);
            Assert.Contains(title, Texts(Page));
            Click("ANA SAYFAYA DÖN");
            Assert.IsType<MainPage>(Page);
        }
        Click("YAPILACAKLAR");
        AddTodo("Süt al");

        // The restarted app has no state in memory, so the to-do must come back from the database
        // file.
        Start();
        Click("YAPILACAKLAR");
        Assert.Equal(["Süt al"], FirstTexts("TodoCollection"));
    }

    [Fact]
    public void AddingRecipesListsThemNewestFirstAndEmptiesTheFieldsButAnEmptyNameIsRefused()
    {
        Click("YEMEK TARİFLERİM");
        // A name that is only a space must be refused just as an empty one is.
        AddRecipe(" ", "Pirinç");
        Answer("UYARI", "Yemek adı boş olamaz!", false);
        AddRecipe("Menemen", "Domates");
        AddRecipe("Pilav", "Pirinç");
        // Pilav was saved after Menemen, so it is listed first.
        Assert.Equal(["Pilav", "Menemen"], FirstTexts("RecipesCollection"));
        Assert.Equal(("", ""), (Find<Entry>("RecipeNameEntry").Text, Find<Editor>("IngredientsEntry").Text));
    }

    [Fact]
    public void TappingARecipeShowsItInThePanelUntilItIsClosed()
    {
        Click("YEMEK TARİFLERİM");
        AddRecipe("Menemen", "Domates, Biber");
        Tap(Items("RecipesCollection")[0]);
        Assert.True(Find<Frame>("DetailsPanel").IsVisible);
        Assert.Equal(("Menemen", "Domates, Biber"), (Find<Label>("DetailTitle").Text, Find<Label>("DetailIngredients").Text));
        Click("PANELİ KAPAT");
        Assert.False(Find<Frame>("DetailsPanel").IsVisible);
    }

    [Fact]
    public void EditingARecipeFillsTheFieldsAndSavesInPlace()
    {
        Click("YEMEK TARİFLERİM");
        AddRecipe("Menemen", "Domates");
        Swipe(Items("RecipesCollection")[0], "DÜZENLE");
        Assert.Equal(("Menemen", "Domates"), (Find<Entry>("RecipeNameEntry").Text, Find<Editor>("IngredientsEntry").Text));
        // The swipe loaded the row into the fields, so this save must update it; Single below
        // checks that no second row appeared.
        AddRecipe("Sucuklu Menemen", "Domates, Sucuk");
        Tap(Items("RecipesCollection").Single());
        Assert.Equal(("Sucuklu Menemen", "Domates, Sucuk"), (Find<Label>("DetailTitle").Text, Find<Label>("DetailIngredients").Text));
    }

    [Fact]
    public void DeletingARecipeAsksFirstAndOnlyYesRemovesIt()
    {
        Click("YEMEK TARİFLERİM");
        AddRecipe("Menemen", "Domates");
        Swipe(Items("RecipesCollection")[0], "SİL");
        // Answering no keeps the recipe, and the same question comes back on the second swipe.
        Answer("SİL", "Menemen silinsin mi?", false);
        Assert.Single(Items("RecipesCollection"));
        Swipe(Items("RecipesCollection")[0], "SİL");
        Answer("SİL", "Menemen silinsin mi?", true);
        Assert.Empty(Items("RecipesCollection"));
    }

    [Fact]
    public void AddingTodosListsThemNewestFirstAndEmptiesTheEntryButAnEmptyTaskIsRefused()
    {
        Click("YAPILACAKLAR");
        AddTodo("");
        Answer("UYARI", "Görev açıklaması boş olamaz kanka!", false);
        AddTodo("Süt al");
        AddTodo("Ödev yap");
        Assert.Equal(["Ödev yap", "Süt al"], FirstTexts("TodoCollection"));
        Assert.Equal("", Find<Entry>("TodoEntry").Text);
    }

    [Fact]
    public void TappingATodoShowsItsDetailUntilItIsClosed()
    {
        Click("YAPILACAKLAR");
        AddTodo("Süt al");
        Tap(Items("TodoCollection")[0]);
        Assert.Equal(("GÖREV DETAYI", "Süt al"), (Find<Label>("TodoDetailTitle").Text, Find<Label>("TodoDetailNote").Text));
        Assert.True(Find<Frame>("TodoDetailsPanel").IsVisible);
        Click("KAPAT");
        Assert.False(Find<Frame>("TodoDetailsPanel").IsVisible);
    }

    [Fact]
    public void EditingATodoFillsTheEntryAndSavesInPlace()
    {
        Click("YAPILACAKLAR");
        AddTodo("Süt al");
        Swipe(Items("TodoCollection")[0], "DÜZENLE");
        Assert.Equal("Süt al", Find<Entry>("TodoEntry").Text);
        AddTodo("Ekmek al");
        // The edit was saved in place, so only the new text is listed.
        Assert.Equal(["Ekmek al"], FirstTexts("TodoCollection"));
    }

    [Fact]
    public void DeletingATodoRemovesItAtOnce()
    {
        Click("YAPILACAKLAR");
        AddTodo("Süt al");
        AddTodo("Ödev yap");
        // Row 0 is the newest, Ödev yap. Had an alert come up, Do would have returned with the
        // alert open and the list would still hold both rows.
        Swipe(Items("TodoCollection")[0], "SİL");
        Assert.Equal(["Süt al"], FirstTexts("TodoCollection"));
    }

    [Fact]
    public void RecordingAnExpenseListsItAndTotalsAllButThisMonthOnlyInTheLargeFigure()
    {
        // Dated last month, so it counts in the overall total but not in the monthly one.
        var earlier = new Budget { Description = "Eski", Amount = 50, Date = DateTime.Now.AddMonths(-1) };
        // Task.Run keeps the awaits inside the save off the test thread's context while Wait
        // blocks that thread.
        Task.Run(() => _app.Services.GetRequiredService<DatabaseService>().SaveBudgetAsync(earlier)).Wait();
        Click("BÜTÇE TAKİP SİSTEMİ");
        AddExpense("", "10");
        Answer("HATA", "Açıklama ve tutar boş olamaz!", false);
        AddExpense("Market", "");
        Answer("HATA", "Açıklama ve tutar boş olamaz!", false);
        AddExpense("Market", "12");
        AddExpense("Kira", "100");

        // The newest row's labels: description, today's date and the amount with two decimals and
        // TL, all formatted under the same culture as the page uses.
        Assert.Equal(["Kira", DateTime.Now.ToString("dd.MM.yyyy"), $"{100:N2} TL"], Texts(Items("BudgetCollection")[0]));
        Assert.Equal(["Kira", "Market", "Eski"], FirstTexts("BudgetCollection"));
        // All rows: 50 + 12 + 100 = 162.
        Assert.Equal($"{162:N2} TL", Find<Label>("TotalLabel").Text);
        // This month only: 12 + 100 = 112; last month's 50 is left out.
        Assert.Equal($"{112:N2} TL", Find<Label>("MonthlyTotalLabel").Text);
        Assert.Equal(DateTime.Now.ToString("MMMM yyyy").ToUpper(), Find<Label>("ReportPeriodLabel").Text);
    }

    [Fact]
    public void DeletingAnExpenseLowersBothTotals()
    {
        Click("BÜTÇE TAKİP SİSTEMİ");
        AddExpense("Market", "12");
        AddExpense("Kira", "100");
        Swipe(Items("BudgetCollection")[0], "SİL");
        Assert.Equal(["Market"], FirstTexts("BudgetCollection"));
        // Deleting Kira (100) lowers the overall total from 112 to 12 and the monthly total from
        // 112 to 12, leaving only Market.
        Assert.Equal(($"{12:N2} TL", $"{12:N2} TL"), (Find<Label>("TotalLabel").Text, Find<Label>("MonthlyTotalLabel").Text));
    }
}
