using PetitCalendar.Helpers;
using PetitCalendar.Models;
using PetitCalendar.Services;

namespace PetitCalendar.Tests;

public class SmallServiceTests : TempFolder
{
    [Fact]
    public void RokuyoOfKnownDatesIncludingALeapMonth()
    {
        // 2026-12-11 is expected to give 先勝.
        Assert.Equal("先勝", RokuyoService.GetRokuyo(2026, 12, 11));
        // 2023-03-22 は閏2月1日：2月1日と同じ友引
        Assert.Equal("友引", RokuyoService.GetRokuyo(2023, 3, 22));
        // A date outside the covered range gives an empty string.
        Assert.Equal("", RokuyoService.GetRokuyo(1900, 1, 1));
    }

    [Fact]
    public void SettingsFallBackToDefaultsAndRoundTrip()
    {
        var file = PathOf("settings.json");
        var service = new SettingsService(file);
        // A missing file gives the defaults.
        Assert.Equal(0.4, service.Load().ScheduleBgOpacity);
        // Broken JSON also falls back to the defaults instead of throwing.
        File.WriteAllText(file, "{ broken");
        Assert.True(service.Load().ShowHolidays);

        service.Save(new AppSettings { FontName = "Meiryo", ShowHolidays = false, HolidayCountries = ["us"], WindowLeft = 12 });
        var loaded = new SettingsService(file).Load();
        Assert.Equal(("Meiryo", false, "us", 12.0), (loaded.FontName, loaded.ShowHolidays, loaded.HolidayCountries[0], loaded.WindowLeft));
        // Load with a path reads that file, not the service's own.
        Assert.Equal("Meiryo", new SettingsService(PathOf("other.json")).Load(file).FontName);

        service.DeleteSettings();
        Assert.Equal("Yu Gothic UI", service.Load().FontName);
    }

    [Fact]
    public void WrongLicenceKeysAreRefused()
    {
        var file = PathOf("license.dat");
        var service = new LicenseService(file);
        Assert.False(service.IsLicensed);
        // The keys cover a bad format, wrong encrypted content, and the wrong passphrase. None may
        // register.
        foreach (var key in new[] { "abc", "AAAA-BBBB-CCCC", ClassEncrypt.EncryptString("someone", "PetitCalendar-License"), ClassEncrypt.EncryptString("PETITCALENDAR:x", "other") })
        {
            var (success, _) = service.RegisterLicense(key);
            Assert.False(success);
        }
        Assert.False(service.IsLicensed);
        // A refused key must not create the licence file.
        Assert.False(File.Exists(file));
        // A file whose text is not a valid key must not count as licensed.
        File.WriteAllText(file, "forged");
        Assert.False(new LicenseService(file).IsLicensed);
    }

    [Fact]
    public void TimeIsParsedFromHmmAndHHmmOnly()
    {
        Assert.True(TimeFieldSpinner.TryParseTime("9:05", out var h, out var m));
        Assert.Equal((9, 5), (h, m));
        Assert.True(TimeFieldSpinner.TryParseTime("23:59", out h, out m));
        Assert.Equal((23, 59), (h, m));
        // These are refused: hour 24, minute 60, a single-digit minute, no colon, empty, null, and
        // letters.
        foreach (var bad in new[] { "24:00", "9:5", "0900", "", null, "ab:cd", "10:60" })
            Assert.False(TimeFieldSpinner.TryParseTime(bad, out _, out _));
    }
}
