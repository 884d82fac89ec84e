/*
 * Starts the app on a navigation stack whose root is the home page, which is handed the database
 * service.
 */
using UniVerse.Services;

namespace UniVerse;

public class App : Application
{
    public App(DatabaseService dbService)
    {
        MainPage = new NavigationPage(new MainPage(dbService));
    }
}
