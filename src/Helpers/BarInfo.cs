/*
 * Holds the title and background colour text for one day's bar.
 */
namespace PetitCalendar.Helpers;

/// <summary>複数日にまたがる予定のうち、カレンダーの1日分に描く帯</summary>
public class BarInfo
{
    public string Title { get; set; } = "";
    public string BgColor { get; set; } = "";
}
