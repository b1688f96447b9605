// Stand-in for Syncfusion's PDF library: the members the app calls, writing a real PDF through
// SkiaSharp's PDF document. Pages are A4, origin top-left.
using System;
using System.Collections.Generic;
using System.IO;
using SkiaSharp;
using Syncfusion.Drawing;

namespace Syncfusion.Drawing
{
    public struct PointF
    {
        public float X, Y;

        public PointF(float x, float y)
        {
            X = x;
            Y = y;
        }
    }

    public struct RectangleF
    {
        public float X, Y, Width, Height;

        public RectangleF(float x, float y, float width, float height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }
    }
}

namespace Syncfusion.Pdf.Parsing
{
    public class PdfLoadedDocument
    {
    }
}

namespace Syncfusion.Pdf
{
    using Syncfusion.Pdf.Graphics;

    public enum PdfCompressionLevel
    {
        AboveNormal
    }

    public class PdfPage
    {
        public PdfGraphics Graphics { get; } = new PdfGraphics();
    }

    public class PdfPageCollection : List<PdfPage>
    {
        public PdfPage Add()
        {
            var page = new PdfPage();
            base.Add(page);
            return page;
        }
    }

    public class PdfDocument
    {
        public PdfPageCollection Pages { get; } = new PdfPageCollection();
        /// <summary>
        /// Compression is stored but never read: Save writes the same output at any level, where
        /// Syncfusion compresses the file by it.
        /// </summary>
        public PdfCompressionLevel Compression { get; set; }

        public void Save(Stream stream)
        {
            using var document = SKDocument.CreatePdf(stream);
            foreach (var page in Pages)
            {
                var canvas = document.BeginPage(595, 842);
                page.Graphics.Draws.ForEach(draw => draw(canvas));
                document.EndPage();
            }
            document.Close();
        }

        public void Close(bool completely) => Pages.Clear();
    }
}

namespace Syncfusion.Pdf.Graphics
{
    public enum PdfFontFamily
    {
        Helvetica
    }

    public enum PdfGraphicsUnit
    {
        Point
    }

    public class PdfStandardFont
    {
        internal readonly SKFont Skia;

        public PdfStandardFont(PdfFontFamily fontFamily, float size)
        {
            Skia = new SKFont(SKTypeface.FromFamilyName(fontFamily.ToString()), size);
        }
    }

    public class PdfBrush
    {
        internal SKColor Color;
    }

    public static class PdfBrushes
    {
        public static PdfBrush Black => new PdfBrush { Color = SKColors.Black };
    }

    public class PdfBitmap
    {
        internal readonly SKBitmap Skia;

        public PdfBitmap(Stream stream)
        {
            Skia = SKBitmap.Decode(stream);
        }

        public int Width => Skia.Width;
        public int Height => Skia.Height;
    }

    public class PdfUnitConvertor
    {
        readonly float dpi;

        public PdfUnitConvertor(float dpi)
        {
            this.dpi = dpi;
        }

        public float ConvertFromPixels(float value, PdfGraphicsUnit to) => value * 72 / dpi;
    }

    public class PdfGraphics
    {
        internal readonly List<Action<SKCanvas>> Draws = new List<Action<SKCanvas>>();

        // The point is the text's top-left corner.
        public void DrawString(string s, PdfStandardFont font, PdfBrush brush, PointF point) =>
            Draws.Add(canvas => canvas.DrawText(s, point.X, point.Y - font.Skia.Metrics.Ascent, SKTextAlign.Left, font.Skia, new SKPaint { Color = brush.Color }));

        public void DrawImage(PdfBitmap image, RectangleF rectangle) =>
            Draws.Add(canvas => canvas.DrawBitmap(image.Skia, SKRect.Create(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height), new SKSamplingOptions(SKFilterMode.Linear)));
    }
}
