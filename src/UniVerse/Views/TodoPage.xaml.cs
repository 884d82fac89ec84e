/*
 * Shows the stored to-do items from DatabaseService and lets the user add, edit, delete and view
 * them. One entry field serves both adding and editing: a swipe edit puts the item into
 * _selectedTodo, and the next add click saves that item and then clears the field. Each save or
 * delete reloads the list from the database.
 */
using UniVerse.Models;
using UniVerse.Services;

namespace UniVerse.Views;

public partial class TodoPage : ContentPage
{
    private readonly DatabaseService _dbService;
    /// <summary>
    /// The item being edited; null means the add button saves a new item.
    /// </summary>
    private TodoItem? _selectedTodo;

    public TodoPage(DatabaseService dbService)
    {
        InitializeComponent();
        _dbService = dbService;
        LoadTodos();
    }

    private async Task LoadTodos()
    {
        try
        {
            var todos = await _dbService.GetTodosAsync();
            // Highest Id comes first, so ids 1, 3, 2 are shown as 3, 2, 1.
            TodoCollection.ItemsSource = todos.OrderByDescending(t => t.Id).ToList();
        }
        catch (Exception ex)
        {
            await DisplayAlert("SİSTEM HATASI", ex.Message, "TAMAM");
        }
    }

    private async void OnAddTodoClicked(object sender, EventArgs e)
    {
        if (string.IsNullOrWhiteSpace(TodoEntry.Text))
        {
            await DisplayAlert("UYARI", "Görev açıklaması boş olamaz kanka!", "TAMAM");
            return;
        }

        // Reuses the item chosen in OnEditTodo, if any, so that same object is passed to
        // SaveTodoAsync.
        var todo = _selectedTodo ?? new TodoItem();
        todo.TaskName = TodoEntry.Text;
        todo.IsCompleted = false;

        await _dbService.SaveTodoAsync(todo);
        TodoEntry.Text = string.Empty;
        _selectedTodo = null; // Düzenleme modundan çık
        await LoadTodos();
    }

    private void OnTodoTapped(object sender, EventArgs e)
    {
        var todo = (sender as VisualElement)?.BindingContext as TodoItem;
        if (todo != null)
        {
            TodoDetailTitle.Text = "GÖREV DETAYI";
            TodoDetailNote.Text = todo.TaskName;
            TodoDetailsPanel.IsVisible = true;
        }
    }

    private void OnCloseDetailsClicked(object sender, EventArgs e)
    {
        TodoDetailsPanel.IsVisible = false;
    }

    private async void OnDeleteTodo(object sender, EventArgs e)
    {
        if (sender is SwipeItem item && item.CommandParameter is TodoItem todo)
        {
            await _dbService.DeleteTodoAsync(todo);
            await LoadTodos();
        }
    }

    private void OnEditTodo(object sender, EventArgs e)
    {
        if (sender is SwipeItem item && item.CommandParameter is TodoItem todo)
        {
            _selectedTodo = todo;
            TodoEntry.Text = todo.TaskName;
            TodoEntry.Focus();
        }
    }

    private async void OnBackClicked(object sender, EventArgs e)
    {
        await Navigation.PopAsync();
    }
}
