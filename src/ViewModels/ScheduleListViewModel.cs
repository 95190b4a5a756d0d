/*
 * Feeds a three-tab schedule window: a day-by-day table for one month, a flat list of every stored
 * schedule with a recurrence label, and a holiday list filtered to one chosen country. Each loader
 * builds a fresh ObservableCollection from the schedule or holiday service and assigns it whole
 * through the bound property rather than editing rows in place. Month navigation rebuilds only the
 * monthly table, while holiday changes and country switches rebuild both the holiday list and the
 * monthly table, because holidays appear as rows there. Holiday add and edit go out through the
 * RequestEditHoliday event and come back through ApplyHolidayEdit. Command enablement reads the
 * tab index: 0 is the monthly tab and 2 the holiday tab.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using PetitCalendar.Helpers;
using PetitCalendar.Models;
using PetitCalendar.Services;

namespace PetitCalendar.ViewModels;

public class ScheduleListViewModel : ViewModelBase
{
    private readonly ScheduleService _scheduleService;
    private readonly HolidayService _holidayService;
    private readonly AppSettings _settings;
    private readonly SettingsService _settingsService;

    /// <summary>
    /// Month is kept in 1..12 by PrevMonth and NextMonth; the constructor writes both fields
    /// directly, so no change notification fires before the first load.
    /// </summary>
    private int _year;
    private int _month;
    private CountryOption? _selectedCountryOption;
    private MonthlyScheduleRow? _selectedMonthlyRow;
    private AllScheduleRow? _selectedAllRow;
    private HolidayRow? _selectedHolidayRow;
    private int _selectedTabIndex;

    /// <summary>
    /// TitleText has no field of its own, so changing Year or Month must raise its notification by
    /// hand; neither setter reloads rows, which is left to the caller.
    /// </summary>
    public int Year { get => _year; set { SetProperty(ref _year, value); OnPropertyChanged(nameof(TitleText)); } }
    public int Month { get => _month; set { SetProperty(ref _month, value); OnPropertyChanged(nameof(TitleText)); } }

    /// <summary>
    /// Also depends on ShowJapaneseYear in the settings; LoadMonthly raises the TitleText
    /// notification on every call, so a settings change shows up on the next reload.
    /// </summary>
    public string TitleText => LocalizationHelper.FormatYearMonth(Year, Month, _settings.ShowJapaneseYear);

    /// <summary>
    /// Loaders never mutate this collection; they assign a new one, and the setter's notification
    /// rebinds the grid in one step.
    /// </summary>
    private ObservableCollection<MonthlyScheduleRow> _monthlyRows = new();
    public ObservableCollection<MonthlyScheduleRow> MonthlyRows { get => _monthlyRows; set => SetProperty(ref _monthlyRows, value); }

    private ObservableCollection<AllScheduleRow> _allRows = new();
    public ObservableCollection<AllScheduleRow> AllRows { get => _allRows; set => SetProperty(ref _allRows, value); }

    private ObservableCollection<HolidayRow> _holidayRows = new();
    public ObservableCollection<HolidayRow> HolidayRows { get => _holidayRows; set => SetProperty(ref _holidayRows, value); }

    /// <summary>
    /// Filled once by BuildCountryOptions in the constructor, in the order of AllCountryCodes.
    /// </summary>
    public ObservableCollection<CountryOption> CountryOptions { get; } = new();
    public CountryOption? SelectedCountryOption
    {
        get => _selectedCountryOption;
        set
        {
            // Runs only when the value really changes and is not null: the code is saved to
            // settings, the holiday list is rebuilt for the new country, listeners are told, and
            // then the month table is rebuilt after the event handlers have returned. The initial
            // choice made in BuildCountryOptions bypasses this setter, so startup neither saves
            // nor raises the event.
            if (SetProperty(ref _selectedCountryOption, value) && value != null)
            {
                _settings.SelectedHolidayCountry = value.Code;
                _settingsService.Save(_settings);
                LoadHolidays();
                RequestHolidayCountryChanged?.Invoke(value.Code);
                LoadMonthly();
            }
        }
    }

    public MonthlyScheduleRow? SelectedMonthlyRow
    {
        get => _selectedMonthlyRow;
        // CanDeleteMonthly is computed from this row, so its notification has to follow every
        // selection change.
        set { SetProperty(ref _selectedMonthlyRow, value); OnPropertyChanged(nameof(CanDeleteMonthly)); }
    }

    /// <summary>
    /// Holiday rows and empty-day rows are built with a null Id, so only rows for stored schedules
    /// make this true.
    /// </summary>
    public bool CanDeleteMonthly => _selectedMonthlyRow?.Id != null;
    public AllScheduleRow? SelectedAllRow { get => _selectedAllRow; set => SetProperty(ref _selectedAllRow, value); }
    /// <summary>
    /// Forces WPF to re-query CanExecute, because ResetHolidayCommand depends on the selected row
    /// through CanResetHoliday.
    /// </summary>
    public HolidayRow? SelectedHolidayRow { get => _selectedHolidayRow; set { SetProperty(ref _selectedHolidayRow, value); CommandManager.InvalidateRequerySuggested(); } }

    /// <summary>
    /// Multi-selections handed in from the grids; DeleteSelected casts their items to the row
    /// types, so any other item type would make the cast throw.
    /// </summary>
    public IList? SelectedMonthlyItems { get; set; }
    public IList? SelectedAllItems { get; set; }

    /// <summary>現在のタブインデックス（コマンドの CanExecute 制御に使用）</summary>
    public int SelectedTabIndex
    {
        get => _selectedTabIndex;
        // The month, add-holiday and reset commands test this index in CanExecute, so a tab change
        // must trigger a re-query.
        set { if (SetProperty(ref _selectedTabIndex, value)) CommandManager.InvalidateRequerySuggested(); }
    }

    public ICommand PrevMonthCommand { get; }
    public ICommand NextMonthCommand { get; }
    public ICommand DeleteCommand { get; }
    public ICommand AddHolidayCommand { get; }
    public ICommand EditHolidayCommand { get; }
    public ICommand DeleteHolidayCommand { get; }
    public ICommand ResetHolidayCommand { get; }

    /// <summary>
    /// This order sets the dropdown order, and it decides which country wins in the fallback
    /// searches of BuildCountryOptions.
    /// </summary>
    private static readonly string[] AllCountryCodes = { "jp", "us", "gb", "de", "fr", "es", "br", "it", "kr", "nl", "pl", "se", "no", "dk", "fi", "cz", "tr", "au", "ca", "cn", "tw", "hk", "sg", "pt" };

    /// <summary>
    /// The primary display name; a code missing here falls back to its upper-cased code.
    /// </summary>
    private static readonly Dictionary<string, string> EnglishCountryNames = new()
    {
        ["jp"] = "Japan", ["us"] = "United States", ["gb"] = "United Kingdom", ["de"] = "Germany",
        ["fr"] = "France", ["es"] = "Spain", ["br"] = "Brazil", ["it"] = "Italy", ["kr"] = "South Korea",
        ["nl"] = "Netherlands", ["pl"] = "Poland", ["se"] = "Sweden", ["no"] = "Norway", ["dk"] = "Denmark",
        ["fi"] = "Finland", ["cz"] = "Czech Republic", ["tr"] = "Turkey", ["au"] = "Australia",
        ["ca"] = "Canada", ["cn"] = "China", ["tw"] = "Taiwan", ["hk"] = "Hong Kong", ["sg"] = "Singapore", ["pt"] = "Portugal"
    };

    /// <summary>
    /// Keyed by base language, then by country code; a UI language not listed here gets the English
    /// name only.
    /// </summary>
    private static readonly Dictionary<string, Dictionary<string, string>> LocalizedCountryNames = new()
    {
        ["ja"] = new() { ["jp"]="日本", ["us"]="アメリカ", ["gb"]="イギリス", ["de"]="ドイツ", ["fr"]="フランス", ["es"]="スペイン", ["br"]="ブラジル", ["it"]="イタリア", ["kr"]="韓国", ["nl"]="オランダ", ["pl"]="ポーランド", ["se"]="スウェーデン", ["no"]="ノルウェー", ["dk"]="デンマーク", ["fi"]="フィンランド", ["cz"]="チェコ", ["tr"]="トルコ", ["au"]="オーストラリア", ["ca"]="カナダ", ["cn"]="中国", ["tw"]="台湾", ["hk"]="香港", ["sg"]="シンガポール", ["pt"]="ポルトガル" },
        ["ko"] = new() { ["jp"]="일본", ["us"]="미국", ["gb"]="영국", ["de"]="독일", ["fr"]="프랑스", ["es"]="스페인", ["br"]="브라질", ["it"]="이탈리아", ["kr"]="한국", ["nl"]="네덜란드", ["pl"]="폴란드", ["se"]="스웨덴", ["no"]="노르웨이", ["dk"]="덴마크", ["fi"]="핀란드", ["cz"]="체코", ["tr"]="터키", ["au"]="호주", ["ca"]="캐나다", ["cn"]="중국", ["tw"]="대만", ["hk"]="홍콩", ["sg"]="싱가포르", ["pt"]="포르투갈" },
        ["zh"] = new() { ["jp"]="日本", ["us"]="美国", ["gb"]="英国", ["de"]="德国", ["fr"]="法国", ["es"]="西班牙", ["br"]="巴西", ["it"]="意大利", ["kr"]="韩国", ["nl"]="荷兰", ["pl"]="波兰", ["se"]="瑞典", ["no"]="挪威", ["dk"]="丹麦", ["fi"]="芬兰", ["cz"]="捷克", ["tr"]="土耳其", ["au"]="澳大利亚", ["ca"]="加拿大", ["cn"]="中国", ["tw"]="台湾", ["hk"]="香港", ["sg"]="新加坡", ["pt"]="葡萄牙" },
        ["de"] = new() { ["jp"]="Japan", ["us"]="USA", ["gb"]="Vereinigtes Königreich", ["de"]="Deutschland", ["fr"]="Frankreich", ["es"]="Spanien", ["br"]="Brasilien", ["it"]="Italien", ["kr"]="Südkorea", ["nl"]="Niederlande", ["pl"]="Polen", ["se"]="Schweden", ["no"]="Norwegen", ["dk"]="Dänemark", ["fi"]="Finnland", ["cz"]="Tschechien", ["tr"]="Türkei", ["au"]="Australien", ["ca"]="Kanada", ["cn"]="China", ["tw"]="Taiwan", ["hk"]="Hongkong", ["sg"]="Singapur", ["pt"]="Portugal" },
        ["fr"] = new() { ["jp"]="Japon", ["us"]="États-Unis", ["gb"]="Royaume-Uni", ["de"]="Allemagne", ["fr"]="France", ["es"]="Espagne", ["br"]="Brésil", ["it"]="Italie", ["kr"]="Corée du Sud", ["nl"]="Pays-Bas", ["pl"]="Pologne", ["se"]="Suède", ["no"]="Norvège", ["dk"]="Danemark", ["fi"]="Finlande", ["cz"]="Tchéquie", ["tr"]="Turquie", ["au"]="Australie", ["ca"]="Canada", ["cn"]="Chine", ["tw"]="Taïwan", ["hk"]="Hong Kong", ["sg"]="Singapour", ["pt"]="Portugal" },
        ["es"] = new() { ["jp"]="Japón", ["us"]="Estados Unidos", ["gb"]="Reino Unido", ["de"]="Alemania", ["fr"]="Francia", ["es"]="España", ["br"]="Brasil", ["it"]="Italia", ["kr"]="Corea del Sur", ["nl"]="Países Bajos", ["pl"]="Polonia", ["se"]="Suecia", ["no"]="Noruega", ["dk"]="Dinamarca", ["fi"]="Finlandia", ["cz"]="Chequia", ["tr"]="Turquía", ["au"]="Australia", ["ca"]="Canadá", ["cn"]="China", ["tw"]="Taiwán", ["hk"]="Hong Kong", ["sg"]="Singapur", ["pt"]="Portugal" },
        ["pt"] = new() { ["jp"]="Japão", ["us"]="Estados Unidos", ["gb"]="Reino Unido", ["de"]="Alemanha", ["fr"]="França", ["es"]="Espanha", ["br"]="Brasil", ["it"]="Itália", ["kr"]="Coreia do Sul", ["nl"]="Países Baixos", ["pl"]="Polónia", ["se"]="Suécia", ["no"]="Noruega", ["dk"]="Dinamarca", ["fi"]="Finlândia", ["cz"]="Tchéquia", ["tr"]="Turquia", ["au"]="Austrália", ["ca"]="Canadá", ["cn"]="China", ["tw"]="Taiwan", ["hk"]="Hong Kong", ["sg"]="Singapura", ["pt"]="Portugal" },
        ["it"] = new() { ["jp"]="Giappone", ["us"]="Stati Uniti", ["gb"]="Regno Unito", ["de"]="Germania", ["fr"]="Francia", ["es"]="Spagna", ["br"]="Brasile", ["it"]="Italia", ["kr"]="Corea del Sud", ["nl"]="Paesi Bassi", ["pl"]="Polonia", ["se"]="Svezia", ["no"]="Norvegia", ["dk"]="Danimarca", ["fi"]="Finlandia", ["cz"]="Cechia", ["tr"]="Turchia", ["au"]="Australia", ["ca"]="Canada", ["cn"]="Cina", ["tw"]="Taiwan", ["hk"]="Hong Kong", ["sg"]="Singapore", ["pt"]="Portogallo" },
    };

    /// <summary>国の表示名を返す。</summary>
    private static string GetCountryDisplayName(string countryCode)
    {
        // For code "de" under German, english is "Germany" and localized is "Deutschland", giving
        // "Germany(Deutschland)"; under French, code "fr" gives "France" twice, so only "France"
        // is returned.
        var english = EnglishCountryNames.GetValueOrDefault(countryCode, countryCode.ToUpper());
        var lang = LocalizationHelper.GetBaseLanguage(LocalizationHelper.CurrentLanguage);
        string? localized = null;
        if (LocalizedCountryNames.TryGetValue(lang, out var dict))
            dict.TryGetValue(countryCode, out localized);

        if (localized != null && localized != english)
            return $"{english}({localized})";
        return english;
    }

    /// <summary>
    /// When settingsService is null a new SettingsService is created. Commands are built before
    /// loading, and BuildCountryOptions must run before LoadHolidays, which filters by the chosen
    /// country.
    /// </summary>
    public ScheduleListViewModel(ScheduleService scheduleService, HolidayService holidayService, int year, int month, AppSettings settings, SettingsService? settingsService = null)
    {
        _scheduleService = scheduleService;
        _holidayService = holidayService;
        _settings = settings;
        _settingsService = settingsService ?? new SettingsService();
        _year = year;
        _month = month;
        // Month paging is enabled only on tab 0; adding and resetting holidays only on tab 2, with
        // reset also needing a modified built-in holiday to be selected.
        PrevMonthCommand = new RelayCommand(PrevMonth, () => _selectedTabIndex == 0);
        NextMonthCommand = new RelayCommand(NextMonth, () => _selectedTabIndex == 0);
        // Carries no tab condition; UnifiedDelete picks schedule or holiday deletion from the
        // current tab.
        DeleteCommand = new RelayCommand(UnifiedDelete);
        AddHolidayCommand = new RelayCommand(AddHoliday, () => _selectedTabIndex == 2);
        EditHolidayCommand = new RelayCommand(EditHoliday);
        DeleteHolidayCommand = new RelayCommand(DeleteHoliday);
        ResetHolidayCommand = new RelayCommand(ResetHoliday, () => _selectedTabIndex == 2 && CanResetHoliday());
        BuildCountryOptions();
        LoadMonthly();
        LoadAll();
        LoadHolidays();
    }

    /// <summary>
    /// The selection falls back in three steps: the saved code, if it matches an option; else the
    /// first option, in AllCountryCodes order, listed among the UI language's holiday countries;
    /// else the first option overall. The field is set directly and one notification is raised at
    /// the end.
    /// </summary>
    private void BuildCountryOptions()
    {
        CountryOptions.Clear();
        foreach (var code in AllCountryCodes)
            CountryOptions.Add(new CountryOption { Code = code, Name = GetCountryDisplayName(code), FlagImage = FlagHelper.GetFlag(code) });

        var saved = _settings.SelectedHolidayCountry;
        if (!string.IsNullOrEmpty(saved))
            _selectedCountryOption = CountryOptions.FirstOrDefault(c => c.Code == saved);
        if (_selectedCountryOption == null)
        {
            var langCountries = LocalizationHelper.GetHolidayCountries(LocalizationHelper.CurrentLanguage);
            _selectedCountryOption = CountryOptions.FirstOrDefault(c => langCountries.Contains(c.Code));
        }
        if (_selectedCountryOption == null)
            _selectedCountryOption = CountryOptions.FirstOrDefault();
        OnPropertyChanged(nameof(SelectedCountryOption));
    }

    /// <summary>
    /// Wrap example: in month 1, Month-- gives 0, which is below 1, so Year drops by one and Month
    /// becomes 12; NextMonth mirrors this from 13 to 1.
    /// </summary>
    public void PrevMonth() { Month--; if (Month < 1) { Year--; Month = 12; } LoadMonthly(); }
    public void NextMonth() { Month++; if (Month > 12) { Year++; Month = 1; } LoadMonthly(); }

    /// <summary>
    /// Every day gets at least one row: holiday rows first, then schedule rows, or a single blank
    /// row when it has neither. Day-of-week and rokuyo appear only on the day's first row.
    /// </summary>
    public void LoadMonthly()
    {
        OnPropertyChanged(nameof(TitleText));
        var rows = new ObservableCollection<MonthlyScheduleRow>();
        // DaysInMonth and the DateTime constructor throw if Month is outside 1..12.
        var daysInMonth = DateTime.DaysInMonth(Year, Month);
        var today = DateTime.Today;
        for (int day = 1; day <= daysInMonth; day++)
        {
            var date = new DateTime(Year, Month, day);
            var dowStr = LocalizationHelper.GetDayOfWeekShort(date.DayOfWeek);
            // Rokuyo is computed only when the UI language is Japanese; in any other language it
            // stays empty.
            var rokuyo = LocalizationHelper.IsJapanese ? RokuyoService.GetRokuyo(Year, Month, day) : "";
            var isToday = date == today;
            var dayColor = "Black";
            // The weekend colours apply only to schedule and blank rows; holiday rows always take
            // HolidayColor.
            if (date.DayOfWeek == DayOfWeek.Sunday) dayColor = _settings.SundayColor;
            else if (date.DayOfWeek == DayOfWeek.Saturday) dayColor = _settings.SaturdayColor;

            // Holidays — shown as separate rows, same font_weight as today's schedules
            var fontWeight = isToday ? System.Windows.FontWeights.Bold : System.Windows.FontWeights.Normal;
            // Each holiday name becomes its own row with a null Id, so it cannot be deleted from
            // the monthly tab.
            var holidayNames = _holidayService.GetHolidayNames(Year, Month, day);
            foreach (var holidayName in holidayNames)
            {
                rows.Add(new MonthlyScheduleRow
                {
                    Day = day,
                    DayText = day.ToString(),
                    DayOfWeek = dowStr,
                    Rokuyo = rokuyo,
                    ScheduleText = holidayName,
                    AlarmText = "",
                    Id = null,
                    IsToday = isToday,
                    DayColor = _settings.HolidayColor,
                    Type = ScheduleType.NationalHoliday,
                    HasSchedule = true,
                    RowFontWeight = fontWeight
                });
                // Blanking these after the first row leaves the day's later rows empty in those
                // columns.
                dowStr = ""; rokuyo = ""; // Only show on first row of day
            }

            // Schedules
            var schedules = _scheduleService.GetSchedulesForDate(date);
            // A day with one holiday and no schedules yields just the holiday row; a day with
            // neither yields one blank row, whose HasSchedule and Type keep their defaults.
            if (schedules.Count == 0 && holidayNames.Count == 0)
            {
                rows.Add(new MonthlyScheduleRow
                {
                    Day = day, DayText = day.ToString(), DayOfWeek = dowStr,
                    Rokuyo = rokuyo, ScheduleText = "", AlarmText = "", Id = null,
                    IsToday = isToday, DayColor = dayColor, RowFontWeight = fontWeight
                });
            }
            else
            {
                foreach (var item in schedules)
                {
                    rows.Add(new MonthlyScheduleRow
                    {
                        Day = day, DayText = dowStr != "" ? day.ToString() : "",
                        DayOfWeek = dowStr, Rokuyo = rokuyo,
                        ScheduleText = item.Title, AlarmText = item.Alarm ?? "", Id = item.Id,
                        IsToday = isToday, DayColor = dayColor,
                        FontColor = item.FontColor, BgColor = item.BgColor, Type = item.Type,
                        HasSchedule = true, RowFontWeight = fontWeight
                    });
                    dowStr = ""; rokuyo = "";
                }
            }
        }
        MonthlyRows = rows;
    }

    /// <summary>
    /// Builds one row per stored schedule. DateInfo is a localized recurrence label, followed by
    /// the start month and day for recurring items, or else the raw StartDate string.
    /// </summary>
    public void LoadAll()
    {
        var rows = new ObservableCollection<AllScheduleRow>();
        foreach (var item in _scheduleService.GetAll())
        {
            var recurrenceLabel = "";
            if (item.Recurrence.Type == RecurrenceType.Yearly) recurrenceLabel = LocalizationHelper.GetString("RecEveryYear");
            else if (item.Recurrence.Type == RecurrenceType.Monthly) recurrenceLabel = LocalizationHelper.GetString("RecEveryMonth");
            else if (item.Recurrence.Type == RecurrenceType.Weekly)
            {
                var dowDisplay = GetLocalizedDow(item.Recurrence.DayOfWeek ?? "");
                recurrenceLabel = LocalizationHelper.GetString("RecWeeklyFormat", dowDisplay);
            }
            else if (item.Recurrence.Type == RecurrenceType.MonthlyWeekday)
            {
                var dowDisplay = GetLocalizedDow(item.Recurrence.DayOfWeek ?? "");
                // A WeekNumber of -1 selects the "last" wording; a null WeekNumber becomes 0 and
                // is passed on to RecNthFormat.
                var nth = item.Recurrence.WeekNumber ?? 0;
                recurrenceLabel = nth == -1 ? LocalizationHelper.GetString("RecLastNthFormat", dowDisplay)
                    : LocalizationHelper.GetString("RecNthFormat", nth, dowDisplay);
            }
            else recurrenceLabel = item.StartDate ?? "";

            // The month and day suffix is added only for recurring items whose StartDate parses
            // under the current culture; a failed parse leaves the label as it was.
            if (item.StartDate != null && item.Recurrence.Type != RecurrenceType.None)
            {
                if (DateTime.TryParse(item.StartDate, out var d))
                    recurrenceLabel += " " + LocalizationHelper.GetString("DateFormatMD", d.Month, d.Day);
            }

            rows.Add(new AllScheduleRow
            {
                DateInfo = recurrenceLabel, Title = item.Title,
                Alarm = item.Alarm ?? "", Id = item.Id,
                FontColor = item.FontColor, BgColor = item.BgColor, Type = item.Type
            });
        }
        AllRows = rows;
    }

    /// <summary>
    /// With a country chosen, its data is loaded first and rows for every other country are
    /// skipped; with none chosen, all countries' holidays are listed.
    /// </summary>
    public void LoadHolidays()
    {
        var rows = new ObservableCollection<HolidayRow>();
        var selected = _selectedCountryOption?.Code;
        if (selected != null) _holidayService.EnsureCountryLoaded(selected);
        foreach (var (h, countryName, countryCode, isUserAdded, isModified) in _holidayService.GetAllWithCountryAndStatus())
        {
            if (selected != null && countryCode != selected) continue;
            var dateInfo = FormatHolidayDateInfo(h);
            rows.Add(new HolidayRow
            {
                Id = h.Id, DateInfo = dateInfo, Title = h.Title,
                CountryName = countryName, CountryCode = countryCode,
                IsUserAdded = isUserAdded, IsModified = isModified,
                Type = h.Type
            });
        }
        HolidayRows = rows;
    }

    /// <summary>
    /// The first matching branch wins: computed kinds such as easter, lunar and equinox come first,
    /// then nth-weekday, then fixed day, then month only. A year-range suffix is appended when
    /// either bound is set.
    /// </summary>
    private static string FormatHolidayDateInfo(HolidayItem h)
    {
        string s;
        if (h.CalculationType == "easter")
        {
            // DayOffset 2 gives HolidayEasterPlus with 2, and -2 gives HolidayEasterMinus with 2,
            // so the direction is carried by the resource text, not by the sign.
            var offset = h.DayOffset ?? 0;
            s = offset == 0 ? LocalizationHelper.GetString("HolidayEaster")
                : offset > 0 ? LocalizationHelper.GetString("HolidayEasterPlus", offset)
                : LocalizationHelper.GetString("HolidayEasterMinus", -offset);
        }
        else if (h.CalculationType == "chinese_lunar" && h.LunarMonth.HasValue && h.LunarDay.HasValue)
        {
            s = LocalizationHelper.GetString("HolidayLunar", h.LunarMonth.Value, h.LunarDay.Value);
        }
        else if (h.CalculationType == "vernal_equinox")
        {
            s = LocalizationHelper.GetString("HolidayVernalEquinox");
        }
        else if (h.CalculationType == "autumnal_equinox")
        {
            s = LocalizationHelper.GetString("HolidayAutumnalEquinox");
        }
        else if (h.WeekNumber.HasValue && h.DayOfWeek != null)
        {
            var dow = GetLocalizedDow(h.DayOfWeek);
            var nth = h.WeekNumber.Value == -1
                ? LocalizationHelper.GetString("RecLastNthFormat", dow)
                : LocalizationHelper.GetString("RecNthFormat", h.WeekNumber.Value, dow);
            // The month-only label comes from formatting DateFormatMD with an empty day and
            // trimming trailing slashes and spaces; a Month of 0 or less leaves just the
            // nth-weekday text.
            s = h.Month > 0 ? LocalizationHelper.GetString("HolidayMonthNthFormat", LocalizationHelper.GetString("DateFormatMD", h.Month, "").TrimEnd('/', ' '), nth) : nth;
        }
        else if (h.Day.HasValue)
        {
            s = LocalizationHelper.GetString("DateFormatMD", h.Month, h.Day);
        }
        else if (h.Month > 0)
        {
            s = LocalizationHelper.GetString("DateFormatMD", h.Month, "").TrimEnd('/', ' ');
        }
        else
        {
            s = "";
        }
        // Either bound alone still gives a range, with an empty string on the missing side.
        if (h.YearFrom.HasValue || h.YearTo.HasValue)
            s += " " + LocalizationHelper.GetString("YearRangeFormat", h.YearFrom?.ToString() ?? "", h.YearTo?.ToString() ?? "");
        return s;
    }

    private void AddHoliday()
    {
        // A null item tells the editor this is a new holiday; the country is the selected one,
        // else the first configured holiday country, else "jp".
        var countryCode = _selectedCountryOption?.Code ?? HolidayCountryCodes.FirstOrDefault() ?? "jp";
        RequestEditHoliday?.Invoke(null, countryCode);
    }

    private void EditHoliday()
    {
        if (SelectedHolidayRow == null) return;
        // Looks the Id up across all countries' holidays; if nothing matches, no editor is
        // requested.
        var item = _holidayService.GetAll().FirstOrDefault(h => h.Id == SelectedHolidayRow.Id);
        if (item != null)
            RequestEditHoliday?.Invoke(item, SelectedHolidayRow.CountryCode);
    }

    private void DeleteHoliday()
    {
        if (SelectedHolidayRow == null) return;
        var row = SelectedHolidayRow;
        // Any answer other than Yes cancels the delete.
        if (MessageBox.Show(LocalizationHelper.GetString("HolidayDeleteConfirm", row.Title), LocalizationHelper.GetString("AppTitle"),
            MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes) return;
        // The monthly table is rebuilt too, since holidays appear as rows there.
        _holidayService.UserDeleteHoliday(row.CountryCode, row.Id);
        LoadHolidays();
        LoadMonthly();
    }

    /// <summary>
    /// Reset applies only to built-in holidays that the user has modified.
    /// </summary>
    private bool CanResetHoliday() => SelectedHolidayRow is { IsUserAdded: false, IsModified: true };

    private void ResetHoliday()
    {
        if (SelectedHolidayRow == null) return;
        var row = SelectedHolidayRow;
        // Repeats the user-added guard of CanResetHoliday inside the action itself.
        if (row.IsUserAdded) return;
        if (MessageBox.Show(LocalizationHelper.GetString("HolidayResetConfirm", row.Title), LocalizationHelper.GetString("AppTitle"),
            MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes) return;
        _holidayService.UserResetHoliday(row.CountryCode, row.Id);
        LoadHolidays();
        LoadMonthly();
    }

    /// <summary>
    /// Called with the editor's result; the countryCode parameter, not the item, decides which
    /// country's list is changed, and isNew chooses add over modify.
    /// </summary>
    public void ApplyHolidayEdit(HolidayItem item, string countryCode, bool isNew)
    {
        if (isNew)
            _holidayService.UserAddHoliday(countryCode, item);
        else
            _holidayService.UserModifyHoliday(countryCode, item);
        LoadHolidays();
        LoadMonthly();
    }

    /// <summary>
    /// Sent with a null item for a new holiday, or with the existing item, plus the country code to
    /// edit under.
    /// </summary>
    public event Action<HolidayItem?, string>? RequestEditHoliday;
    public event Action<string>? RequestHolidayCountryChanged;

    /// <summary>
    /// On the holiday tab the selected holiday is deleted; on any other tab the selected schedules
    /// are.
    /// </summary>
    private void UnifiedDelete()
    {
        if (_selectedTabIndex == 2) { DeleteHoliday(); return; }
        DeleteSelected();
    }

    /// <summary>
    /// Used only as the fallback country in AddHoliday.
    /// </summary>
    private string[] HolidayCountryCodes => _settings.HolidayCountries;


    /// <summary>
    /// Expects one of the seven Japanese day characters. Under a Japanese UI it is returned
    /// unchanged; otherwise it is mapped to a DayOfWeek and shown as the localized short name, and
    /// an unknown string is returned as stored.
    /// </summary>
    private static string GetLocalizedDow(string storedDow)
    {
        if (LocalizationHelper.IsJapanese) return storedDow; // Already Japanese
        var dow = storedDow switch { "日" => DayOfWeek.Sunday, "月" => DayOfWeek.Monday, "火" => DayOfWeek.Tuesday, "水" => DayOfWeek.Wednesday, "木" => DayOfWeek.Thursday, "金" => DayOfWeek.Friday, "土" => DayOfWeek.Saturday, _ => (DayOfWeek?)null };
        return dow != null ? LocalizationHelper.GetDayOfWeekShort(dow.Value) : storedDow;
    }

    /// <summary>
    /// Selections on the all-schedules tab take precedence: when both lists have items, only the
    /// all-tab rows are deleted. Rows are copied to a list before deleting so that reloads cannot
    /// disturb the enumeration.
    /// </summary>
    private void DeleteSelected()
    {
        if (SelectedAllItems != null && SelectedAllItems.Count > 0)
        {
            var items = SelectedAllItems.Cast<AllScheduleRow>().ToList();
            foreach (var row in items) _scheduleService.Delete(row.Id);
            LoadAll(); LoadMonthly();
        }
        else if (SelectedMonthlyItems != null && SelectedMonthlyItems.Count > 0)
        {
            // Rows with a null Id, which are holidays and blank days, are skipped, so only stored
            // schedules are passed to Delete.
            var items = SelectedMonthlyItems.Cast<MonthlyScheduleRow>().Where(r => r.Id != null).ToList();
            foreach (var row in items) _scheduleService.Delete(row.Id);
            LoadMonthly(); LoadAll();
        }
    }
}
