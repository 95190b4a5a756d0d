/*
 * Checks HolidayService across every country it lists. One test loads each of 24 countries, finds
 * a known 2026 holiday by its local name and checks that the country list has English names. The
 * other checks movable holidays that follow Easter, a last weekday of the month or the lunar
 * calendar. Each service keeps user changes in a file inside the test's temporary folder.
 */
using PetitCalendar.Models;
using PetitCalendar.Services;

namespace PetitCalendar.Tests;

public class CountryHolidayTests : TempFolder
{
    /// <summary>
    /// Builds a fresh service with only the given country selected; Names uses a new one for each
    /// lookup.
    /// </summary>
    private HolidayService Country(string code) => new(new AppSettings { SelectedHolidayCountry = code }, PathOf("holidays_user.json"));

    private string[] Names(string code, string date)
    {
        var d = DateTime.Parse(date);
        return Country(code).GetHolidayNames(d.Year, d.Month, d.Day).ToArray();
    }

    [Fact]
    public void EachCountryListsItsHolidaysWithItsNameAndAKnownDateOf2026()
    {
        var known = new Dictionary<string, (string Date, string Title)>
        {
            ["jp"] = ("2026-01-12", "成人の日"), ["us"] = ("2026-11-26", "Thanksgiving Day"), ["gb"] = ("2026-08-31", "Summer bank holiday"),
            ["de"] = ("2026-05-14", "Christi Himmelfahrt"), ["fr"] = ("2026-07-14", "Fête nationale"), ["es"] = ("2026-10-12", "Fiesta Nacional de España"),
            ["br"] = ("2026-04-21", "Tiradentes"), ["it"] = ("2026-06-02", "Festa della Repubblica"), ["kr"] = ("2026-05-24", "부처님 오신 날"),
            ["nl"] = ("2026-04-27", "Koningsdag"), ["pl"] = ("2026-06-04", "Boże Ciało"), ["se"] = ("2026-06-06", "Sveriges nationaldag"),
            ["no"] = ("2026-05-17", "Grunnlovsdag"), ["dk"] = ("2026-05-25", "2. pinsedag"), ["fi"] = ("2026-12-06", "Itsenäisyyspäivä"),
            ["cz"] = ("2026-10-28", "Den vzniku samostatného československého státu"), ["tr"] = ("2026-10-29", "Cumhuriyet Bayramı"),
            ["au"] = ("2026-06-08", "King's Birthday"), ["ca"] = ("2026-10-12", "Thanksgiving"), ["cn"] = ("2026-06-19", "端午节"),
            ["tw"] = ("2026-02-16", "農曆除夕"), ["hk"] = ("2026-09-26", "The day following the Chinese Mid-Autumn Festival"),
            ["sg"] = ("2026-02-18", "Chinese New Year"), ["pt"] = ("2026-06-10", "Dia de Portugal, de Camões e das Comunidades Portuguesas"),
        };
        // The names are checked through a separate service for each country, but every country is
        // also loaded into this single jp service, so its combined listing below contains all 24.
        var service = Country("jp");
        foreach (var (code, (date, title)) in known)
        {
            service.EnsureCountryLoaded(code);
            Assert.Contains(title, Names(code, date));
        }
        // Grouping by code keeps one name per country, so the count equals the entries in the
        // table above.
        var countries = service.GetAllWithCountryAndStatus().GroupBy(r => r.CountryCode).ToDictionary(g => g.Key, g => g.First().CountryName);
        Assert.Equal(24, countries.Count);
        Assert.Equal(("Germany", "United States", "Hong Kong"), (countries["de"], countries["us"], countries["hk"]));
    }

    [Fact]
    public void EasterOffsetsLastWeekdaysAndLunarDates()
    {
        // Easter 2026 is April 5, which puts Good Friday on April 3 and Easter Monday on April 6.
        Assert.Equal(new[] { "Karfreitag" }, Names("de", "2026-04-03"));
        Assert.Equal(new[] { "Ostermontag" }, Names("de", "2026-04-06"));
        // Memorial Day is the last Monday of May, 05-25 in 2026; the Monday before gives no
        // holiday.
        Assert.Equal(new[] { "Memorial Day" }, Names("us", "2026-05-25"));
        Assert.Empty(Names("us", "2026-05-18"));
        // The 2026 lunar new year is February 17, so its eve falls on February 16.
        Assert.Equal(new[] { "春节" }, Names("cn", "2026-02-17"));
        Assert.Equal(new[] { "除夕" }, Names("cn", "2026-02-16"));
        Assert.Equal(new[] { "추석" }, Names("kr", "2026-09-25"));
        Assert.Equal(new[] { "설날 연휴" }, Names("kr", "2026-02-16"));
        // 韓国の旧暦：2027年の설날は中国の春节より一日遅い
        Assert.Equal(new[] { "설날" }, Names("kr", "2027-02-07"));
        // 閏月の年（2025年は閏6月）でも中秋節は8月15日
        Assert.Equal(new[] { "中秋节" }, Names("cn", "2025-10-06"));
    }
}
