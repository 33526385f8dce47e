// Stand-in for the host UI framework's icon layer (NextUI.Core.Icons): how a provider plug-in
// registers its manifest with the host's services.
#nullable enable

using Microsoft.Extensions.DependencyInjection;

namespace NextUI.Core.Icons;

public static class IconServiceCollectionExtensions
{
    /// <summary>
    /// Registers the manifest as a singleton that is created on first request.
    /// </summary>
    public static IServiceCollection AddNextUIIconProvider(this IServiceCollection services, Func<SxIconProviderManifest> createManifest) =>
        services.AddSingleton(_ => createManifest());
}
