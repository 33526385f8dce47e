/*
 * Registers the Pro icon provider after starting the catalog build in the background.
 */
#nullable enable

using NextUI.Core.Icons;
using Microsoft.Extensions.DependencyInjection;

namespace NextUI.Icons.FontAwesomePro;

public static class FontAwesomeProIconServiceCollectionExtensions
{
    public static IServiceCollection AddNextUIFontAwesomeProIcons(this IServiceCollection services)
    {
        ArgumentNullException.ThrowIfNull(services);
        // This only starts the background build; this call doesn't wait for it.
        FontAwesomeProIconCatalog.Prewarm();
        return services.AddNextUIIconProvider(FontAwesomeProIconProvider.CreateManifest);
    }
}
