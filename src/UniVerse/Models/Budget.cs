/*
 * One expense, stored as a SQLite row with an auto-numbered Id.
 */
using SQLite;

namespace UniVerse.Models;

public class Budget
{
    [PrimaryKey, AutoIncrement]
    public int Id { get; set; }
    public string? Description { get; set; }
    public double Amount { get; set; }
    public DateTime Date { get; set; }
}
