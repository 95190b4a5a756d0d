/*
 * Builds small vector flag images for two-letter codes and caches each one after it is first made.
 * GetFlag lowercases the code and returns a cached image if there is one. Otherwise a switch picks
 * one of the private Draw methods, which stacks filled rectangles, circles, paths or stroked lines
 * into a DrawingGroup from back to front and then calls AddBorder. The group is wrapped in a
 * DrawingImage, frozen and stored in the static dictionary that every call shares. A code with no
 * matching case gets a plain light gray image, which is also cached under that code.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace PetitCalendar.Helpers;

public static class FlagHelper
{
    /// <summary>
    /// Keyed by the lowercased code and shared by all calls; nothing here removes entries. Each
    /// unknown code gets its own entry with its own gray image.
    /// </summary>
    private static readonly Dictionary<string, DrawingImage> _cache = new();
    /// <summary>
    /// Every Draw method places its shapes relative to this 22 by 15 box. Changing W or H moves
    /// geometry computed from them, but not the fixed offsets and radii such as 4.2, 3 or 2.5.
    /// </summary>
    private const double W = 22, H = 15;

    /// <summary>
    /// Null or empty input returns null before the cache is touched. "JP", "Jp" and "jp" all share
    /// one cache entry, so the second call for any of them returns the same instance.
    /// </summary>
    public static DrawingImage GetFlag(string countryCode)
    {
        if (string.IsNullOrEmpty(countryCode)) return null!;
        // The invariant culture keeps the cache keys the same whatever the current culture is.
        var code = countryCode.ToLowerInvariant();
        if (_cache.TryGetValue(code, out var cached)) return cached;

        DrawingGroup group = code switch
        {
            "jp" => DrawJP(),
            "us" => DrawUS(),
            "gb" => DrawGB(),
            "de" => DrawDE(),
            "fr" => DrawFR(),
            "es" => DrawES(),
            "br" => DrawBR(),
            "it" => DrawIT(),
            "kr" => DrawKR(),
            "nl" => DrawNL(),
            "pl" => DrawPL(),
            "se" => DrawSE(),
            "no" => DrawNO(),
            "dk" => DrawDK(),
            "fi" => DrawFI(),
            "cz" => DrawCZ(),
            "tr" => DrawTR(),
            "au" => DrawAU(),
            "ca" => DrawCA(),
            "cn" => DrawCN(),
            "tw" => DrawTW(),
            "hk" => DrawHK(),
            "sg" => DrawSG(),
            "pt" => DrawPT(),
            _ => DrawDefault()
        };

        var img = new DrawingImage(group);
        // Freezing makes the image and the drawings, brushes and geometries inside it immutable.
        // WPF then lets the one cached instance be shared by many elements.
        img.Freeze();
        // Indexer assignment overwrites an existing key instead of throwing.
        _cache[code] = img;
        return img;
    }

    /// <summary>
    /// Fill only, with a null pen, so the edges have no stroke. Each call creates its own brush.
    /// </summary>
    private static GeometryDrawing Rect(Color color, double x, double y, double w, double h)
        => new GeometryDrawing(new SolidColorBrush(color), null, new RectangleGeometry(new Rect(x, y, w, h)));

    /// <summary>
    /// Equal x and y radii, so the result is always a circle centered on (cx, cy).
    /// </summary>
    private static GeometryDrawing Circle(Color color, double cx, double cy, double r)
        => new GeometryDrawing(new SolidColorBrush(color), null, new EllipseGeometry(new System.Windows.Point(cx, cy), r, r));

    /// <summary>
    /// Must be added last so the outline paints over every fill. Alpha 60 out of 255 gives a faint
    /// translucent black edge, and the 0.5 pen is centered on the box outline.
    /// </summary>
    private static void AddBorder(DrawingGroup group)
    {
        var pen = new Pen(new SolidColorBrush(Color.FromArgb(60, 0, 0, 0)), 0.5);
        group.Children.Add(new GeometryDrawing(null, pen, new RectangleGeometry(new Rect(0, 0, W, H))));
    }

    private static DrawingGroup DrawJP()
    {
        var g = new DrawingGroup();
        g.Children.Add(Rect(Colors.White, 0, 0, W, H));
        // Circle centered at (11, 7.5) with radius 4.2.
        g.Children.Add(Circle(Color.FromRgb(0xBC, 0x00, 0x2D), W / 2, H / 2, 4.2));
        AddBorder(g); return g;
    }

    private static DrawingGroup DrawUS()
    {
        var g = new DrawingGroup();
        // stripeH = 15/13, about 1.154. Each stripe is drawn 0.5 taller so it overlaps the next
        // one and no seam shows between bands; the last stripe runs past H to about 15.5. Even
        // indexes get the first color, so 7 of the 13 stripes use it.
        double stripeH = H / 13.0;
        for (int i = 0; i < 13; i++)
            g.Children.Add(Rect(i % 2 == 0 ? Color.FromRgb(0xB2, 0x22, 0x34) : Colors.White, 0, i * stripeH, W, stripeH + 0.5));
        // The canton is drawn over the stripes: 9.9 wide (45% of W) and seven stripes tall, about
        // 8.08.
        g.Children.Add(Rect(Color.FromRgb(0x3C, 0x3B, 0x6E), 0, 0, W * 0.45, stripeH * 7));
        AddBorder(g); return g;
    }

    private static DrawingGroup DrawGB()
    {
        var g = new DrawingGroup();
        g.Children.Add(Rect(Color.FromRgb(0x00, 0x24, 0x7D), 0, 0, W, H));
        // Order matters: wide white diagonals, then narrower red diagonals on top, then the white
        // cross, then the red cross over everything.
        var wPen = new Pen(new SolidColorBrush(Colors.White), 3);
        g.Children.Add(new GeometryDrawing(null, wPen, new LineGeometry(new System.Windows.Point(0, 0), new System.Windows.Point(W, H))));
        g.Children.Add(new GeometryDrawing(null, wPen, new LineGeometry(new System.Windows.Point(W, 0), new System.Windows.Point(0, H))));
        var rPen = new Pen(new SolidColorBrush(Color.FromRgb(0xCF, 0x14, 0x2B)), 1.5);
        g.Children.Add(new GeometryDrawing(null, rPen, new LineGeometry(new System.Windows.Point(0, 0), new System.Windows.Point(W, H))));
        g.Children.Add(new GeometryDrawing(null, rPen, new LineGeometry(new System.Windows.Point(W, 0), new System.Windows.Point(0, H))));
        // The white cross spans x 8 to 14 and y 5 to 10. The red cross drawn next spans x 9.5 to
        // 12.5 and y 6.5 to 8.5, so both crosses are centered on (11, 7.5).
        g.Children.Add(Rect(Colors.White, 8, 0, 6, H));
        g.Children.Add(Rect(Colors.White, 0, 5, W, 5));
        g.Children.Add(Rect(Color.FromRgb(0xCF, 0x14, 0x2B), 9.5, 0, 3, H));
        g.Children.Add(Rect(Color.FromRgb(0xCF, 0x14, 0x2B), 0, 6.5, W, 2));
        AddBorder(g); return g;
    }

    private static DrawingGroup DrawDE()
    {
        var g = new DrawingGroup();
        // bh = 5. Each band is 5.5 tall and overlaps the next, which is drawn later and wins; the
        // last band runs from 10 to 15.5.
        double bh = H / 3;
        g.Children.Add(Rect(Colors.Black, 0, 0, W, bh + 0.5));
        g.Children.Add(Rect(Color.FromRgb(0xDD, 0x00, 0x00), 0, bh, W, bh + 0.5));
        g.Children.Add(Rect(Color.FromRgb(0xFF, 0xCE, 0x00), 0, bh * 2, W, bh + 0.5));
        AddBorder(g); return g;
    }

    private static DrawingGroup DrawFR()
    {
        var g = new DrawingGroup();
        // bw is about 7.33. The same 0.5 overlap is used, along x, for the three vertical bands.
        double bw = W / 3;
        g.Children.Add(Rect(Color.FromRgb(0x00, 0x55, 0xA4), 0, 0, bw + 0.5, H));
        g.Children.Add(Rect(Colors.White, bw, 0, bw + 0.5, H));
        g.Children.Add(Rect(Color.FromRgb(0xEF, 0x41, 0x35), bw * 2, 0, bw + 0.5, H));
        AddBorder(g); return g;
    }

    private static DrawingGroup DrawES()
    {
        var g = new DrawingGroup();
        // stripeH = 3.75. The middle band starts at 3.75 and is double height plus 0.5, ending at
        // 11.75, which gives a 1:2:1 split. The bottom band starts at 11.25, overlaps it and is
        // drawn on top.
        double stripeH = H / 4;
        g.Children.Add(Rect(Color.FromRgb(0xAA, 0x15, 0x1B), 0, 0, W, stripeH + 0.5));
        g.Children.Add(Rect(Color.FromRgb(0xF1, 0xBF, 0x00), 0, stripeH, W, stripeH * 2 + 0.5));
        g.Children.Add(Rect(Color.FromRgb(0xAA, 0x15, 0x1B), 0, stripeH * 3, W, stripeH + 0.5));
        AddBorder(g); return g;
    }

    private static DrawingGroup DrawBR()
    {
        var g = new DrawingGroup();
        g.Children.Add(Rect(Color.FromRgb(0x00, 0x9B, 0x3A), 0, 0, W, H));
        var pg = new PathGeometry();
        // Diamond vertices (11, 1.5), (20, 7.5), (11, 13.5) and (2, 7.5). IsClosed adds the last
        // edge back to the start, and a circle of radius 3 is painted over the middle.
        var pf = new PathFigure { StartPoint = new System.Windows.Point(W / 2, 1.5), IsClosed = true };
        pf.Segments.Add(new LineSegment(new System.Windows.Point(W - 2, H / 2), true));
        pf.Segments.Add(new LineSegment(new System.Windows.Point(W / 2, H - 1.5), true));
        pf.Segments.Add(new LineSegment(new System.Windows.Point(2, H / 2), true));
        pg.Figures.Add(pf);
        g.Children.Add(new GeometryDrawing(new SolidColorBrush(Color.FromRgb(0xFE, 0xDD, 0x00)), null, pg));
        g.Children.Add(Circle(Color.FromRgb(0x00, 0x27, 0x76), W / 2, H / 2, 3));
        AddBorder(g); return g;
    }

    private static DrawingGroup DrawIT()
    {
        var g = new DrawingGroup();
        double bw = W / 3;
        g.Children.Add(Rect(Color.FromRgb(0x00, 0x8C, 0x45), 0, 0, bw + 0.5, H));
        g.Children.Add(Rect(Colors.White, bw, 0, bw + 0.5, H));
        g.Children.Add(Rect(Color.FromRgb(0xCD, 0x21, 0x2A), bw * 2, 0, bw + 0.5, H));
        AddBorder(g); return g;
    }

    private static DrawingGroup DrawKR()
    {
        var g = new DrawingGroup();
        g.Children.Add(Rect(Colors.White, 0, 0, W, H));
        // Each rectangle covers half of the circle's bounding square, one above cy and one below.
        // Intersect keeps only the overlap, so each fill is an exact semicircle of radius 4.2.
        double cx = W / 2, cy = H / 2, r = 4.2;
        var circle = new EllipseGeometry(new System.Windows.Point(cx, cy), r, r);
        var top = new RectangleGeometry(new Rect(cx - r, cy - r, r * 2, r));
        var bot = new RectangleGeometry(new Rect(cx - r, cy, r * 2, r));
        // Red top half
        g.Children.Add(new GeometryDrawing(new SolidColorBrush(Color.FromRgb(0xCD, 0x2E, 0x3A)), null,
            new CombinedGeometry(GeometryCombineMode.Intersect, circle, top)));
        // Blue bottom half
        g.Children.Add(new GeometryDrawing(new SolidColorBrush(Color.FromRgb(0x00, 0x47, 0xA0)), null,
            new CombinedGeometry(GeometryCombineMode.Intersect, circle, bot)));
        AddBorder(g); return g;
    }

    private static DrawingGroup DrawNL()
    {
        var g = new DrawingGroup();
        // Same 5-unit bands with 0.5 overlap as DrawDE.
        double sh = H / 3;
        g.Children.Add(Rect(Color.FromRgb(0xAE, 0x1C, 0x28), 0, 0, W, sh + 0.5));
        g.Children.Add(Rect(Colors.White, 0, sh, W, sh + 0.5));
        g.Children.Add(Rect(Color.FromRgb(0x21, 0x46, 0x8B), 0, sh * 2, W, sh + 0.5));
        AddBorder(g); return g;
    }

    private static DrawingGroup DrawPL()
    {
        var g = new DrawingGroup();
        // hh = 7.5. The top band covers 0 to 8, and the bottom band from 7.5 is drawn later over
        // the overlap.
        double hh = H / 2;
        g.Children.Add(Rect(Colors.White, 0, 0, W, hh + 0.5));
        g.Children.Add(Rect(Color.FromRgb(0xDC, 0x14, 0x3C), 0, hh, W, hh + 0.5));
        AddBorder(g); return g;
    }

    private static DrawingGroup DrawSE()
    {
        var g = new DrawingGroup();
        g.Children.Add(Rect(Color.FromRgb(0x00, 0x6A, 0xA7), 0, 0, W, H));
        // The cross center sits at x = 7.92, toward the left. Both arms are 6 thick: the
        // horizontal band covers y 4.5 to 10.5 and the vertical band covers x 4.92 to 10.92.
        double cx = W * 0.36, cy = H / 2, vt = 3, ht = 3;
        g.Children.Add(Rect(Color.FromRgb(0xFE, 0xCC, 0x02), 0, cy - ht, W, ht * 2));
        g.Children.Add(Rect(Color.FromRgb(0xFE, 0xCC, 0x02), cx - vt, 0, vt * 2, H));
        AddBorder(g); return g;
    }

    private static DrawingGroup DrawNO()
    {
        var g = new DrawingGroup();
        g.Children.Add(Rect(Color.FromRgb(0xBA, 0x0C, 0x2F), 0, 0, W, H));
        // A 7-unit white cross (y 4 to 11) is drawn first, then a 3-unit blue cross (y 6 to 9)
        // with the same center, which leaves a 2-unit white edge on each side.
        double cx = W * 0.36, cy = H / 2;
        // White horizontal stripe
        g.Children.Add(Rect(Colors.White, 0, cy - 3.5, W, 7));
        // White vertical stripe (full height)
        g.Children.Add(Rect(Colors.White, cx - 3.5, 0, 7, H));
        // Blue horizontal stripe (spans full width)
        g.Children.Add(Rect(Color.FromRgb(0x00, 0x20, 0x5B), 0, cy - 1.5, W, 3));
        // Blue vertical stripe (full height)
        g.Children.Add(Rect(Color.FromRgb(0x00, 0x20, 0x5B), cx - 1.5, 0, 3, H));
        AddBorder(g); return g;
    }

    private static DrawingGroup DrawDK()
    {
        var g = new DrawingGroup();
        g.Children.Add(Rect(Color.FromRgb(0xC6, 0x0C, 0x30), 0, 0, W, H));
        // Half-thickness 2.5 makes 5-unit arms: y 5 to 10 across and x 5.42 to 10.42 down.
        double cx = W * 0.36, cy = H / 2;
        double hw = 2.5, hh = 2.5;
        g.Children.Add(Rect(Colors.White, 0, cy - hh, W, hh * 2));
        g.Children.Add(Rect(Colors.White, cx - hw, 0, hw * 2, H));
        AddBorder(g); return g;
    }

    private static DrawingGroup DrawFI()
    {
        var g = new DrawingGroup();
        g.Children.Add(Rect(Colors.White, 0, 0, W, H));
        // Same center as DrawSE and DrawNO. The arms below are 5 units thick, centered on (7.92,
        // 7.5).
        double cx = W * 0.36, cy = H / 2;
        // Horizontal arm
        g.Children.Add(Rect(Color.FromRgb(0x00, 0x2F, 0x6C), 0, cy - 2.5, W, 5));
        // Vertical arm
        g.Children.Add(Rect(Color.FromRgb(0x00, 0x2F, 0x6C), cx - 2.5, 0, 5, H));
        AddBorder(g); return g;
    }

    private static DrawingGroup DrawCZ()
    {
        var g = new DrawingGroup();
        double hh = H / 2;
        g.Children.Add(Rect(Colors.White, 0, 0, W, hh + 0.5));
        g.Children.Add(Rect(Color.FromRgb(0xD7, 0x14, 0x35), 0, hh, W, hh + 0.5));
        var pg = new PathGeometry();
        // Closed triangle (0, 0) to (9.9, 7.5) to (0, 15), drawn after both halves so it covers
        // the left edge of each.
        var pf = new PathFigure { StartPoint = new System.Windows.Point(0, 0), IsClosed = true };
        pf.Segments.Add(new LineSegment(new System.Windows.Point(W * 0.45, hh), true));
        pf.Segments.Add(new LineSegment(new System.Windows.Point(0, H), true));
        pg.Figures.Add(pf);
        g.Children.Add(new GeometryDrawing(new SolidColorBrush(Color.FromRgb(0x11, 0x45, 0x7E)), null, pg));
        AddBorder(g); return g;
    }

    private static DrawingGroup DrawTR()
    {
        var g = new DrawingGroup();
        g.Children.Add(Rect(Color.FromRgb(0xE3, 0x0A, 0x17), 0, 0, W, H));
        // The crescent comes from overlap. A white circle of radius 4.5 at (8.8, 7.5) is partly
        // covered by a background-colored circle of radius 3.3 moved 1.5 right, leaving white that
        // is thickest on the left. The small circle at x 14.5 lies past the covering circle's
        // right edge at 13.6.
        double cx = W * 0.4, cy = H / 2;
        g.Children.Add(Circle(Colors.White, cx, cy, 4.5));
        g.Children.Add(Circle(Color.FromRgb(0xE3, 0x0A, 0x17), cx + 1.5, cy, 3.3));
        g.Children.Add(Circle(Colors.White, cx + 5.7, cy, 1.5));
        AddBorder(g); return g;
    }

    private static DrawingGroup DrawAU()
    {
        var g = new DrawingGroup();
        g.Children.Add(Rect(Color.FromRgb(0x00, 0x00, 0x8B), 0, 0, W, H));
        // The upper-left quadrant is 9.9 by 8.25. It uses the same layering as DrawGB, scaled down
        // with 1.5 and 0.8 pens, and its bars are centered at x 4.95 and y 4.125.
        double qw = W * 0.45, qh = H * 0.55;
        var wPen = new Pen(new SolidColorBrush(Colors.White), 1.5);
        g.Children.Add(new GeometryDrawing(null, wPen, new LineGeometry(new System.Windows.Point(0, 0), new System.Windows.Point(qw, qh))));
        g.Children.Add(new GeometryDrawing(null, wPen, new LineGeometry(new System.Windows.Point(qw, 0), new System.Windows.Point(0, qh))));
        var rPen = new Pen(new SolidColorBrush(Color.FromRgb(0xCF, 0x14, 0x2B)), 0.8);
        g.Children.Add(new GeometryDrawing(null, rPen, new LineGeometry(new System.Windows.Point(0, 0), new System.Windows.Point(qw, qh))));
        g.Children.Add(new GeometryDrawing(null, rPen, new LineGeometry(new System.Windows.Point(qw, 0), new System.Windows.Point(0, qh))));
        g.Children.Add(Rect(Colors.White, qw / 2 - 1.5, 0, 3, qh));
        g.Children.Add(Rect(Colors.White, 0, qh / 2 - 1.2, qw, 2.4));
        g.Children.Add(Rect(Color.FromRgb(0xCF, 0x14, 0x2B), qw / 2 - 0.7, 0, 1.4, qh));
        g.Children.Add(Rect(Color.FromRgb(0xCF, 0x14, 0x2B), 0, qh / 2 - 0.5, qw, 1));
        // The first dot, at (5.5, 11.25), lies below the quadrant; the other four are in the right
        // part of the image.
        g.Children.Add(Circle(Colors.White, W * 0.25, H * 0.75, 1.2));
        g.Children.Add(Circle(Colors.White, W * 0.70, H * 0.30, 1));
        g.Children.Add(Circle(Colors.White, W * 0.80, H * 0.60, 1));
        g.Children.Add(Circle(Colors.White, W * 0.65, H * 0.80, 1));
        g.Children.Add(Circle(Colors.White, W * 0.85, H * 0.45, 0.7));
        AddBorder(g); return g;
    }

    private static DrawingGroup DrawCA()
    {
        var g = new DrawingGroup();
        // fw = 5.5. The white center spans 5.5 to 17, and the right band starts at 16.5 so it
        // overlaps the white by 0.5.
        double fw = W * 0.25;
        g.Children.Add(Rect(Color.FromRgb(0xFF, 0x00, 0x00), 0, 0, fw + 0.5, H));
        g.Children.Add(Rect(Colors.White, fw, 0, W - fw * 2 + 0.5, H));
        g.Children.Add(Rect(Color.FromRgb(0xFF, 0x00, 0x00), W - fw, 0, fw + 0.5, H));
        var cx = W * 0.5; var cy = H * 0.5;
        var pg = new PathGeometry();
        // Diamond vertices (11, 2.25), (14.3, 7.5), (11, 12.75) and (7.7, 7.5). cy * 0.3 and cy *
        // 1.7 put the top and bottom points 5.25 from the center.
        var pf = new PathFigure { StartPoint = new System.Windows.Point(cx, cy * 0.3), IsClosed = true };
        pf.Segments.Add(new LineSegment(new System.Windows.Point(cx + 3.3, cy), true));
        pf.Segments.Add(new LineSegment(new System.Windows.Point(cx, cy + cy * 0.7), true));
        pf.Segments.Add(new LineSegment(new System.Windows.Point(cx - 3.3, cy), true));
        pg.Figures.Add(pf);
        g.Children.Add(new GeometryDrawing(new SolidColorBrush(Color.FromRgb(0xFF, 0x00, 0x00)), null, pg));
        AddBorder(g); return g;
    }

    private static DrawingGroup DrawCN()
    {
        var g = new DrawingGroup();
        g.Children.Add(Rect(Color.FromRgb(0xEE, 0x1C, 0x25), 0, 0, W, H));
        // One circle of radius 2.2 at (4.4, 4.5), and four of radius 1 at about (7.7, 2.25),
        // (9.24, 4.2), (9.24, 6.75) and (7.7, 8.7).
        double cx = W * 0.2, cy = H * 0.3, r = 2.2;
        g.Children.Add(Circle(Color.FromRgb(0xFF, 0xFF, 0x00), cx, cy, r));
        g.Children.Add(Circle(Color.FromRgb(0xFF, 0xFF, 0x00), W * 0.35, H * 0.15, 1));
        g.Children.Add(Circle(Color.FromRgb(0xFF, 0xFF, 0x00), W * 0.42, H * 0.28, 1));
        g.Children.Add(Circle(Color.FromRgb(0xFF, 0xFF, 0x00), W * 0.42, H * 0.45, 1));
        g.Children.Add(Circle(Color.FromRgb(0xFF, 0xFF, 0x00), W * 0.35, H * 0.58, 1));
        AddBorder(g); return g;
    }

    private static DrawingGroup DrawTW()
    {
        var g = new DrawingGroup();
        g.Children.Add(Rect(Color.FromRgb(0xFE, 0x00, 0x00), 0, 0, W, H));
        // A rectangle 9.9 by 8.25 is drawn in the top-left corner. A white circle of radius 2.5 is
        // covered by a circle of the rectangle's color with radius 1.5 at the same center, leaving
        // a 1-unit white ring.
        double qw = W * 0.45, qh = H * 0.55;
        g.Children.Add(Rect(Color.FromRgb(0x00, 0x00, 0x95), 0, 0, qw, qh));
        g.Children.Add(Circle(Colors.White, qw / 2, qh / 2, 2.5));
        g.Children.Add(Circle(Color.FromRgb(0x00, 0x00, 0x95), qw / 2, qh / 2, 1.5));
        AddBorder(g); return g;
    }

    private static DrawingGroup DrawHK()
    {
        var g = new DrawingGroup();
        g.Children.Add(Rect(Color.FromRgb(0xDE, 0x2A, 0x10), 0, 0, W, H));
        // r = 3.3. Subtracting 90 degrees puts i = 0 straight above the center at (11, 4.2),
        // because y grows downward. Each next step turns 72 degrees clockwise, so i = 1 lands near
        // (14.14, 6.48).
        double cx = W * 0.5, cy = H * 0.5, r = H * 0.22;
        for (int i = 0; i < 5; i++)
        {
            double a = (i * 72 - 90) * Math.PI / 180;
            double px = cx + r * Math.Cos(a), py = cy + r * Math.Sin(a);
            g.Children.Add(Circle(Colors.White, px, py, 1.3));
        }
        g.Children.Add(Circle(Colors.White, cx, cy, 1)); // center
        AddBorder(g); return g;
    }

    private static DrawingGroup DrawSG()
    {
        var g = new DrawingGroup();
        double hh = H / 2;
        g.Children.Add(Rect(Color.FromRgb(0xED, 0x1C, 0x24), 0, 0, W, hh + 0.5));
        g.Children.Add(Rect(Colors.White, 0, hh, W, hh + 0.5));
        // cy = 4.5. A white circle of radius 2.5 at (5.5, 4.5) is covered by a red circle of
        // radius 2.2 one unit to the right, leaving a crescent on the red band.
        double cx = W * 0.25, cy = hh - 3;
        g.Children.Add(Circle(Colors.White, cx, cy, 2.5));
        g.Children.Add(Circle(Color.FromRgb(0xED, 0x1C, 0x24), cx + 1, cy, 2.2));
        // Five dots of radius 0.7 at roughly (8.36, 2.25), (9.9, 3.3), (9.24, 5.25), (7.7, 5.25)
        // and (7.04, 3.3), set around (8.6, 3.7).
        g.Children.Add(Circle(Colors.White, W * 0.38, H * 0.15, 0.7));
        g.Children.Add(Circle(Colors.White, W * 0.45, H * 0.22, 0.7));
        g.Children.Add(Circle(Colors.White, W * 0.42, H * 0.35, 0.7));
        g.Children.Add(Circle(Colors.White, W * 0.35, H * 0.35, 0.7));
        g.Children.Add(Circle(Colors.White, W * 0.32, H * 0.22, 0.7));
        AddBorder(g); return g;
    }

    private static DrawingGroup DrawPT()
    {
        var g = new DrawingGroup();
        // gw = 8.8. The left band covers 0 to 9.3, and the right band starts at 8.8 so it overlaps
        // by 0.5.
        double gw = W * 0.4;
        g.Children.Add(Rect(Color.FromRgb(0x00, 0x66, 0x00), 0, 0, gw + 0.5, H));
        g.Children.Add(Rect(Colors.Red, gw, 0, W - gw + 0.5, H));
        // The three circles share a center on the color boundary at (8.8, 7.5): yellow with radius
        // 4.2, then red with radius 2.7, then a white dot of radius 0.8, each painted over the one
        // before.
        double sc = W * 0.4, sy = H * 0.5, sr = H * 0.28;
        g.Children.Add(Circle(Color.FromRgb(0xFF, 0xDD, 0x00), sc, sy, sr));
        g.Children.Add(Circle(Color.FromRgb(0xFF, 0x00, 0x00), sc, sy, H * 0.18));
        g.Children.Add(Circle(Colors.White, sc, sy, 0.8));
        AddBorder(g); return g;
    }

    private static DrawingGroup DrawDefault()
    {
        var g = new DrawingGroup();
        // For any code the switch does not list, only a plain fill and the border are drawn.
        g.Children.Add(Rect(Colors.LightGray, 0, 0, W, H));
        AddBorder(g); return g;
    }
}
