/*
 * Produces the Pro provider manifest by looking up the built-in fontawesome manifest in a new
 * IconProviderRegistry and copying it with a new id, display name, Pro license tier, styles,
 * aliases and icons. Styles are the built-in ones re-tiered as Free or Pro plus extra Pro styles,
 * deduplicated by id. Icons come from FontAwesomeProIconCatalog, so a call may block until that
 * catalog's one-time build finishes.
 */
#nullable enable

using NextUI.Core.Icons;

namespace NextUI.Icons.FontAwesomePro;

public static class FontAwesomeProIconProvider
{
    public const string ProviderId = "fontawesome-pro";

    public static SxIconProviderManifest CreateManifest()
    {
        // The built-in manifest is the template; without it there is nothing to copy, so creation
        // fails.
        if (!new IconProviderRegistry(true).TryGetProvider("fontawesome", out var fontAwesome))
        {
            throw new InvalidOperationException("Built-in Font Awesome provider is not registered.");
        }

        // with copies the record, and only the listed members change. Aliases and Icons become new
        // case-insensitive dictionaries, whatever comparer the sources use.
        return fontAwesome with
        {
            Id = ProviderId,
            DisplayName = "Font Awesome Pro",
            LicenseTier = SxIconLicenseTier.Pro,
            Styles = CreateStyles(fontAwesome),
            Aliases = new Dictionary<string, string>(fontAwesome.Aliases, StringComparer.OrdinalIgnoreCase),
            Icons = new Dictionary<string, SxIconDefinition>(
                FontAwesomeProIconCatalog.CreateDefinitions(),
                StringComparer.OrdinalIgnoreCase)
        };
    }

    /// <summary>
    /// Built-in styles come first and GroupBy keeps first-seen order. So for a repeated id,
    /// compared case-insensitively, the built-in entry wins over an additional Pro style.
    /// </summary>
    private static SxIconStyleManifest[] CreateStyles(SxIconProviderManifest fontAwesome)
    {
        return fontAwesome.Styles
            .Select(style => style with
            {
                LicenseTier = IsFreeFontAwesomeStyle(style.Id) ? SxIconLicenseTier.Free : SxIconLicenseTier.Pro
            })
            .Concat(CreateAdditionalProStyles())
            .GroupBy(style => style.Id, StringComparer.OrdinalIgnoreCase)
            .Select(group => group.First())
            .ToArray();
    }

    /// <summary>
    /// Each style passes its fallback ids, in order, after the four descriptive arguments.
    /// </summary>
    private static IEnumerable<SxIconStyleManifest> CreateAdditionalProStyles()
    {
        yield return ProStyle(
            "duotone-regular",
            "Duotone Regular",
            "fa-duotone fa-regular",
            "duotone-regular.min.css",
            "duotone",
            "regular",
            "solid",
            "outline");

        yield return ProStyle(
            "duotone-light",
            "Duotone Light",
            "fa-duotone fa-light",
            "duotone-light.min.css",
            "duotone",
            "light",
            "regular",
            "outline");

        yield return ProStyle(
            "duotone-thin",
            "Duotone Thin",
            "fa-duotone fa-thin",
            "duotone-thin.min.css",
            "duotone",
            "thin",
            "regular",
            "outline");

        yield return ProStyle(
            "sharp-duotone-regular",
            "Sharp Duotone Regular",
            "fa-sharp-duotone fa-regular",
            "sharp-duotone-regular.min.css",
            "sharp-duotone",
            "duotone-regular",
            "regular",
            "outline");

        yield return ProStyle(
            "sharp-duotone-light",
            "Sharp Duotone Light",
            "fa-sharp-duotone fa-light",
            "sharp-duotone-light.min.css",
            "sharp-duotone",
            "duotone-light",
            "light",
            "regular",
            "outline");

        yield return ProStyle(
            "sharp-duotone-thin",
            "Sharp Duotone Thin",
            "fa-sharp-duotone fa-thin",
            "sharp-duotone-thin.min.css",
            "sharp-duotone",
            "duotone-thin",
            "thin",
            "regular",
            "outline");

        yield return ProStyle(
            "thumbprint",
            "Thumbprint",
            "fa-thumbprint fa-light",
            "thumbprint-light.min.css",
            "duotone-light",
            "light",
            "regular",
            "outline");

        yield return ProStyle(
            "graphite",
            "Graphite",
            "fa-graphite fa-thin",
            "graphite-thin.min.css",
            "thin",
            "regular",
            "outline");
    }

    /// <summary>
    /// Every style built here is Pro-tier. The asset path is the file name under fontawesome/css/,
    /// and the trailing arguments become FallbackStyleIds in the given order.
    /// </summary>
    private static SxIconStyleManifest ProStyle(
        string id,
        string displayName,
        string cssClass,
        string assetFileName,
        params string[] fallbackStyleIds)
    {
        return new SxIconStyleManifest
        {
            Id = id,
            DisplayName = displayName,
            CssClass = cssClass,
            AssetPath = "fontawesome/css/" + assetFileName,
            LicenseTier = SxIconLicenseTier.Pro,
            FallbackStyleIds = fallbackStyleIds
        };
    }

    /// <summary>
    /// This is an exact, case-sensitive match: every other id, including a differently cased
    /// regular, is treated as Pro.
    /// </summary>
    private static bool IsFreeFontAwesomeStyle(string styleId) =>
        styleId is "regular" or "solid" or "brands";
}
