// Stand-in for Apple's CoreText (.NET for macOS shape), for running on Linux: fonts, lines and
// glyph runs measured with SkiaSharp (SKFont/SKTypeface). A font name that is not installed falls
// back to the default typeface, and a character the font lacks to an installed family that has it.
// A line of one attributed string is a single run.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;
using SkiaSharp;

namespace CoreText
{
	public class CTFont
	{
		internal readonly SKTypeface typeface;

		public CTFont(string name, nfloat size)
		{
			typeface = SKTypeface.FromFamilyName(name) ?? SKTypeface.Default;
			Size = size;
		}

		internal CTFont(SKTypeface typeface, nfloat size) { this.typeface = typeface; Size = size; }

		public nfloat Size { get; }
		public CGFont ToCGFont() { return new CGFont(typeface); }
		internal SKFont ToSKFont() { return new SKFont(typeface, (float)Size); }
	}

	public class CTStringAttributes
	{
		public CTFont Font { get; set; }
		public bool? ForegroundColorFromContext { get; set; }
	}

	public class CTLine
	{
		readonly CTRun[] runs;
		public CTLine(NSAttributedString value) { runs = value.text.Length == 0 ? [] : [new CTRun(value)]; }
		public CTRun[] GetGlyphRuns() { return runs; }
	}

	public class CTRun
	{
		readonly CTStringAttributes attributes;
		readonly ushort[] glyphs;
		readonly SKFont font;

		internal CTRun(NSAttributedString value)
		{
			attributes = value.attributes ?? new CTStringAttributes();
			font = attributes.Font?.ToSKFont() ?? new SKFont(SKTypeface.Default, 12);
			glyphs = font.GetGlyphs(value.text);
			// Like CoreText, a character the font lacks is taken from a font that has it; the run
			// then reports that font in its attributes.
			if (Array.IndexOf(glyphs, (ushort)0) < 0) return;
			var tf = Fallback(value.text.EnumerateRunes().FirstOrDefault(r => !font.Typeface.ContainsGlyph(r.Value)).Value);
			if (tf == null) return;
			attributes = new CTStringAttributes { Font = new CTFont(tf, font.Size), ForegroundColorFromContext = attributes.ForegroundColorFromContext };
			font = attributes.Font.ToSKFont();
			glyphs = font.GetGlyphs(value.text);
		}

		static readonly Dictionary<int, SKTypeface> fallbacks = new Dictionary<int, SKTypeface>();

		/// <summary>The first installed family that has the character, or null.</summary>
		static SKTypeface Fallback(int codePoint)
		{
			lock (fallbacks) {
				if (!fallbacks.TryGetValue(codePoint, out var tf))
					fallbacks[codePoint] = tf = SKFontManager.Default.FontFamilies.Select(f => SKTypeface.FromFamilyName(f)).FirstOrDefault(t => t != null && t.ContainsGlyph(codePoint));
				return tf;
			}
		}

		public CTStringAttributes GetAttributes() { return attributes; }
		public nint GlyphCount => glyphs.Length;

		/// <summary>A range length of 0 means up to the end of the run.</summary>
		ushort[] Range(NSRange range)
		{
			int start = (int)range.Location, len = range.Length == 0 ? glyphs.Length - start : (int)range.Length;
			return glyphs.AsSpan(start, len).ToArray();
		}

		public ushort[] GetGlyphs(NSRange range) { return Range(range); }

		/// <summary>Returns the advance width; the font's ascent, descent and leading come out.</summary>
		public double GetTypographicBounds(NSRange range, out nfloat ascent, out nfloat descent, out nfloat leading)
		{
			var m = font.Metrics;
			ascent = -m.Ascent; descent = m.Descent; leading = m.Leading;
			return font.MeasureText(Range(range).AsSpan(), out _);
		}

		/// <summary>The ink bounds relative to the line origin, y up.</summary>
		public CGRect GetImageBounds(CGContext context, NSRange range)
		{
			font.MeasureText(Range(range).AsSpan(), out SKRect b);
			return new CGRect(b.Left, -b.Bottom, b.Width, b.Height);
		}
	}
}
