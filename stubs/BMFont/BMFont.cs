// Stand-in for the BMFont / BMGlyph / BMFontReader helpers that MyFont uses (a bitmap-font reader
// that was not in the source). Parsing is handed to Cyotek.Drawing.BitmapFont (text, XML or binary
// .fnt); its characters are copied into glyphs and the texture size (common scaleW/scaleH) into
// texWidth/texHeight.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cyotek.Drawing.BitmapFont;

public class BMGlyph
{
    public int index, x, y, width, height, offsetX, advance;
}

public class BMFont
{
    public int texWidth, texHeight;
    public List<BMGlyph> glyphs = new List<BMGlyph>();
}

public static class BMFontReader
{
    public static void Load(BMFont font, string name, byte[] bytes)
    {
        var parsed = new BitmapFont();
        try { using (var ms = new MemoryStream(bytes)) parsed.Load(ms); }
        catch (System.Exception e) { throw new InvalidDataException("BMFont " + name + ": " + e.Message, e); }
        font.texWidth = parsed.TextureSize.Width;
        font.texHeight = parsed.TextureSize.Height;
        font.glyphs.Clear();
        foreach (Character c in parsed.Characters.Values.OrderBy(c => c.Char))
            font.glyphs.Add(new BMGlyph { index = c.Char, x = c.X, y = c.Y, width = c.Width, height = c.Height,
                offsetX = c.XOffset, advance = c.XAdvance });
    }
}
