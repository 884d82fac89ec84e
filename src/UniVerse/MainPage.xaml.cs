/*
 * Home page of the app. Each of its three click handlers pushes a fresh recipe, to-do or budget
 * page onto the navigation stack. Every page gets the same database service this page was given.
 */
using UniVerse.Services;
using UniVerse.Views;

namespace UniVerse;

public partial class MainPage : ContentPage
{
    private readonly DatabaseService _dbService;

    public MainPage(DatabaseService dbService)
    {
        InitializeComponent();
        _dbService = dbService;
    }

    private async void OnRecipesClicked(object sender, EventArgs e) => await Navigation.PushAsync(new RecipePage(_dbService));

    private async void OnTodosClicked(object sender, EventArgs e) => await Navigation.PushAsync(new TodoPage(_dbService));

    private async void OnBudgetClicked(object sender, EventArgs e) => await Navigation.PushAsync(new BudgetPage(_dbService));
}
