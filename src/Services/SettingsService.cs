/*
 * Reads, writes and deletes the settings JSON file. Any failed or missing read falls back to a
 * default AppSettings.
 */
using System.IO;
using PetitCalendar.Helpers;
using PetitCalendar.Models;

namespace PetitCalendar.Services;

public class SettingsService
{
    private readonly string _filePath;

    public SettingsService(string? filePath = null)
    {
        _filePath = filePath ?? JsonFile.DataPath("settings.json");
    }

    /// <summary>設定を読む（ファイルが無いか読めなければ既定値）。filePath を渡すとそのファイルから（インポート）</summary>
    public AppSettings Load(string? filePath = null) => JsonFile.Load<AppSettings>(filePath ?? _filePath) ?? new AppSettings();

    public void Save(AppSettings settings) => JsonFile.Save(_filePath, settings);

    public void DeleteSettings()
    {
        // After deletion, the next Load returns defaults.
        if (File.Exists(_filePath)) File.Delete(_filePath);
    }
}
