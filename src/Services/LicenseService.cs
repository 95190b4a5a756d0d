/*
 * Holds a licensed flag based on a key kept in a data file. The constructor re-checks any saved
 * key. RegisterLicense trims and checks a new key, writes it, and sets the flag, returning a
 * localized message in both cases. A key is valid when ClassEncrypt.DecryptString with the Secret
 * constant returns text that starts with Prefix and has at least one more character.
 */
using System.IO;
using PetitCalendar.Helpers;

namespace PetitCalendar.Services;

/// <summary>
/// ライセンスキーをこのマシンで ClassEncrypt により確かめる。受け付けたキーは license.dat に保存し、起動時にも確かめ直す。
/// </summary>
public class LicenseService
{
    private const string Secret = "PetitCalendar-License";
    private const string Prefix = "PETITCALENDAR:";

    private readonly string _filePath;

    public bool IsLicensed { get; private set; }

    public LicenseService(string? filePath = null)
    {
        _filePath = filePath ?? JsonFile.DataPath("license.dat");
        // If the file is missing or its key fails the check, the flag stays false.
        IsLicensed = File.Exists(_filePath) && IsValid(File.ReadAllText(_filePath).Trim());
    }

    public (bool Success, string Message) RegisterLicense(string key)
    {
        key = key.Trim();
        if (!IsValid(key)) return (false, LocalizationHelper.GetString("LicenseInvalid"));

        // The folder is created first so that writing the key cannot fail because the data folder
        // is missing.
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_filePath))!);
        File.WriteAllText(_filePath, key);
        IsLicensed = true;
        return (true, LocalizationHelper.GetString("LicenseRegistered"));
    }

    // 正しいキーは、復号すると "PETITCALENDAR:" で始まる利用者名になる
    private static bool IsValid(string key)
    {
        try
        {
            var text = ClassEncrypt.DecryptString(key, Secret);
            return text.StartsWith(Prefix, StringComparison.Ordinal) && text.Length > Prefix.Length;
        }
        catch (Exception e) when (e is FormatException or System.Security.Cryptography.CryptographicException)
        {
            return false;
        }
    }
}
