/*
 * Opens a WinForms colour dialog seeded with the current colour. Returns the pick as an opaque
 * #FFRRGGBB string, or null on cancel.
 */
namespace PetitCalendar.Views;

/// <summary>WinForms の ColorDialog で色を選ぶ（"#AARRGGBB"、キャンセルは null）</summary>
public static class ColorPicker
{
    public static string? Pick(string? current)
    {
        using var dialog = new System.Windows.Forms.ColorDialog { FullOpen = true };
        try
        {
            // A current colour that fails to parse is ignored, and the dialog opens on its default
            // colour.
            if (!string.IsNullOrEmpty(current)) dialog.Color = System.Drawing.ColorTranslator.FromHtml(ToHtml(current));
        }
        catch (Exception e) when (e is ArgumentException or FormatException)
        {
        }
        if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK) return null;
        var c = dialog.Color;
        return $"#FF{c.R:X2}{c.G:X2}{c.B:X2}";
    }

    // "#AARRGGBB" を ColorTranslator が読める "#RRGGBB" に
    private static string ToHtml(string color) => color.Length == 9 ? "#" + color[3..] : color;
}
