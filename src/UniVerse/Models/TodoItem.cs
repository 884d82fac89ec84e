/*
 * A to-do, stored as a SQLite row with an auto-numbered Id.
 */
using SQLite;

namespace UniVerse.Models;

public class TodoItem
{
    [PrimaryKey, AutoIncrement]
    public int Id { get; set; }
    public string? TaskName { get; set; }
    public bool IsCompleted { get; set; }
}
