#nullable enable

using Microsoft.Extensions.DependencyInjection;
using NextUI.Core.Icons;
using NextUI.Icons.FontAwesomePro;

// Does the host's part: registers the provider, resolves its manifest and prints it, then the
// icons named on the command line.
using var provider = new ServiceCollection().AddNextUIFontAwesomeProIcons().BuildServiceProvider();
var manifest = provider.GetRequiredService<SxIconProviderManifest>();

Console.WriteLine($"{manifest.Id}: {manifest.DisplayName} ({manifest.LicenseTier})");
foreach (var style in manifest.Styles)
{
    Console.WriteLine($"  style {style.Id} ({style.LicenseTier}) css {style.CssClass}; fallbacks: {string.Join(", ", style.FallbackStyleIds)}");
}

Console.WriteLine($"{manifest.Icons.Count} icons");
foreach (var name in args)
{
    Console.WriteLine(manifest.Icons.TryGetValue(name, out var icon)
        ? $"  {name}: U+{icon.Codepoint:X4} styles: {string.Join(", ", icon.Styles)}"
        : $"  {name}: no such icon");
}
