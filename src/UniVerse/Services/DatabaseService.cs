/*
 * Wraps one sqlite-net async connection with list, save and delete calls for recipes, to-dos and
 * budget entries. Every public call goes through three generic helpers, and each helper first
 * awaits Init. So the three tables are created on the first call of any kind, and every later call
 * reuses that one task. Save picks insert or update from the Id it is given, so callers pass the
 * item's own Id. Save and delete return sqlite-net's count of affected rows.
 */
using SQLite;
using UniVerse.Models;

namespace UniVerse.Services;

public class DatabaseService
{
    private readonly SQLiteAsyncConnection _database;
    /// <summary>
    /// Null until the first call; after that it holds the table-creation task. If that task
    /// faulted, every later await rethrows the same error.
    /// </summary>
    private Task? _init;

    public DatabaseService(string databasePath) => _database = new SQLiteAsyncConnection(databasePath);

    public Task<List<Recipe>> GetRecipesAsync() => GetAsync<Recipe>();
    /// <summary>
    /// After an insert, sqlite-net writes the new key into recipe.Id, so saving the same object
    /// again takes the update path.
    /// </summary>
    public Task<int> SaveRecipeAsync(Recipe recipe) => SaveAsync(recipe, recipe.Id);
    public Task<int> DeleteRecipeAsync(Recipe recipe) => DeleteAsync(recipe);

    public Task<List<TodoItem>> GetTodosAsync() => GetAsync<TodoItem>();
    public Task<int> SaveTodoAsync(TodoItem todo) => SaveAsync(todo, todo.Id);
    public Task<int> DeleteTodoAsync(TodoItem todo) => DeleteAsync(todo);

    public Task<List<Budget>> GetBudgetsAsync() => GetAsync<Budget>();
    public Task<int> SaveBudgetAsync(Budget budget) => SaveAsync(budget, budget.Id);
    public Task<int> DeleteBudgetAsync(Budget budget) => DeleteAsync(budget);

    // The tables are made on first use.
    private Task Init() => _init ??= _database.CreateTablesAsync<Recipe, TodoItem, Budget>();

    private async Task<List<T>> GetAsync<T>() where T : new()
    {
        await Init();
        return await _database.Table<T>().ToListAsync();
    }

    // An item whose Id is 0 is new; one that has an Id is updated in place.
    private async Task<int> SaveAsync(object item, int id)
    {
        await Init();
        return id == 0 ? await _database.InsertAsync(item) : await _database.UpdateAsync(item);
    }

    private async Task<int> DeleteAsync(object item)
    {
        await Init();
        return await _database.DeleteAsync(item);
    }
}
