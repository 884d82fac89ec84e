/*
 * Builds the app by registering App and a single DatabaseService. Its SQLite file, UniVerse.db3,
 * sits in the local application-data folder, which is created if it is missing.
 */
using Microsoft.Extensions.DependencyInjection;
using UniVerse.Services;

namespace UniVerse;

public static class MauiProgram
{
    public static MauiApp CreateMauiApp()
    {
        var builder = MauiApp.CreateBuilder();
        builder.UseMauiApp<App>();

        var dataFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
        builder.Services.AddSingleton(new DatabaseService(Path.Combine(dataFolder, "UniVerse.db3")));

        return builder.Build();
    }
}
