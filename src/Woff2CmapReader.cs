/*
 * Collects the Unicode code points a WOFF2 font maps to a glyph. ReadCodepoints buffers the stream
 * and checks the signature. ReadFont then finds cmap's offset and returns the decompressed table
 * data. The cmap's format 4 and 12 subtables feed one set, so a code point mapped by both is kept
 * once, and other formats are skipped. All reads are big-endian.
 */
#nullable enable

using System.Buffers.Binary;
using System.IO.Compression;

namespace NextUI.Icons.FontAwesomePro;

internal static class Woff2CmapReader
{
    private const uint Woff2Signature = 0x774F4632; // "wOF2"
    private const int HeaderLength = 48;
    private const int CmapTagIndex = 0;
    private const int GlyfTagIndex = 10;
    private const int LocaTagIndex = 11;
    private const int ArbitraryTagIndex = 63;

    /// <summary>
    /// Returns the code points that the font's cmap table maps to a glyph other than 0, from its
    /// format 4 and format 12 subtables together.
    /// </summary>
    public static IReadOnlySet<int> ReadCodepoints(Stream stream)
    {
        // Everything is read by absolute offset, so the whole stream, from its current position,
        // is copied to memory first.
        using var buffer = new MemoryStream();
        stream.CopyTo(buffer);
        var font = buffer.ToArray();
        if (font.Length < HeaderLength || U32(font, 0) != Woff2Signature)
        {
            throw new InvalidDataException("The stream is not a WOFF2 font.");
        }

        var tables = ReadFont(font, out var cmapOffset);
        var codepoints = new HashSet<int>();
        // The subtable count is at cmap offset 2, and each 8-byte encoding record ends in a 32-bit
        // offset from the cmap start, hence cmapOffset + 8 + i * 8.
        for (var i = 0; i < U16(tables, cmapOffset + 2); i++)
        {
            var subtable = cmapOffset + (int)U32(tables, cmapOffset + 8 + i * 8);
            switch (U16(tables, subtable))
            {
                case 4:
                    ReadFormat4(tables, subtable, codepoints);
                    break;
                case 12:
                    ReadFormat12(tables, subtable, codepoints);
                    break;
            }
        }

        return codepoints;
    }

    /// <summary>
    /// Walks the table directory, decompresses the tables that follow it (one Brotli stream, laid
    /// back to back in directory order) and gives where the cmap table starts in them.
    /// </summary>
    private static byte[] ReadFont(byte[] font, out int cmapOffset)
    {
        var position = HeaderLength;
        var tableOffset = 0;
        cmapOffset = -1;
        // The entry count is at header offset 12, and entries vary in length, so position advances
        // field by field.
        for (var i = 0; i < U16(font, 12); i++)
        {
            var flags = font[position++];
            var tagIndex = flags & 0x3F;
            if (tagIndex == ArbitraryTagIndex)
            {
                position += 4;
            }

            var version = flags >> 6;
            var length = ReadUIntBase128(font, ref position);
            // Glyf and loca use version 0 for transformed and other tables use it for
            // untransformed. A transformed entry's second length is its size in the decompressed
            // data, so it replaces the first.
            var transformed = tagIndex is GlyfTagIndex or LocaTagIndex ? version == 0 : version != 0;
            if (transformed)
            {
                length = ReadUIntBase128(font, ref position);
            }

            if (tagIndex == CmapTagIndex)
            {
                cmapOffset = tableOffset;
            }

            tableOffset += length;
        }

        if (cmapOffset < 0)
        {
            throw new InvalidDataException("The WOFF2 font has no cmap table.");
        }

        // Position now points just past the directory, where the compressed block starts, and its
        // size is the 32-bit field at header offset 20.
        using var compressed = new MemoryStream(font, position, (int)U32(font, 20));
        using var brotli = new BrotliStream(compressed, CompressionMode.Decompress);
        using var tables = new MemoryStream();
        brotli.CopyTo(tables);
        return tables.ToArray();
    }

    /// <summary>
    /// Seven bits per byte, most significant first, while the high bit is set; 0x81 0x00 gives (1
    /// &lt;&lt; 7) | 0 = 128. More than five bytes throws.
    /// </summary>
    private static int ReadUIntBase128(byte[] data, ref int position)
    {
        var value = 0;
        for (var i = 0; i < 5; i++)
        {
            var next = data[position++];
            value = (value << 7) | (next & 0x7F);
            if ((next & 0x80) == 0)
            {
                return value;
            }
        }

        throw new InvalidDataException("Invalid UIntBase128 value in the WOFF2 table directory.");
    }

    private static void ReadFormat4(byte[] data, int subtable, HashSet<int> codepoints)
    {
        // End codes start at offset 14, followed by a two-byte pad and then the start, delta and
        // range-offset arrays, each segCountX2 bytes long, which segment indexes by byte.
        var segCountX2 = U16(data, subtable + 6);
        var endCodes = subtable + 14;
        var startCodes = endCodes + segCountX2 + 2;
        var idDeltas = startCodes + segCountX2;
        var idRangeOffsets = idDeltas + segCountX2;
        for (var segment = 0; segment < segCountX2; segment += 2)
        {
            var start = U16(data, startCodes + segment);
            var idDelta = U16(data, idDeltas + segment);
            var idRangeOffset = U16(data, idRangeOffsets + segment);
            for (int c = start, end = U16(data, endCodes + segment); c <= end && c != 0xFFFF; c++)
            {
                // With no range offset the glyph is code plus delta modulo 65536, so 0x41 with
                // delta 0xFFC3 gives 4. Otherwise the offset, counted from its own slot, points
                // into the glyph array, and a nonzero entry still gets the delta.
                var glyph = idRangeOffset == 0
                    ? (c + idDelta) & 0xFFFF
                    : U16(data, idRangeOffsets + segment + idRangeOffset + (c - start) * 2);
                if (idRangeOffset != 0 && glyph != 0)
                {
                    glyph = (glyph + idDelta) & 0xFFFF;
                }

                if (glyph != 0)
                {
                    codepoints.Add(c);
                }
            }
        }
    }

    private static void ReadFormat12(byte[] data, int subtable, HashSet<int> codepoints)
    {
        // Each 12-byte group maps start + k to startGlyph + k, so only a group starting at glyph 0
        // drops its first code point.
        var groups = subtable + 16;
        for (var i = 0; i < (int)U32(data, subtable + 12); i++)
        {
            var group = groups + i * 12;
            var start = (int)U32(data, group);
            var startGlyph = U32(data, group + 8);
            for (var c = start; c <= (int)U32(data, group + 4); c++)
            {
                if (startGlyph + (uint)(c - start) != 0)
                {
                    codepoints.Add(c);
                }
            }
        }
    }

    private static ushort U16(byte[] data, int offset) => BinaryPrimitives.ReadUInt16BigEndian(data.AsSpan(offset));

    private static uint U32(byte[] data, int offset) => BinaryPrimitives.ReadUInt32BigEndian(data.AsSpan(offset));
}
