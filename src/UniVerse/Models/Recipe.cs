/*
 * A recipe, stored as a SQLite row with an auto-numbered Id.
 */
using SQLite;

namespace UniVerse.Models;

public class Recipe
{
    [PrimaryKey, AutoIncrement]
    public int Id { get; set; }
    public string? Name { get; set; }
    public string? Ingredients { get; set; }
}
