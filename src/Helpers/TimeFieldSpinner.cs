/*
 * Parses clock text into hour and minute.
 */
namespace PetitCalendar.Helpers;

public static class TimeFieldSpinner
{
    /// <summary>"H:mm" / "HH:mm" を時と分に分ける</summary>
    public static bool TryParseTime(string? text, out int hour, out int minute)
    {
        hour = minute = 0;
        var parts = (text ?? "").Trim().Split(':');
        // Valid input has a 1- or 2-digit hour from 0 to 23 and a 2-digit minute from 0 to 59, so
        // "7:05" passes while "7:5" and "24:00" fail. On false, the out values may still hold
        // parsed numbers, for example 25 from "25:00".
        return parts.Length == 2 && parts[0].Length is 1 or 2 && parts[1].Length == 2
            && int.TryParse(parts[0], out hour) && int.TryParse(parts[1], out minute)
            && hour is >= 0 and <= 23 && minute is >= 0 and <= 59;
    }
}
