/*
 * Lists recipes newest first, lets the user add or edit one through two entry fields, shows a
 * tapped recipe in a details panel, and deletes a swiped recipe after a confirmation prompt.
 * _selectedRecipe holds the edit state: the edit swipe sets it, and the next save consumes and
 * clears it. A save with no prior edit therefore builds a new Recipe. Each save or delete reloads
 * the list from the database service.
 */
using UniVerse.Services;
using UniVerse.Models;
using System;

namespace UniVerse.Views;

public partial class RecipePage : ContentPage
{
    private readonly DatabaseService _dbService;
    private Recipe _selectedRecipe;

    public RecipePage(DatabaseService dbService)
    {
        InitializeComponent();
        _dbService = dbService;
        // LoadRecipes is not awaited here, so the list fills once the query completes, and its own
        // catch shows any load error.
        LoadRecipes();
    }

    async Task LoadRecipes()
    {
        try
        {
            var recipes = await _dbService.GetRecipesAsync();
            // Sorting by Id descending puts the highest Id first, so Ids 1, 2 and 3 are shown as
            // 3, 2, 1.
            RecipesCollection.ItemsSource = recipes.OrderByDescending(r => r.Id).ToList();
        }
        catch (Exception ex) 
        { 
            await DisplayAlert("HATA", "Tarifler yüklenemedi: " + ex.Message, "TAMAM"); 
        }
    }

    async void OnSaveClicked(object sender, EventArgs e)
    {
        if (string.IsNullOrWhiteSpace(RecipeNameEntry.Text))
        {
            await DisplayAlert("UYARI", "Yemek adı boş olamaz!", "TAMAM");
            return;
        }

        // Reusing the selected instance saves the edited recipe's changes instead of creating
        // another one.
        var recipe = _selectedRecipe ?? new Recipe();
        recipe.Name = RecipeNameEntry.Text;
        recipe.Ingredients = IngredientsEntry.Text;

        await _dbService.SaveRecipeAsync(recipe);
        
        RecipeNameEntry.Text = string.Empty;
        IngredientsEntry.Text = string.Empty;
        // Clearing the selection makes the next save create a new recipe rather than overwrite the
        // one just edited.
        _selectedRecipe = null;
        await LoadRecipes();
    }

    void OnRecipeTapped(object sender, EventArgs e)
    {
        var recipe = (sender as VisualElement)?.BindingContext as Recipe;
        if (recipe != null)
        {
            DetailTitle.Text = recipe.Name;
            DetailIngredients.Text = recipe.Ingredients;
            DetailsPanel.IsVisible = true;
        }
    }

    void OnCloseDetailsClicked(object sender, EventArgs e) => DetailsPanel.IsVisible = false;

    async void OnDeleteRecipe(object sender, EventArgs e)
    {
        // The swiped Recipe arrives as the SwipeItem's CommandParameter, so any other sender or
        // parameter returns without prompting.
        var recipe = (sender as SwipeItem)?.CommandParameter as Recipe;
        if (recipe == null) return;

        bool confirm = await DisplayAlert("SİL", $"{recipe.Name} silinsin mi?", "EVET", "HAYIR");
        if (confirm)
        {
            await _dbService.DeleteRecipeAsync(recipe);
            await LoadRecipes();
        }
    }

    void OnEditRecipe(object sender, EventArgs e)
    {
        var recipe = (sender as SwipeItem)?.CommandParameter as Recipe;
        if (recipe != null)
        {
            _selectedRecipe = recipe;
            RecipeNameEntry.Text = recipe.Name;
            IngredientsEntry.Text = recipe.Ingredients;
            RecipeNameEntry.Focus();
        }
    }

    async void OnBackClicked(object sender, EventArgs e)
    {
        await Navigation.PopAsync();
    }
}
