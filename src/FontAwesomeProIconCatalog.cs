/*
 * Builds a case-insensitive map from icon name to SxIconDefinition out of embedded resources. The
 * Pro CSS supplies name-to-codepoint pairs, each style's WOFF2 font supplies its set of
 * codepoints, and the brands CSS supplies the brand icon names; FontAwesomeCatalogBuilder merges
 * these with the fallback style lists. The map is built at most once through a Lazy and shared by
 * all CreateDefinitions callers, and Prewarm can start that build early on a thread-pool task. A
 * missing Pro CSS yields an empty map, while a missing font or brands CSS only drops that style or
 * the brand names.
 */
#nullable enable

using System.Text.RegularExpressions;
using NextUI.Core.Icons;

namespace NextUI.Icons.FontAwesomePro
{
    internal static partial class FontAwesomeProIconCatalog
    {
        private const string CssResourceName = "NextUI.Icons.FontAwesomePro.Icons.fontawesome.pro.min.css";
        private const string BrandCssResourceName = "NextUI.Icons.FontAwesomePro.Icons.fontawesome.brands.min.css";
        private const string WebfontResourcePrefix = "NextUI.Icons.FontAwesomePro.Icons.fontawesome.webfonts.";
        /// <summary>
        /// Passed unchanged to FontAwesomeCatalogBuilder as the classic style ids, alongside
        /// FallbackBrandStyleIds for brand icons.
        /// </summary>
        private static readonly string[] FallbackClassicStyleIds =
        [
            "regular",
            "solid",
            "light",
            "thin",
            "duotone",
            "duotone-regular",
            "duotone-light",
            "duotone-thin",
            "sharp-solid",
            "sharp-regular",
            "sharp-light",
            "sharp-thin",
            "sharp-duotone",
            "sharp-duotone-regular",
            "sharp-duotone-light",
            "sharp-duotone-thin",
            "jelly",
            "jelly-fill",
            "jelly-duo",
            "slab",
            "slab-press",
            "chisel",
            "etch",
            "whiteboard",
            "thumbprint",
            "graphite",
            "utility",
            "utility-fill",
            "utility-duo",
            "notdog",
            "notdog-duo"
        ];

        private static readonly string[] FallbackBrandStyleIds =
        [
            "brands"
        ];

        /// <summary>
        /// Maps style id to webfont file. A style with no entry here, or whose file isn't embedded,
        /// gets no codepoint set in ReadStyleCodepoints.
        /// </summary>
        private static readonly IReadOnlyDictionary<string, string> StyleFontResources = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            ["regular"] = "fa-regular-400.woff2",
            ["solid"] = "fa-solid-900.woff2",
            ["brands"] = "fa-brands-400.woff2",
            ["light"] = "fa-light-300.woff2",
            ["thin"] = "fa-thin-100.woff2",
            ["duotone"] = "fa-duotone-900.woff2",
            ["duotone-regular"] = "fa-duotone-regular-400.woff2",
            ["duotone-light"] = "fa-duotone-light-300.woff2",
            ["duotone-thin"] = "fa-duotone-thin-100.woff2",
            ["sharp-solid"] = "fa-sharp-solid-900.woff2",
            ["sharp-regular"] = "fa-sharp-regular-400.woff2",
            ["sharp-light"] = "fa-sharp-light-300.woff2",
            ["sharp-thin"] = "fa-sharp-thin-100.woff2",
            ["sharp-duotone"] = "fa-sharp-duotone-solid-900.woff2",
            ["sharp-duotone-regular"] = "fa-sharp-duotone-regular-400.woff2",
            ["sharp-duotone-light"] = "fa-sharp-duotone-light-300.woff2",
            ["sharp-duotone-thin"] = "fa-sharp-duotone-thin-100.woff2",
            ["jelly"] = "fa-jelly-regular-400.woff2",
            ["jelly-fill"] = "fa-jelly-fill-regular-400.woff2",
            ["jelly-duo"] = "fa-jelly-duo-regular-400.woff2",
            ["slab"] = "fa-slab-regular-400.woff2",
            ["slab-press"] = "fa-slab-press-regular-400.woff2",
            ["chisel"] = "fa-chisel-regular-400.woff2",
            ["etch"] = "fa-etch-solid-900.woff2",
            ["whiteboard"] = "fa-whiteboard-semibold-600.woff2",
            ["thumbprint"] = "fa-thumbprint-light-300.woff2",
            ["graphite"] = "fa-graphite-thin-100.woff2",
            ["utility"] = "fa-utility-semibold-600.woff2",
            ["utility-fill"] = "fa-utility-fill-semibold-600.woff2",
            ["utility-duo"] = "fa-utility-duo-semibold-600.woff2",
            ["notdog"] = "fa-notdog-solid-900.woff2",
            ["notdog-duo"] = "fa-notdog-duo-solid-900.woff2"
        };

        /// <summary>
        /// The default Lazy mode runs BuildDefinitions once even under concurrent access and caches
        /// an exception too, so a failed build rethrows on every later CreateDefinitions call.
        /// </summary>
        private static readonly Lazy<IReadOnlyDictionary<string, SxIconDefinition>> _definitions = new(BuildDefinitions);

        public static IReadOnlyDictionary<string, SxIconDefinition> CreateDefinitions() => _definitions.Value;

        public static void Prewarm()
        {
            // The task is discarded, so the caller returns at once. A later CreateDefinitions call
            // either finds the map ready, waits for the running build, or builds it itself if the
            // task hasn't started.
            _ = Task.Run(static () =>
            {
                // Exceptions are swallowed here, but the Lazy keeps them, so they surface from
                // CreateDefinitions instead.
                try
                {
                    _ = _definitions.Value;
                }
                catch
                {
                }
            });
        }

