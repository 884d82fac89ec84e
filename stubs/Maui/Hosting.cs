// Stands in for .NET MAUI's app start (Microsoft.Maui.Hosting); the services are the real Microsoft.Extensions.DependencyInjection.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;

namespace Microsoft.Maui.Hosting;

public sealed class MauiAppBuilder
{
    public IServiceCollection Services { get; } = new ServiceCollection();

    public MauiAppBuilder UseMauiApp<TApp>() where TApp : Application
    {
        Services.AddSingleton<Application, TApp>();
        return this;
    }

    public MauiApp Build() => new(Services.BuildServiceProvider());
}

public sealed class MauiApp(IServiceProvider services)
{
    public IServiceProvider Services { get; } = services;

    public static MauiAppBuilder CreateBuilder() => new();
}
