/*
 * Shows stored budget entries newest first, with an all-time total and a total for the current
 * calendar month, and lets the user add entries or delete them by swiping. Each add or delete goes
 * through the database service and then calls LoadBudgets again, so the list and both totals are
 * always rebuilt from stored data.
 */
using UniVerse.Models;
using UniVerse.Services;

namespace UniVerse.Views;

public partial class BudgetPage : ContentPage
{
    private readonly DatabaseService _dbService;

    /// <summary>
    /// BudgetPage for displaying and managing budget records stored in the database.
    /// </summary>
    public BudgetPage(DatabaseService dbService)
    {
        InitializeComponent();
        _dbService = dbService;
        // The call is not awaited, so the page can appear before the data arrives; load errors are
        // caught inside LoadBudgets and shown as an alert.
        LoadBudgets();
    }

    private async Task LoadBudgets()
    {
        try
        {
            var data = await _dbService.GetBudgetsAsync();

            // Artık en yeni üstte
            var sortedData = data.OrderByDescending(x => x.Date).ToList();

            // Amounts are stored as double, so each sum is computed in double and only then cast
            // to decimal for display.
            BudgetCollection.ItemsSource = sortedData;

            // Genel Toplam
            var totalAmount = (decimal)sortedData.Sum(x => x.Amount);

            // Sadece Bu Ayın Harcaması
            var monthlyTotal = (decimal)sortedData
                .Where(x => x.Date.Month == DateTime.Now.Month && x.Date.Year == DateTime.Now.Year)
                .Sum(x => x.Amount);

            // Ekrana Yazdır
            TotalLabel.Text = $"{totalAmount:N2} TL";
            MonthlyTotalLabel.Text = $"{monthlyTotal:N2} TL"; // Büyük rakam
            ReportPeriodLabel.Text = DateTime.Now.ToString("MMMM yyyy").ToUpper(); // "MART 2026"
        }
        catch (Exception ex)
        {
            await DisplayAlert("SİSTEM HATASI", ex.Message, "OK");
        }
    }

    private async void OnSaveBudgetClicked(object sender, EventArgs e)
    {
        // 1. Boş Alan Kontrolü
        if (string.IsNullOrWhiteSpace(DescEntry.Text) || string.IsNullOrWhiteSpace(AmountEntry.Text))
        {
            await DisplayAlert("HATA", "Açıklama ve tutar boş olamaz!", "OK");
            return;
        }

        // 2. Tutar Ayrıştırma
        if (decimal.TryParse(AmountEntry.Text, out decimal amount))
        {
            // Reached only when the amount parses as a decimal in the current culture; otherwise
            // the method does nothing and the typed fields stay as they are.
            var newBudget = new Budget
            {
                Description = DescEntry.Text,
                Amount = (double)amount,
                Date = DateTime.Now 
            };

            await _dbService.SaveBudgetAsync(newBudget);

            // Girdiyi temizle
            DescEntry.Text = string.Empty;
            AmountEntry.Text = string.Empty;

            // 3. Tüm Sayfayı Yenile
            await LoadBudgets(); 
        }
    }

    private async void OnDeleteBudget(object sender, EventArgs e)
    {
        // Deletes only when the swiped item carries a Budget as its CommandParameter; any other
        // sender is ignored.
        if (sender is SwipeItem item && item.CommandParameter is Budget budget)
        {
            await _dbService.DeleteBudgetAsync(budget);
            await LoadBudgets();
        }
    }

    private async void OnBackClicked(object sender, EventArgs e)
    {
        // Returns to the previous page on the navigation stack.
        await Navigation.PopAsync();
    }
}