        private static IReadOnlyDictionary<string, SxIconDefinition> BuildDefinitions()
        {
            var css = ReadResourceText(CssResourceName);
            // Without the Pro stylesheet there are no icon names to resolve, so an empty map is
            // returned.
            if (css is null)
            {
                return new Dictionary<string, SxIconDefinition>(StringComparer.OrdinalIgnoreCase);
            }

            var codepoints = ReadCssIconCodepoints(css);
            var styleCodepoints = ReadStyleCodepoints();
            var brandIcons = ReadBrandIconNames();

            return FontAwesomeCatalogBuilder.BuildDefinitions(
                codepoints,
                styleCodepoints,
                brandIcons,
                FallbackClassicStyleIds,
                FallbackBrandStyleIds);
        }

        private static string? ReadResourceText(string resourceName)
        {
            using var stream = typeof(FontAwesomeProIconCatalog).Assembly.GetManifestResourceStream(resourceName);
            if (stream is null)
            {
                return null;
            }

            using var reader = new StreamReader(stream);
            return reader.ReadToEnd();
        }

        private static IReadOnlyDictionary<string, int> ReadCssIconCodepoints(string css)
        {
            var codepoints = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            // For a minified rule such as .fa-x,.fa-y{--fa:"\e001"}, the selectors group is
            // .fa-x,.fa-y and the value group is the quoted escape, which parses to 0xE001
            // (57345).
            foreach (Match rule in FontAwesomeIconRuleRegex().Matches(css))
            {
                if (ParseCssCodepoint(rule.Groups["value"].Value) is not { } codepoint)
                {
                    continue;
                }

                foreach (Match selector in FontAwesomeSelectorRegex().Matches(rule.Groups["selectors"].Value))
                {
                    // Both x and y get the same codepoint. A later rule for the same name, in any
                    // letter case, overwrites the earlier one.
                    codepoints[selector.Groups["name"].Value] = codepoint;
                }
            }

            return codepoints;
        }

        /// <summary>
        /// Reads the first quoted string in a --fa value. A backslash starts a hex escape of up to
        /// six digits; otherwise the first literal character is used. No quote, an unclosed quote
        /// or an empty string gives null.
        /// </summary>
        private static int? ParseCssCodepoint(string value)
        {
            var trimmed = value.Trim();
            var quoteIndex = trimmed.IndexOfAny(['"', '\'']);
            if (quoteIndex < 0)
            {
                return null;
            }

            var quote = trimmed[quoteIndex];
            var closingQuoteIndex = trimmed.IndexOf(quote, quoteIndex + 1);
            // IndexOf returns -1 when no closing quote of the same kind follows, and this check
            // rejects that case.
            if (closingQuoteIndex <= quoteIndex)
            {
                return null;
            }

            var token = trimmed[(quoteIndex + 1)..closingQuoteIndex];
            if (token.Length == 0)
            {
                return null;
            }

            if (token[0] != '\\')
            {
                return char.ConvertToUtf32(token, 0);
            }

            var hex = token[1..];
            var index = 0;
            // For \e001 the loop stops at 4 with hex e001. With more than six hex digits, only the
            // first six are read.
            while (index < hex.Length && index < 6 && Uri.IsHexDigit(hex[index]))
            {
                index++;
            }

            // A backslash followed by a non-hex character, such as \g, yields that character's
            // codepoint. A lone backslash yields null.
            return index > 0
                ? Convert.ToInt32(hex[..index], 16)
                : hex.Length > 0 ? char.ConvertToUtf32(hex, 0) : null;
        }

        private static IReadOnlyDictionary<string, IReadOnlySet<int>> ReadStyleCodepoints()
        {
            var styles = new Dictionary<string, IReadOnlySet<int>>(StringComparer.OrdinalIgnoreCase);
            foreach (var (styleId, fileName) in StyleFontResources)
            {
                using var stream = typeof(FontAwesomeProIconCatalog).Assembly.GetManifestResourceStream(WebfontResourcePrefix + fileName);
                if (stream is not null)
                {
                    styles[styleId] = Woff2CmapReader.ReadCodepoints(stream);
                }
            }

            return styles;
        }

        /// <summary>
        /// The brands stylesheet's codepoints are discarded and only its icon names are returned. A
        /// missing stylesheet gives an empty set.
        /// </summary>
        private static IReadOnlySet<string> ReadBrandIconNames()
        {
            var css = ReadResourceText(BrandCssResourceName);
            return css is null
                ? new HashSet<string>(StringComparer.OrdinalIgnoreCase)
                : ReadCssIconCodepoints(css).Keys.ToHashSet(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Matches only minified rules: comma-joined .fa- classes with no whitespace, directly
        /// followed by a block starting with --fa:, whose value runs to the first closing brace.
        /// Without IgnoreCase, class names must be lowercase.
        /// </summary>
        [GeneratedRegex(@"(?<selectors>(?:\.fa-[a-z0-9][a-z0-9-]*,?)+)\{--fa:(?<value>[^}]+)\}", RegexOptions.CultureInvariant)]
        private static partial Regex FontAwesomeIconRuleRegex();

        /// <summary>
        /// Captures each class name without the .fa- prefix, so .fa-x yields x.
        /// </summary>
        [GeneratedRegex(@"\.fa-(?<name>[a-z0-9][a-z0-9-]*)", RegexOptions.CultureInvariant)]
        private static partial Regex FontAwesomeSelectorRegex();
    }
}
