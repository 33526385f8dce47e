/*
 * Checks the Pro provider through the service container and directly. The tests cover the resolved
 * manifest's identity, the order, tiers, fallbacks and asset path of its styles, case-insensitive
 * alias and icon lookup, the catalog builder's style filtering, and the cmap reader's rejection of
 * non-WOFF2 input.
 */
#nullable enable

using Microsoft.Extensions.DependencyInjection;
using NextUI.Core.Icons;

namespace NextUI.Icons.FontAwesomePro.Tests;

public class FontAwesomeProIconsTests
{
    [Fact]
    public void RegisteringResolvesTheProManifest()
    {
        using var provider = new ServiceCollection().AddNextUIFontAwesomeProIcons().BuildServiceProvider();

        var manifest = provider.GetRequiredService<SxIconProviderManifest>();

        Assert.Equal(FontAwesomeProIconProvider.ProviderId, manifest.Id);
        Assert.NotEmpty(manifest.Icons);
        // A null collection must throw ArgumentNullException at once.
        Assert.Throws<ArgumentNullException>(() => FontAwesomeProIconServiceCollectionExtensions.AddNextUIFontAwesomeProIcons(null!));
    }

    [Fact]
    public void ManifestRetagsBuiltInStylesAndAppendsProStyles()
    {
        var manifest = FontAwesomeProIconProvider.CreateManifest();

        Assert.Equal(("fontawesome-pro", "Font Awesome Pro", SxIconLicenseTier.Pro), (manifest.Id, manifest.DisplayName, manifest.LicenseTier));
        // The seven built-in style ids come first, in registry order, followed by the Pro-only
        // ones.
        Assert.Equal(
            ["regular", "solid", "brands", "light", "thin", "duotone", "sharp-duotone",
             "duotone-regular", "duotone-light", "duotone-thin", "sharp-duotone-regular",
             "sharp-duotone-light", "sharp-duotone-thin", "thumbprint", "graphite"],
            manifest.Styles.Select(style => style.Id));
        // Only regular, solid and brands stay Free, while the built-in light, thin and duotone
        // styles must be retagged Pro.
        Assert.All(manifest.Styles, style => Assert.Equal(
            style.Id is "regular" or "solid" or "brands" ? SxIconLicenseTier.Free : SxIconLicenseTier.Pro,
            style.LicenseTier));
        Assert.Equal(["duotone-light", "light", "regular", "outline"], manifest.Styles.Single(style => style.Id == "thumbprint").FallbackStyleIds);
        Assert.Equal("fontawesome/css/graphite-thin.min.css", manifest.Styles.Single(style => style.Id == "graphite").AssetPath);
        // The capitalised key requires alias lookup to ignore case.
        Assert.Equal("xmark", manifest.Aliases["CLOSE"]);
    }

    [Fact]
    public void CatalogReadsCodepointsAndStylesFromTheEmbeddedFiles()
    {
        var icons = FontAwesomeProIconProvider.CreateManifest().Icons;

        Assert.Equal(0xF015, icons["house"].Codepoint);
        Assert.Equal(["regular", "solid"], icons["house"].Styles);
        Assert.Equal(["brands"], icons["github"].Styles);
        // Both casings must return the same instance.
        Assert.Same(icons["house"], icons["HOUSE"]);
        Assert.Equal(0xE066, icons["laptop-house"].Codepoint);
    }

    [Fact]
    public void BuilderListsOnlyEmbeddedStylesThatDrawTheIcon()
    {
        // Star is code 1 and classic, so regular, light and solid are tried in order. Light has no
        // set and drops out, which leaves regular and solid. Moon (2) is drawn only by solid, logo
        // is matched against brands, and ghost (3) is drawn by none, so it gets no styles.
        var definitions = FontAwesomeCatalogBuilder.BuildDefinitions(
            new Dictionary<string, int> { ["star"] = 1, ["moon"] = 2, ["logo"] = 1, ["ghost"] = 3 },
            new Dictionary<string, IReadOnlySet<int>>
            {
                ["solid"] = new HashSet<int> { 1, 2 },
                ["regular"] = new HashSet<int> { 1 },
                ["brands"] = new HashSet<int> { 1 }
            },
            new HashSet<string> { "logo" },
            ["regular", "light", "solid"],
            ["brands"]);

        Assert.Equal(["regular", "solid"], definitions["star"].Styles);
        Assert.Equal(["solid"], definitions["moon"].Styles);
        Assert.Equal(["brands"], definitions["logo"].Styles);
        Assert.Empty(definitions["ghost"].Styles);
    }

    [Fact]
    public void CmapReaderRejectsAStreamThatIsNotWoff2() =>
        Assert.Throws<InvalidDataException>(() => Woff2CmapReader.ReadCodepoints(new MemoryStream(new byte[64])));
}
