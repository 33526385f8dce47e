// Stand-in for the host UI framework's icon layer (NextUI.Core.Icons): a registry that holds only
// the built-in Font Awesome Free provider, which the Pro manifest is derived from.
#nullable enable

using System.Diagnostics.CodeAnalysis;

namespace NextUI.Core.Icons;

public sealed class IconProviderRegistry
{
    private readonly Dictionary<string, SxIconProviderManifest> _providers = new(StringComparer.OrdinalIgnoreCase);

    public IconProviderRegistry(bool includeBuiltInProviders)
    {
        if (includeBuiltInProviders)
        {
            var fontAwesome = CreateBuiltInFontAwesome();
            _providers[fontAwesome.Id] = fontAwesome;
        }
    }

    public bool TryGetProvider(string id, [NotNullWhen(true)] out SxIconProviderManifest? provider) =>
        _providers.TryGetValue(id, out provider);

    private static SxIconProviderManifest CreateBuiltInFontAwesome() => new()
    {
        Id = "fontawesome",
        DisplayName = "Font Awesome",
        LicenseTier = SxIconLicenseTier.Free,
        Styles =
        [
            FreeStyle("regular", "Regular", "fa-regular"),
            FreeStyle("solid", "Solid", "fa-solid"),
            FreeStyle("brands", "Brands", "fa-brands"),
            FreeStyle("light", "Light", "fa-light"),
            FreeStyle("thin", "Thin", "fa-thin"),
            FreeStyle("duotone", "Duotone", "fa-duotone"),
            FreeStyle("sharp-duotone", "Sharp Duotone", "fa-sharp-duotone")
        ],
        Aliases = new Dictionary<string, string>
        {
            ["close"] = "xmark",
            ["home"] = "house",
            ["search"] = "magnifying-glass"
        }
    };

    private static SxIconStyleManifest FreeStyle(string id, string displayName, string cssClass) => new()
    {
        Id = id,
        DisplayName = displayName,
        CssClass = cssClass,
        AssetPath = "fontawesome/css/" + id + ".min.css",
        LicenseTier = SxIconLicenseTier.Free
    };
}
