// Stand-in for the host UI framework's icon layer (NextUI.Core.Icons): the manifest types the
// Font Awesome Pro provider reads and builds, with only the members it uses.
#nullable enable

namespace NextUI.Core.Icons;

public enum SxIconLicenseTier
{
    Free,
    Pro
}

public sealed record SxIconStyleManifest
{
    public string Id { get; init; } = "";
    public string DisplayName { get; init; } = "";
    public string CssClass { get; init; } = "";
    public string AssetPath { get; init; } = "";
    public SxIconLicenseTier LicenseTier { get; init; }
    public IReadOnlyList<string> FallbackStyleIds { get; init; } = [];
}

public sealed record SxIconProviderManifest
{
    public string Id { get; init; } = "";
    public string DisplayName { get; init; } = "";
    public SxIconLicenseTier LicenseTier { get; init; }
    public IReadOnlyList<SxIconStyleManifest> Styles { get; init; } = [];
    public IReadOnlyDictionary<string, string> Aliases { get; init; } = new Dictionary<string, string>();
    public IReadOnlyDictionary<string, SxIconDefinition> Icons { get; init; } = new Dictionary<string, SxIconDefinition>();
}

/// <summary>
/// One icon: its code point and the ids of the styles whose font draws it, in order.
/// </summary>
public sealed record SxIconDefinition(int Codepoint, IReadOnlyList<string> Styles);
