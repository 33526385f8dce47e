#nullable enable

using NextUI.Core.Icons;

namespace NextUI.Icons.FontAwesomePro;

internal static class FontAwesomeCatalogBuilder
{
    /// <summary>
    /// One definition per stylesheet icon. A brand name is matched against the brand style ids,
    /// any other name against the classic ones; a style is listed, in the order passed, only when
    /// its font is embedded and draws the icon's code point. An icon no font draws has no styles.
    /// </summary>
    public static IReadOnlyDictionary<string, SxIconDefinition> BuildDefinitions(
        IReadOnlyDictionary<string, int> codepoints,
        IReadOnlyDictionary<string, IReadOnlySet<int>> styleCodepoints,
        IReadOnlySet<string> brandIcons,
        IReadOnlyList<string> classicStyleIds,
        IReadOnlyList<string> brandStyleIds)
    {
        var definitions = new Dictionary<string, SxIconDefinition>(StringComparer.OrdinalIgnoreCase);
        foreach (var (name, codepoint) in codepoints)
        {
            var styles = (brandIcons.Contains(name) ? brandStyleIds : classicStyleIds)
                .Where(styleId => styleCodepoints.TryGetValue(styleId, out var drawn) && drawn.Contains(codepoint))
                .ToArray();
            definitions[name] = new SxIconDefinition(codepoint, styles);
        }

        return definitions;
    }
}
