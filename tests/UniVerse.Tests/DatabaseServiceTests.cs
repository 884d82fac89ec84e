/*
 * Checks DatabaseService against a real SQLite file at a new temporary path. Saving the same
 * recipe twice inserts it and then updates it in place, so the list reads Pilav and Çorba and
 * never holds Menemen. Deleting that recipe leaves the other recipe, and the to-do table and the
 * budget table each keep their one row.
 */
using UniVerse.Models;
using UniVerse.Services;

namespace UniVerse.Tests;

public class DatabaseServiceTests
{
    [Fact]
    public async Task SaveInsertsThenUpdatesDeleteRemovesOnlyItsItemAndEachTableKeepsItsRows()
    {
        var db = new DatabaseService(Path.GetTempFileName());
        var menemen = new Recipe { Name = "Menemen" };
        await db.SaveRecipeAsync(menemen);
        menemen.Name = "Pilav";
        await db.SaveRecipeAsync(menemen);
        await db.SaveRecipeAsync(new Recipe { Name = "Çorba" });
        await db.SaveTodoAsync(new TodoItem { TaskName = "Süt al" });
        await db.SaveBudgetAsync(new Budget { Description = "Kira", Amount = 100 });
        Assert.Equal(["Pilav", "Çorba"], (await db.GetRecipesAsync()).Select(r => r.Name));

        await db.DeleteRecipeAsync(menemen);
        Assert.Equal(["Çorba"], (await db.GetRecipesAsync()).Select(r => r.Name));
        Assert.Equal(["Süt al"], (await db.GetTodosAsync()).Select(t => t.TaskName));
        Assert.Equal(["Kira"], (await db.GetBudgetsAsync()).Select(b => b.Description));
    }
}
