/*
 * Checks Japan's holiday rules by scanning every day of a year, including rule changes and equinox
 * dates that differ by year. Other tests check that user additions, edits, deletions and resets
 * persist across new service instances that share one file, and the order in which settings choose
 * the active holiday country.
 */
using PetitCalendar.Models;
using PetitCalendar.Services;

namespace PetitCalendar.Tests;

public class HolidayServiceTests : TempFolder
{
    private HolidayService Japan() => new(new AppSettings { SelectedHolidayCountry = "jp" }, PathOf("holidays_user.json"));

    /// <summary>
    /// Walks each day of the year and returns "MM-dd name" strings in date order.
    /// </summary>
    private static string[] HolidaysOf(HolidayService service, int year)
    {
        var found = new List<string>();
        for (var d = new DateTime(year, 1, 1); d.Year == year; d = d.AddDays(1))
            foreach (var name in service.GetHolidayNames(d.Year, d.Month, d.Day))
                found.Add($"{d:MM-dd} {name}");
        return found.ToArray();
    }

    [Fact]
    public void JapansHolidaysOf2026FallOnTheirDates()
    {
        Assert.Equal(new[]
        {
            "01-01 元日", "01-12 成人の日", "02-11 建国記念の日", "02-23 天皇誕生日", "03-20 春分の日", "04-29 昭和の日",
            "05-03 憲法記念日", "05-04 みどりの日", "05-05 こどもの日", "07-20 海の日", "08-11 山の日", "09-21 敬老の日",
            "09-23 秋分の日", "10-12 スポーツの日", "11-03 文化の日", "11-23 勤労感謝の日"
        }, HolidaysOf(Japan(), 2026));
    }

    [Fact]
    public void RuleChangesAndEquinoxesOfOtherYears()
    {
        var service = Japan();
        var y1999 = HolidaysOf(service, 1999);
        // In 1999 成人の日 was fixed on January 15 and 天皇誕生日 fell on December 23, and 山の日 did not
        // exist yet.
        Assert.Contains("01-15 成人の日", y1999);
        Assert.Contains("12-23 天皇誕生日", y1999);
        Assert.DoesNotContain(y1999, h => h.EndsWith("山の日"));
        // The equinox days move between years: March 21 in 1999, September 22 in 2012 and March 20
        // in 2024.
        Assert.Contains("03-21 春分の日", y1999);
        Assert.Contains("09-22 秋分の日", HolidaysOf(service, 2012));
        Assert.Contains("03-20 春分の日", HolidaysOf(service, 2024));
    }

    [Fact]
    public void UserChangesAndResetArePersisted()
    {
        var service = Japan();
        // An added holiday, a built-in one moved from 07-20 to 07-21, and a built-in one deleted.
        service.UserAddHoliday("jp", new HolidayItem { Title = "創立記念日", Month = 6, Day = 1 });
        var marine = service.GetAll().Single(h => h.Id == "jp-marine");
        service.UserModifyHoliday("jp", new HolidayItem { Id = marine.Id, Title = "海の日", Month = 7, Day = 21 });
        service.UserDeleteHoliday("jp", "jp-culture");

        // A new instance on the same file sees all three changes, so each of them was saved.
        var reread = Japan();
        Assert.Equal(new[] { "創立記念日" }, reread.GetHolidayNames(2026, 6, 1));
        Assert.Equal(new[] { "海の日" }, reread.GetHolidayNames(2026, 7, 21));
        Assert.Empty(reread.GetHolidayNames(2026, 7, 20));
        Assert.Empty(reread.GetHolidayNames(2026, 11, 3));
        // The added holiday's id is generated, so it is keyed by its title instead.
        var status = reread.GetAllWithCountryAndStatus().ToDictionary(r => r.Item.Title == "創立記念日" ? "added" : r.Item.Id);
        Assert.Equal(("Japan", "jp", true, false), (status["added"].CountryName, status["added"].CountryCode, status["added"].IsUserAdded, status["added"].IsModified));
        Assert.True(status["jp-marine"].IsModified);
        Assert.False(status["jp-newyear"].IsModified);

        reread.UserResetHoliday("jp", "jp-marine");
        reread.UserResetHoliday("jp", "jp-culture");
        reread.UserDeleteHoliday("jp", status["added"].Item.Id);
        var restored = Japan();
        // With both built-ins reset and the added holiday deleted, the year matches a service
        // whose user file was never written, which holds only the built-in list.
        Assert.Equal(HolidaysOf(new HolidayService(new AppSettings { SelectedHolidayCountry = "jp" }, PathOf("none.json")), 2026), HolidaysOf(restored, 2026));
    }

    [Fact]
    public void ActiveCountriesComeFromTheSelectionThenTheListThenTheLanguage()
    {
        var file = PathOf("h.json");
        // A selected country, even an unknown one, wins over the list; the list wins over the
        // language, and the language is used only when neither is set.
        Assert.Empty(new HolidayService(new AppSettings { SelectedHolidayCountry = "xx", HolidayCountries = ["jp"] }, file).GetHolidayNames(2026, 1, 1));
        Assert.Equal(new[] { "元日" }, new HolidayService(new AppSettings { HolidayCountries = ["jp"], Language = "en-us" }, file).GetHolidayNames(2026, 1, 1));
        Assert.Equal(new[] { "元日" }, new HolidayService(new AppSettings { Language = "ja" }, file).GetHolidayNames(2026, 1, 1));
    }
}
