/*
 * Reads and writes JSON files kept in a PetitCalendar folder under the user's application-data
 * folder, all through one shared set of serializer options. Load gives null for a missing,
 * unreadable or malformed file, so callers can fall back to defaults; Save creates the folder
 * before it writes.
 */
using System.IO;
using System.Text.Json;

namespace PetitCalendar.Helpers;

/// <summary>%AppData%/PetitCalendar/ の JSON ファイルの読み書き</summary>
public static class JsonFile
{
    /// <summary>
    /// Reading ignores the casing of property names, and writing leaves out properties whose value
    /// is null.
    /// </summary>
    public static readonly JsonSerializerOptions Options = new()
    {
        WriteIndented = true,
        PropertyNameCaseInsensitive = true,
        DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull
    };

    public static string DataPath(string fileName)
        => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "PetitCalendar", fileName);

    /// <summary>無いか読めないときは null</summary>
    public static T? Load<T>(string path) where T : class
    {
        try
        {
            // A file holding only the JSON literal null also comes back as null; exception types
            // other than the three caught below still propagate.
            return File.Exists(path) ? JsonSerializer.Deserialize<T>(File.ReadAllText(path), Options) : null;
        }
        catch (Exception e) when (e is JsonException or IOException or UnauthorizedAccessException)
        {
            return null;
        }
    }

    public static void Save<T>(string path, T value)
    {
        // GetFullPath comes first because a bare file name has an empty directory part, and
        // CreateDirectory rejects an empty path.
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path))!);
        File.WriteAllText(path, JsonSerializer.Serialize(value, Options));
    }
}
