/*
 * Holds an editable copy of the calendar options for a settings window. The constructor loads them
 * once from an AppSettings instance, and after that every change is sent out as a new AppSettings
 * snapshot through an optional callback. Each option setter stores its field, raises change
 * notification and calls NotifySettingsChanged, which stays muted by the _isInitializing flag
 * while the constructor and ApplyImportedSettings assign values in bulk. Radio-style boolean pairs
 * are views over an integer, and language options are relabelled and re-sorted in place. Dialogs
 * are requested through events, and reset and license registration run as commands that use
 * message boxes.
 */
namespace PetitCalendar.ViewModels;

public class OptionViewModel : Helpers.ViewModelBase
{
    /// <summary>
    /// The settings object given at construction. ToSettings reads back only its window position,
    /// and ResetToDefaults writes the default position into it, so the caller sees that change on
    /// its own instance.
    /// </summary>
    private readonly Models.AppSettings _settings;
    /// <summary>
    /// Used only by ResetToDefaults, to delete the stored settings.
    /// </summary>
    private readonly Services.SettingsService _settingsService;
    /// <summary>
    /// Receives a newly built AppSettings after changes. It may be null, in which case edits stay
    /// in this view model until ToSettings is called.
    /// </summary>
    private readonly Action<Models.AppSettings>? _onSettingsChanged;
    /// <summary>
    /// Starts true so the assignments in the constructor do not invoke the callback. It is cleared
    /// at the end of the constructor and raised again around the bulk assignment in
    /// ApplyImportedSettings.
    /// </summary>
    private bool _isInitializing = true;

    // Localized language names shown in the dropdown (built in UpdateLocalizedLabels)
    public LanguageOption[] LanguageOptions { get; } =
    {
        new() { Code = "",        CountryCode = "",   Label = "" },
        new() { Code = "ja",      CountryCode = "jp", Label = "日本語" },
        new() { Code = "en-us",   CountryCode = "us", Label = "English (US)" },
        new() { Code = "en-gb",   CountryCode = "gb", Label = "English (GB)" },
        new() { Code = "en-au",   CountryCode = "au", Label = "English (AU)" },
        new() { Code = "en-ca",   CountryCode = "ca", Label = "English (CA)" },
        new() { Code = "de",      CountryCode = "de", Label = "Deutsch" },
        new() { Code = "fr",      CountryCode = "fr", Label = "Français" },
        new() { Code = "es",      CountryCode = "es", Label = "Español" },
        new() { Code = "pt-br",   CountryCode = "br", Label = "Português (Brasil)" },
        new() { Code = "pt-pt",   CountryCode = "pt", Label = "Português (Portugal)" },
        new() { Code = "it",      CountryCode = "it", Label = "Italiano" },
        new() { Code = "ko",      CountryCode = "kr", Label = "한국어" },
        new() { Code = "nl",      CountryCode = "nl", Label = "Nederlands" },
        new() { Code = "pl",      CountryCode = "pl", Label = "Polski" },
        new() { Code = "sv",      CountryCode = "se", Label = "Svenska" },
        new() { Code = "nb",      CountryCode = "no", Label = "Norsk bokmål" },
        new() { Code = "da",      CountryCode = "dk", Label = "Dansk" },
        new() { Code = "fi",      CountryCode = "fi", Label = "Suomi" },
        new() { Code = "cs",      CountryCode = "cz", Label = "Čeština" },
        new() { Code = "tr",      CountryCode = "tr", Label = "Türkçe" },
        new() { Code = "zh-cn",   CountryCode = "cn", Label = "简体中文" },
        new() { Code = "zh-tw",   CountryCode = "tw", Label = "繁體中文" },
        new() { Code = "zh-hk",   CountryCode = "hk", Label = "繁體中文 (香港)" },
        new() { Code = "zh-sg",   CountryCode = "sg", Label = "简体中文 (新加坡)" }
    };

    /// <summary>
    /// These initial field values only matter until the constructor replaces them with the values
    /// from the given settings.
    /// </summary>
    private bool _showJapaneseYear;
    private bool _alwaysOnTop;
    private bool _showHolidays = true;
    /// <summary>
    /// Holds a DayOfWeek-ordered index into StartDayOfWeekItems, where 0 is Sunday.
    /// </summary>
    private int _startDayOfWeekIndex;
    /// <summary>
    /// 0 draws the today marker as a circle and 1 as a border. IsTodayCircle and IsTodayBorder are
    /// computed from it.
    /// </summary>
    private int _todayIndicatorType;
    /// <summary>
    /// Colors are kept as ARGB hex strings in the #AARRGGBB form the defaults show, and this class
    /// passes them on unchanged.
    /// </summary>
    private string _todayIndicatorColor = "#FF4CAF50";
    private double _scheduleBgOpacity = 0.4;
    /// <summary>
    /// Filled by BuildDayOfWeekItems only in the constructor, using the display language current at
    /// that moment. It is not rebuilt when SelectedLanguage changes.
    /// </summary>
    public string[] StartDayOfWeekItems { get; private set; } = [];
    private int _calendarSize;
    private string _fontName = "Yu Gothic UI";
    private bool _fontBold;
    private bool _fontItalic;
    /// <summary>
    /// Kept within -5 to 7 by the FontSizeOffset setter.
    /// </summary>
    private int _fontSizeOffset;
    /// <summary>
    /// Assigned once in the constructor, so the font list depends on the UI language at
    /// construction time.
    /// </summary>
    public string[] FontNames { get; }

    private string _weekdayColor = "#FFFFFFFF";
    private string _saturdayColor = "#FF448AFF";
    private string _sundayColor = "#FFFF5252";
    private string _holidayColor = "#FFFF5252";

    private bool _flashAlarmIcon;
    private double _opacity = 1.0;
    private double _contentOpacity = 1.0;
    private bool _cancelTransparencyOnHover;
    /// <summary>
    /// 0 selects a plain background color and 1 a background image. IsBgColor and IsBgImage are
    /// computed from it.
    /// </summary>
    private int _backgroundType;
    private string _backgroundColor = "#FF000000";
    private string _backgroundImagePath = "";
    private bool _backgroundImageAutoResize = true;
    private bool _backgroundImageKeepAspectRatio = true;
    /// <summary>
    /// Assigned directly in the constructor, so the SelectedLanguage setter, with its callback and
    /// relabelling, does not run there.
    /// </summary>
    private LanguageOption _selectedLanguage;
    /// <summary>
    /// Used only as input to RegisterLicense. It is neither loaded from nor written to AppSettings.
    /// </summary>
    private string _licenseKey = "";

    public OptionViewModel(Models.AppSettings settings, Services.SettingsService settingsService, Action<Models.AppSettings>? onSettingsChanged = null)
    {
        _settings = settings;
        _settingsService = settingsService;
        _onSettingsChanged = onSettingsChanged;

        // The stored code is first passed through MigrateOldCode and then matched exactly against
        // the option codes. A code with no match falls back to LanguageOptions[0], the entry with
        // an empty code.
        var settingsLang = Helpers.LocalizationHelper.MigrateOldCode(settings.Language);
        _selectedLanguage = LanguageOptions.FirstOrDefault(o => o.Code == settingsLang) ?? LanguageOptions[0];

        // Each assignment goes through the public setter so change notifications are raised, while
        // _isInitializing still keeps the settings callback from firing.
        ShowJapaneseYear = settings.ShowJapaneseYear;
        AlwaysOnTop = settings.AlwaysOnTop;
        ShowHolidays = settings.ShowHolidays;
        // The day names are built before StartDayOfWeekIndex is assigned. Index 0 is Sunday,
        // because BuildDayOfWeekItems casts each index to DayOfWeek.
        StartDayOfWeekItems = BuildDayOfWeekItems();
        StartDayOfWeekIndex = settings.StartDayOfWeek;
        TodayIndicatorType = settings.TodayIndicatorType;
        TodayIndicatorColor = settings.TodayIndicatorColor;
        ScheduleBgOpacity = settings.ScheduleBgOpacity;
        CalendarSize = settings.CalendarSize;
        FontName = settings.FontName;
        FontBold = settings.FontBold;
        FontItalic = settings.FontItalic;
        // Going through the setter clamps an out-of-range stored offset. For example, a stored 9
        // is held as 7, and ToSettings later reports 7.
        FontSizeOffset = settings.FontSizeOffset;
        WeekdayColor = settings.WeekdayColor;
        SaturdayColor = settings.SaturdayColor;
        SundayColor = settings.SundayColor;
        HolidayColor = settings.HolidayColor;
        FlashAlarmIcon = settings.FlashAlarmIcon;
        // Opacity and ContentOpacity are stored exactly as given. Unlike FontSizeOffset, no range
        // is enforced here.
        Opacity = settings.Opacity;
        ContentOpacity = settings.ContentOpacity;
        CancelTransparencyOnHover = settings.CancelTransparencyOnHover;
        BackgroundType = settings.BackgroundType;
        BackgroundColor = settings.BackgroundColor;
        BackgroundImagePath = settings.BackgroundImagePath;
        BackgroundImageAutoResize = settings.BackgroundImageAutoResize;
        BackgroundImageKeepAspectRatio = settings.BackgroundImageKeepAspectRatio;

        // Fills every option label and sorts all entries after the first. _selectedLanguage still
        // points at the same option object afterwards, because sorting moves references rather
        // than replacing them.
        UpdateLocalizedLabels();

        // For a Japanese or Chinese UI, only fonts that CanDisplayCJK accepts are listed. For any
        // other language, every installed family is listed.
        if (Helpers.LocalizationHelper.IsJapanese || Helpers.LocalizationHelper.IsChinese)
        {
            // Source is the family name string. The result is ordered with the default string
            // comparer.
            FontNames = System.Windows.Media.Fonts.SystemFontFamilies
                .Where(f => CanDisplayCJK(f))
                .Select(f => f.Source)
                .OrderBy(f => f)
                .ToArray();
        }
        else
        {
            FontNames = System.Windows.Media.Fonts.SystemFontFamilies
                .Select(f => f.Source)
                .OrderBy(f => f)
                .ToArray();
        }

        // Both commands wrap private methods of this class and are created before the flag is
        // cleared.
        ResetCommand = new Helpers.RelayCommand(ResetToDefaults);
        RegisterLicenseCommand = new Helpers.RelayCommand(RegisterLicense);
        // From here on, every property assignment reaches the callback, whether it comes from a
        // binding or from code.
        _isInitializing = false;
    }

    public bool ShowJapaneseYear
    {
        get => _showJapaneseYear;
        // NotifySettingsChanged is called after SetProperty on every assignment, so once
        // construction is done, each set sends a complete new AppSettings to the callback. The
        // other option setters follow the same pattern.
        set { SetProperty(ref _showJapaneseYear, value); NotifySettingsChanged(); }
    }

    public bool AlwaysOnTop
    {
        get => _alwaysOnTop;
        set { SetProperty(ref _alwaysOnTop, value); NotifySettingsChanged(); }
    }

    public bool ShowHolidays
    {
        get => _showHolidays;
        set { SetProperty(ref _showHolidays, value); NotifySettingsChanged(); }
    }

    // StartDayOfWeek (0=Sun, 1=Mon, ..., 6=Sat)
    public int StartDayOfWeekIndex
    {
        get => _startDayOfWeekIndex;
        // No range check is made here, so values outside 0 to 6 are passed through to the settings
        // unchanged.
        set { SetProperty(ref _startDayOfWeekIndex, value); NotifySettingsChanged(); }
    }

    // TodayIndicatorType: 0=Circle, 1=Border
    public int TodayIndicatorType
    {
        get => _todayIndicatorType;
        // IsTodayCircle and IsTodayBorder are both computed from this value, so both are notified
        // whenever it is set.
        set { SetProperty(ref _todayIndicatorType, value); OnPropertyChanged(nameof(IsTodayCircle)); OnPropertyChanged(nameof(IsTodayBorder)); NotifySettingsChanged(); }
    }

    public bool IsTodayCircle
    {
        // Any value other than 0 or 1 makes both IsTodayCircle and IsTodayBorder false.
        get => TodayIndicatorType == 0;
        // Assigning false does nothing, so clearing one of the pair never changes the type. Only
        // setting the other one to true does.
        set { if (value) TodayIndicatorType = 0; }
    }

    public bool IsTodayBorder
    {
        get => TodayIndicatorType == 1;
        set { if (value) TodayIndicatorType = 1; }
    }

    public string TodayIndicatorColor
    {
        get => _todayIndicatorColor;
        set { SetProperty(ref _todayIndicatorColor, value); NotifySettingsChanged(); }
    }

    public double ScheduleBgOpacity
    {
        get => _scheduleBgOpacity;
        set { SetProperty(ref _scheduleBgOpacity, value); NotifySettingsChanged(); }
    }

    public int CalendarSize
    {
        get => _calendarSize;
        set { SetProperty(ref _calendarSize, value); NotifySettingsChanged(); }
    }

    public string FontName
    {
        get => _fontName;
        set { SetProperty(ref _fontName, value); NotifySettingsChanged(); }
    }

    public bool FontBold
    {
        get => _fontBold;
        set { SetProperty(ref _fontBold, value); NotifySettingsChanged(); }
    }

    public bool FontItalic
    {
        get => _fontItalic;
        set { SetProperty(ref _fontItalic, value); NotifySettingsChanged(); }
    }

    public int FontSizeOffset
    {
        get => _fontSizeOffset;
        // The value is clamped before it is stored: Math.Min caps it at 7 and Math.Max floors it
        // at -5. So 12 becomes 7, -9 becomes -5, and 3 stays 3.
        set { SetProperty(ref _fontSizeOffset, Math.Max(-5, Math.Min(7, value))); NotifySettingsChanged(); }
    }

    public string WeekdayColor
    {
        get => _weekdayColor;
        set { SetProperty(ref _weekdayColor, value); NotifySettingsChanged(); }
    }

    public string SaturdayColor
    {
        get => _saturdayColor;
        set { SetProperty(ref _saturdayColor, value); NotifySettingsChanged(); }
    }

    public string SundayColor
    {
        get => _sundayColor;
        set { SetProperty(ref _sundayColor, value); NotifySettingsChanged(); }
    }

    public string HolidayColor
    {
        get => _holidayColor;
        set { SetProperty(ref _holidayColor, value); NotifySettingsChanged(); }
    }

    /// <summary>
    /// Raised with the name of the color property to edit. This class opens no dialog itself.
    /// </summary>
    public event Action<string>? RequestColorDialog;

    /// <summary>
    /// Does nothing when no handler is subscribed.
    /// </summary>
    public void PickColor(string propertyName) => RequestColorDialog?.Invoke(propertyName);

    public bool FlashAlarmIcon
    {
        get => _flashAlarmIcon;
        set
        {
            SetProperty(ref _flashAlarmIcon, value);
            // IsAlarmWindow is the inverse of this flag, so its notification is raised alongside.
            OnPropertyChanged(nameof(IsAlarmWindow));
            NotifySettingsChanged();
        }
    }

    public bool IsAlarmWindow
    {
        // True exactly when FlashAlarmIcon is false.
        get => !_flashAlarmIcon;
        // Assigning false here sets FlashAlarmIcon to true. Unlike the other pairs, both true and
        // false take effect.
        set => FlashAlarmIcon = !value;
    }

    public double Opacity
    {
        get => _opacity;
        set { SetProperty(ref _opacity, value); NotifySettingsChanged(); }
    }

    public double ContentOpacity
    {
        get => _contentOpacity;
        set { SetProperty(ref _contentOpacity, value); NotifySettingsChanged(); }
    }

    public bool CancelTransparencyOnHover
    {
        get => _cancelTransparencyOnHover;
        set { SetProperty(ref _cancelTransparencyOnHover, value); NotifySettingsChanged(); }
    }

    public int BackgroundType
    {
        get => _backgroundType;
        set
        {
            // IsBgColor, IsBgImage and CanEditKeepAspect all read _backgroundType, so all three
            // are notified on each set.
            SetProperty(ref _backgroundType, value);
            OnPropertyChanged(nameof(IsBgColor));
            OnPropertyChanged(nameof(IsBgImage));
            OnPropertyChanged(nameof(CanEditKeepAspect));
            NotifySettingsChanged();
        }
    }

    public bool IsBgColor
    {
        get => _backgroundType == 0;
        // Same rule as the today-indicator pair: only true is acted on, and a value other than 0
        // or 1 leaves both IsBgColor and IsBgImage false.
        set { if (value) BackgroundType = 0; }
    }

    public bool IsBgImage
    {
        get => _backgroundType == 1;
        set { if (value) BackgroundType = 1; }
    }

    /// <summary>
    /// True only when an image background is chosen and auto resize is on. That is why both the
    /// BackgroundType and BackgroundImageAutoResize setters notify it, and any new input to this
    /// expression would need the same.
    /// </summary>
    public bool CanEditKeepAspect => IsBgImage && BackgroundImageAutoResize;

    public string BackgroundColor
    {
        get => _backgroundColor;
        set { SetProperty(ref _backgroundColor, value); NotifySettingsChanged(); }
    }

    public string BackgroundImagePath
    {
        get => _backgroundImagePath;
        set { SetProperty(ref _backgroundImagePath, value); NotifySettingsChanged(); }
    }

    public bool BackgroundImageAutoResize
    {
        get => _backgroundImageAutoResize;
        // CanEditKeepAspect depends on this flag, so it is notified before the settings callback
        // runs.
        set { SetProperty(ref _backgroundImageAutoResize, value); OnPropertyChanged(nameof(CanEditKeepAspect)); NotifySettingsChanged(); }
    }

    public bool BackgroundImageKeepAspectRatio
    {
        get => _backgroundImageKeepAspectRatio;
        set { SetProperty(ref _backgroundImageKeepAspectRatio, value); NotifySettingsChanged(); }
    }

    public LanguageOption SelectedLanguage
    {
        get => _selectedLanguage;
        set
        {
            // IsJapaneseLanguage is refreshed first. NotifySettingsChanged then builds a snapshot
            // whose Language and HolidayCountries come from the new code. Only after that are the
            // labels rebuilt and re-sorted.
            SetProperty(ref _selectedLanguage, value);
            OnPropertyChanged(nameof(IsJapaneseLanguage));
            NotifySettingsChanged();
            UpdateLocalizedLabels();
        }
    }

    public bool IsJapaneseLanguage
    {
        get
        {
            // A null option is treated like an empty code. An empty code means automatic, so the
            // base language of the detected system language decides instead.
            var code = _selectedLanguage?.Code ?? "";
            if (string.IsNullOrEmpty(code))
                return Helpers.LocalizationHelper.GetBaseLanguage(Helpers.LocalizationHelper.DetectSystemLanguage()) == "ja";
            return Helpers.LocalizationHelper.GetBaseLanguage(code) == "ja";
        }
    }

    // Color picker events for background
    public event Action? RequestBgColorDialog;
    /// <summary>
    /// These two events, like RequestColorDialog, leave the actual dialog to the subscriber.
    /// </summary>
    public event Action? RequestBgImageDialog;

    /// <summary>
    /// Both methods only raise their events, and do nothing when no handler is subscribed.
    /// </summary>
    public void PickBackgroundColor() => RequestBgColorDialog?.Invoke();
    public void BrowseBackgroundImage() => RequestBgImageDialog?.Invoke();

    // License
    public bool IsNotStoreApp => !App.IsStoreApp;
    /// <summary>
    /// Read from the application's license service each time it is asked for. RefreshLicenseState
    /// lets outside code raise its notification when that state changes elsewhere.
    /// </summary>
    public bool IsLicensed => App.LicenseService.IsLicensed;
    public string LicenseKey
    {
        get => _licenseKey;
        // Does not call NotifySettingsChanged, so typing a key never triggers the settings
        // callback.
        set => SetProperty(ref _licenseKey, value);
    }
    /// <summary>
    /// Assigned in the constructor to run RegisterLicense.
    /// </summary>
    public System.Windows.Input.ICommand RegisterLicenseCommand { get; }

    public void RefreshLicenseState() => OnPropertyChanged(nameof(IsLicensed));

    private void RegisterLicense()
    {
        // A null, empty or whitespace-only key is refused with a warning before the license
        // service is called.
        if (string.IsNullOrWhiteSpace(LicenseKey))
        {
            System.Windows.MessageBox.Show(
                Helpers.LocalizationHelper.GetString("LicenseKeyEmpty"),
                Helpers.LocalizationHelper.GetString("AppTitle"),
                System.Windows.MessageBoxButton.OK,
                System.Windows.MessageBoxImage.Warning);
            return;
        }

        // The service returns a success flag and the message to show. The icon of the message box
        // follows the flag.
        var (success, message) = App.LicenseService.RegisterLicense(LicenseKey);
        System.Windows.MessageBox.Show(
            message,
            Helpers.LocalizationHelper.GetString("AppTitle"),
            System.Windows.MessageBoxButton.OK,
            success ? System.Windows.MessageBoxImage.Information : System.Windows.MessageBoxImage.Warning);

        // IsLicensed is re-raised only on success, so a failed attempt leaves its bindings
        // untouched.
        if (success)
            OnPropertyChanged(nameof(IsLicensed));
    }

    private static string[] BuildDayOfWeekItems()
    {
        // Index i holds the short name of (DayOfWeek)i, so 0 is Sunday and 6 is Saturday. This
        // matches the meaning of StartDayOfWeekIndex.
        var items = new string[7];
        for (var i = 0; i < 7; i++)
            items[i] = Helpers.LocalizationHelper.GetDayOfWeekShort((DayOfWeek)i);
        return items;
    }

    private static bool CanDisplayCJK(System.Windows.Media.FontFamily font)
    {
        // Any exception while reading font data counts as no CJK support. The font is then left
        // out of the list instead of the exception escaping from the constructor.
        try
        {
            // Check if the font has a Japanese/CJK family name
            var familyNames = font.FamilyNames;
            // First test: a family name registered for Japanese, Simplified Chinese or Traditional
            // Chinese is taken as CJK support without loading any glyph data.
            if (familyNames.ContainsKey(System.Windows.Markup.XmlLanguage.GetLanguage("ja-jp")) ||
                familyNames.ContainsKey(System.Windows.Markup.XmlLanguage.GetLanguage("zh-cn")) ||
                familyNames.ContainsKey(System.Windows.Markup.XmlLanguage.GetLanguage("zh-tw")))
                return true;

            // Check if the font's typeface contains CJK glyphs
            var typefaces = font.GetTypefaces();
            // Second test: the font passes if any typeface whose glyph data loads maps U+4E2D to a
            // glyph. Typefaces whose glyph data cannot be loaded are skipped.
            foreach (var tf in typefaces)
            {
                if (tf.TryGetGlyphTypeface(out var glyphTypeface))
                {
                    // Check for common CJK Unified Ideograph: U+4E2D
                    var charMap = glyphTypeface.CharacterToGlyphMap;
                    if (charMap.ContainsKey(0x4E2D)) // 中
                        return true;
                }
            }

            // Reached when there is no CJK family name and no typeface maps that character.
            return false;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Builds a new AppSettings from the current property values. Window position is copied from
    /// the construction-time settings object, and HolidayCountries is derived from the selected
    /// code, which is empty for automatic. Any AppSettings member not listed keeps the value its
    /// own initializer gives, and LicenseKey is not included.
    /// </summary>
    public Models.AppSettings ToSettings()
    {
        return new Models.AppSettings
        {
            WindowLeft = _settings.WindowLeft,
            WindowTop = _settings.WindowTop,
            AlwaysOnTop = AlwaysOnTop,
            ShowHolidays = ShowHolidays,
            CalendarSize = CalendarSize,
            FontName = FontName,
            FontBold = FontBold,
            FontItalic = FontItalic,
            FontSizeOffset = FontSizeOffset,
            WeekdayColor = WeekdayColor,
            SaturdayColor = SaturdayColor,
            SundayColor = SundayColor,
            HolidayColor = HolidayColor,
            ShowJapaneseYear = ShowJapaneseYear,
            Opacity = Opacity,
            ContentOpacity = ContentOpacity,
            CancelTransparencyOnHover = CancelTransparencyOnHover,
            FlashAlarmIcon = FlashAlarmIcon,
            BackgroundType = BackgroundType,
            BackgroundColor = BackgroundColor,
            BackgroundImagePath = BackgroundImagePath,
            BackgroundImageAutoResize = BackgroundImageAutoResize,
            BackgroundImageKeepAspectRatio = BackgroundImageKeepAspectRatio,
            Language = _selectedLanguage?.Code ?? "",
            HolidayCountries = Helpers.LocalizationHelper.GetHolidayCountries(_selectedLanguage?.Code ?? ""),
            StartDayOfWeek = StartDayOfWeekIndex,
            TodayIndicatorType = TodayIndicatorType,
            TodayIndicatorColor = TodayIndicatorColor,
            ScheduleBgOpacity = ScheduleBgOpacity
        };
    }

    private void NotifySettingsChanged()
    {
        // While the flag is set, changes are only stored and shown to bindings, and nothing
        // reaches the callback.
        if (_isInitializing) return;
        // Each call builds a new snapshot, so a listener gets a separate AppSettings object per
        // change.
        _onSettingsChanged?.Invoke(ToSettings());
    }

    public void ApplyImportedSettings(Models.AppSettings imported)
    {
        // Mutes the callback for the assignments below, so one snapshot is sent at the end instead
        // of one per property.
        _isInitializing = true;

        // Language and window position are not taken from the imported settings. The current
        // selection and position stay in effect, and HolidayCountries in the final snapshot comes
        // from the current language.
        ShowJapaneseYear = imported.ShowJapaneseYear;
        AlwaysOnTop = imported.AlwaysOnTop;
        ShowHolidays = imported.ShowHolidays;
        StartDayOfWeekIndex = imported.StartDayOfWeek;
        TodayIndicatorType = imported.TodayIndicatorType;
        TodayIndicatorColor = imported.TodayIndicatorColor;
        CalendarSize = imported.CalendarSize;
        FontName = imported.FontName;
        FontBold = imported.FontBold;
        FontItalic = imported.FontItalic;
        FontSizeOffset = imported.FontSizeOffset;
        WeekdayColor = imported.WeekdayColor;
        SaturdayColor = imported.SaturdayColor;
        SundayColor = imported.SundayColor;
        HolidayColor = imported.HolidayColor;
        FlashAlarmIcon = imported.FlashAlarmIcon;
        Opacity = imported.Opacity;
        ContentOpacity = imported.ContentOpacity;
        CancelTransparencyOnHover = imported.CancelTransparencyOnHover;
        BackgroundType = imported.BackgroundType;
        BackgroundColor = imported.BackgroundColor;
        BackgroundImagePath = imported.BackgroundImagePath;
        BackgroundImageAutoResize = imported.BackgroundImageAutoResize;
        BackgroundImageKeepAspectRatio = imported.BackgroundImageKeepAspectRatio;
        ScheduleBgOpacity = imported.ScheduleBgOpacity;

        // Cleared before the final invoke so that later edits notify again. That invoke is direct,
        // so it does not depend on the flag.
        _isInitializing = false;
        _onSettingsChanged?.Invoke(ToSettings());
    }

    // Native names map (code -> name in that language)
    private static readonly Dictionary<string, string> _nativeLangNames = new()
    {
        ["ja"] = "日本語", ["en-us"] = "English (US)", ["en-gb"] = "English (GB)",
        ["en-au"] = "English (AU)", ["en-ca"] = "English (CA)", ["de"] = "Deutsch",
        ["fr"] = "Français", ["es"] = "Español", ["pt-br"] = "Português (Brasil)",
        ["pt-pt"] = "Português (Portugal)", ["it"] = "Italiano", ["ko"] = "한국어",
        ["nl"] = "Nederlands", ["pl"] = "Polski", ["sv"] = "Svenska",
        ["nb"] = "Norsk bokmål", ["da"] = "Dansk", ["fi"] = "Suomi",
        ["cs"] = "Čeština", ["tr"] = "Türkçe", ["zh-cn"] = "简体中文", ["zh-tw"] = "繁體中文",
        ["zh-hk"] = "繁體中文 (香港)", ["zh-sg"] = "简体中文 (新加坡)"
    };

    // Localized language names: language code -> (display language code -> localized name)
    private static readonly Dictionary<string, Dictionary<string, string>> _localizedLangNames = new()
    {
        ["ja"] = new() { ["ja"] = "日本語", ["en"] = "英語", ["de"] = "ドイツ語", ["fr"] = "フランス語", ["es"] = "スペイン語", ["pt"] = "ポルトガル語", ["it"] = "イタリア語", ["ko"] = "韓国語", ["nl"] = "オランダ語", ["pl"] = "ポーランド語", ["sv"] = "スウェーデン語", ["nb"] = "ノルウェー語", ["da"] = "デンマーク語", ["fi"] = "フィンランド語", ["cs"] = "チェコ語", ["tr"] = "トルコ語", ["zh"] = "中国語" },
        ["en"] = new() { ["ja"] = "Japanese", ["en"] = "English", ["de"] = "German", ["fr"] = "French", ["es"] = "Spanish", ["pt"] = "Portuguese", ["it"] = "Italian", ["ko"] = "Korean", ["nl"] = "Dutch", ["pl"] = "Polish", ["sv"] = "Swedish", ["nb"] = "Norwegian", ["da"] = "Danish", ["fi"] = "Finnish", ["cs"] = "Czech", ["tr"] = "Turkish", ["zh"] = "Chinese" },
        ["de"] = new() { ["ja"] = "Japanisch", ["en"] = "Englisch", ["de"] = "Deutsch", ["fr"] = "Französisch", ["es"] = "Spanisch", ["pt"] = "Portugiesisch", ["it"] = "Italienisch", ["ko"] = "Koreanisch", ["nl"] = "Niederländisch", ["pl"] = "Polnisch", ["sv"] = "Schwedisch", ["nb"] = "Norwegisch", ["da"] = "Dänisch", ["fi"] = "Finnisch", ["cs"] = "Tschechisch", ["tr"] = "Türkisch", ["zh"] = "Chinesisch" },
        ["fr"] = new() { ["ja"] = "Japonais", ["en"] = "Anglais", ["de"] = "Allemand", ["fr"] = "Français", ["es"] = "Espagnol", ["pt"] = "Portugais", ["it"] = "Italien", ["ko"] = "Coréen", ["nl"] = "Néerlandais", ["pl"] = "Polonais", ["sv"] = "Suédois", ["nb"] = "Norvégien", ["da"] = "Danois", ["fi"] = "Finnois", ["cs"] = "Tchèque", ["tr"] = "Turc", ["zh"] = "Chinois" },
        ["es"] = new() { ["ja"] = "Japonés", ["en"] = "Inglés", ["de"] = "Alemán", ["fr"] = "Francés", ["es"] = "Español", ["pt"] = "Portugués", ["it"] = "Italiano", ["ko"] = "Coreano", ["nl"] = "Neerlandés", ["pl"] = "Polaco", ["sv"] = "Sueco", ["nb"] = "Noruego", ["da"] = "Danés", ["fi"] = "Finlandés", ["cs"] = "Checo", ["tr"] = "Turco", ["zh"] = "Chino" },
        ["pt"] = new() { ["ja"] = "Japonês", ["en"] = "Inglês", ["de"] = "Alemão", ["fr"] = "Francês", ["es"] = "Espanhol", ["pt"] = "Português", ["it"] = "Italiano", ["ko"] = "Coreano", ["nl"] = "Neerlandês", ["pl"] = "Polonês", ["sv"] = "Sueco", ["nb"] = "Norueguês", ["da"] = "Dinamarquês", ["fi"] = "Finlandês", ["cs"] = "Tcheco", ["tr"] = "Turco", ["zh"] = "Chinês" },
        ["it"] = new() { ["ja"] = "Giapponese", ["en"] = "Inglese", ["de"] = "Tedesco", ["fr"] = "Francese", ["es"] = "Spagnolo", ["pt"] = "Portoghese", ["it"] = "Italiano", ["ko"] = "Coreano", ["nl"] = "Olandese", ["pl"] = "Polacco", ["sv"] = "Svedese", ["nb"] = "Norvegese", ["da"] = "Danese", ["fi"] = "Finlandese", ["cs"] = "Ceco", ["tr"] = "Turco", ["zh"] = "Cinese" },
        ["ko"] = new() { ["ja"] = "일본어", ["en"] = "영어", ["de"] = "독일어", ["fr"] = "프랑스어", ["es"] = "스페인어", ["pt"] = "포르투갈어", ["it"] = "이탈리아어", ["ko"] = "한국어", ["nl"] = "네덜란드어", ["pl"] = "폴란드어", ["sv"] = "스웨덴어", ["nb"] = "노르웨이어", ["da"] = "덴마크어", ["fi"] = "핀란드어", ["cs"] = "체코어", ["tr"] = "터키어", ["zh"] = "중국어" },
        ["nl"] = new() { ["ja"] = "Japans", ["en"] = "Engels", ["de"] = "Duits", ["fr"] = "Frans", ["es"] = "Spaans", ["pt"] = "Portugees", ["it"] = "Italiaans", ["ko"] = "Koreaans", ["nl"] = "Nederlands", ["pl"] = "Pools", ["sv"] = "Zweeds", ["nb"] = "Noors", ["da"] = "Deens", ["fi"] = "Fins", ["cs"] = "Tsjechisch", ["tr"] = "Turks", ["zh"] = "Chinees" },
        ["pl"] = new() { ["ja"] = "Japoński", ["en"] = "Angielski", ["de"] = "Niemiecki", ["fr"] = "Francuski", ["es"] = "Hiszpański", ["pt"] = "Portugalski", ["it"] = "Włoski", ["ko"] = "Koreański", ["nl"] = "Niderlandzki", ["pl"] = "Polski", ["sv"] = "Szwedzki", ["nb"] = "Norweski", ["da"] = "Duński", ["fi"] = "Fiński", ["cs"] = "Czeski", ["tr"] = "Turecki", ["zh"] = "Chiński" },
        ["sv"] = new() { ["ja"] = "Japanska", ["en"] = "Engelska", ["de"] = "Tyska", ["fr"] = "Franska", ["es"] = "Spanska", ["pt"] = "Portugisiska", ["it"] = "Italienska", ["ko"] = "Koreanska", ["nl"] = "Nederländska", ["pl"] = "Polska", ["sv"] = "Svenska", ["nb"] = "Norska", ["da"] = "Danska", ["fi"] = "Finska", ["cs"] = "Tjeckiska", ["tr"] = "Turkiska", ["zh"] = "Kinesiska" },
        ["nb"] = new() { ["ja"] = "Japansk", ["en"] = "Engelsk", ["de"] = "Tysk", ["fr"] = "Fransk", ["es"] = "Spansk", ["pt"] = "Portugisisk", ["it"] = "Italiensk", ["ko"] = "Koreansk", ["nl"] = "Nederlandsk", ["pl"] = "Polsk", ["sv"] = "Svensk", ["nb"] = "Norsk", ["da"] = "Dansk", ["fi"] = "Finsk", ["cs"] = "Tsjekkisk", ["tr"] = "Tyrkisk", ["zh"] = "Kinesisk" },
        ["da"] = new() { ["ja"] = "Japansk", ["en"] = "Engelsk", ["de"] = "Tysk", ["fr"] = "Fransk", ["es"] = "Spansk", ["pt"] = "Portugisisk", ["it"] = "Italiensk", ["ko"] = "Koreansk", ["nl"] = "Nederlandsk", ["pl"] = "Polsk", ["sv"] = "Svensk", ["nb"] = "Norsk", ["da"] = "Dansk", ["fi"] = "Finsk", ["cs"] = "Tjekkisk", ["tr"] = "Tyrkisk", ["zh"] = "Kinesisk" },
        ["fi"] = new() { ["ja"] = "Japani", ["en"] = "Englanti", ["de"] = "Saksa", ["fr"] = "Ranska", ["es"] = "Espanja", ["pt"] = "Portugali", ["it"] = "Italia", ["ko"] = "Korea", ["nl"] = "Hollanti", ["pl"] = "Puola", ["sv"] = "Ruotsi", ["nb"] = "Norja", ["da"] = "Tanska", ["fi"] = "Suomi", ["cs"] = "Tšekki", ["tr"] = "Turkki", ["zh"] = "Kiina" },
        ["cs"] = new() { ["ja"] = "Japonština", ["en"] = "Angličtina", ["de"] = "Němčina", ["fr"] = "Francouzština", ["es"] = "Španělština", ["pt"] = "Portugalština", ["it"] = "Italština", ["ko"] = "Korejština", ["nl"] = "Nizozemština", ["pl"] = "Polština", ["sv"] = "Švédština", ["nb"] = "Norština", ["da"] = "Dánština", ["fi"] = "Finština", ["cs"] = "Čeština", ["tr"] = "Turečtina", ["zh"] = "Čínština" },
        ["tr"] = new() { ["ja"] = "Japonca", ["en"] = "İngilizce", ["de"] = "Almanca", ["fr"] = "Fransızca", ["es"] = "İspanyolca", ["pt"] = "Portekizce", ["it"] = "İtalyanca", ["ko"] = "Korece", ["nl"] = "Felemenkçe", ["pl"] = "Lehçe", ["sv"] = "İsveççe", ["nb"] = "Norveççe", ["da"] = "Danca", ["fi"] = "Fince", ["cs"] = "Çekçe", ["tr"] = "Türkçe", ["zh"] = "Çince" },
        ["zh"] = new() { ["ja"] = "日语", ["en"] = "英语", ["de"] = "德语", ["fr"] = "法语", ["es"] = "西班牙语", ["pt"] = "葡萄牙语", ["it"] = "意大利语", ["ko"] = "韩语", ["nl"] = "荷兰语", ["pl"] = "波兰语", ["sv"] = "瑞典语", ["nb"] = "挪威语", ["da"] = "丹麦语", ["fi"] = "芬兰语", ["cs"] = "捷克语", ["tr"] = "土耳其语", ["zh"] = "中文" }
    };

    // Localized country names for display
    private static readonly Dictionary<string, Dictionary<string, string>> _localizedCountryNames = new()
    {
        ["ja"] = new() { ["en-us"] = "アメリカ", ["en-gb"] = "イギリス", ["en-au"] = "オーストラリア", ["en-ca"] = "カナダ", ["pt-br"] = "ブラジル", ["pt-pt"] = "ポルトガル", ["zh-cn"] = "中国", ["zh-tw"] = "台湾", ["zh-hk"] = "香港", ["zh-sg"] = "シンガポール" },
        ["en"] = new() { ["en-us"] = "US", ["en-gb"] = "UK", ["en-au"] = "Australia", ["en-ca"] = "Canada", ["pt-br"] = "Brazil", ["pt-pt"] = "Portugal", ["zh-cn"] = "China", ["zh-tw"] = "Taiwan", ["zh-hk"] = "Hong Kong", ["zh-sg"] = "Singapore" },
        ["de"] = new() { ["en-us"] = "USA", ["en-gb"] = "GB", ["en-au"] = "Australien", ["en-ca"] = "Kanada", ["pt-br"] = "Brasilien", ["pt-pt"] = "Portugal", ["zh-cn"] = "China", ["zh-tw"] = "Taiwan", ["zh-hk"] = "Hongkong", ["zh-sg"] = "Singapur" },
        ["fr"] = new() { ["en-us"] = "États-Unis", ["en-gb"] = "Royaume-Uni", ["en-au"] = "Australie", ["en-ca"] = "Canada", ["pt-br"] = "Brésil", ["pt-pt"] = "Portugal", ["zh-cn"] = "Chine", ["zh-tw"] = "Taïwan", ["zh-hk"] = "Hong Kong", ["zh-sg"] = "Singapour" },
        ["es"] = new() { ["en-us"] = "EE.UU.", ["en-gb"] = "Reino Unido", ["en-au"] = "Australia", ["en-ca"] = "Canadá", ["pt-br"] = "Brasil", ["pt-pt"] = "Portugal", ["zh-cn"] = "China", ["zh-tw"] = "Taiwán", ["zh-hk"] = "Hong Kong", ["zh-sg"] = "Singapur" },
        ["pt"] = new() { ["en-us"] = "EUA", ["en-gb"] = "Reino Unido", ["en-au"] = "Austrália", ["en-ca"] = "Canadá", ["pt-br"] = "Brasil", ["pt-pt"] = "Portugal", ["zh-cn"] = "China", ["zh-tw"] = "Taiwan", ["zh-hk"] = "Hong Kong", ["zh-sg"] = "Singapura" },
        ["it"] = new() { ["en-us"] = "USA", ["en-gb"] = "Regno Unito", ["en-au"] = "Australia", ["en-ca"] = "Canada", ["pt-br"] = "Brasile", ["pt-pt"] = "Portogallo", ["zh-cn"] = "Cina", ["zh-tw"] = "Taiwan", ["zh-hk"] = "Hong Kong", ["zh-sg"] = "Singapore" },
        ["ko"] = new() { ["en-us"] = "미국", ["en-gb"] = "영국", ["en-au"] = "호주", ["en-ca"] = "캐나다", ["pt-br"] = "브라질", ["pt-pt"] = "포르투갈", ["zh-cn"] = "중국", ["zh-tw"] = "대만", ["zh-hk"] = "홍콩", ["zh-sg"] = "싱가포르" },
        ["nl"] = new() { ["en-us"] = "VS", ["en-gb"] = "VK", ["en-au"] = "Australië", ["en-ca"] = "Canada", ["pt-br"] = "Brazilië", ["pt-pt"] = "Portugal", ["zh-cn"] = "China", ["zh-tw"] = "Taiwan", ["zh-hk"] = "Hongkong", ["zh-sg"] = "Singapore" },
        ["pl"] = new() { ["en-us"] = "USA", ["en-gb"] = "Wlk. Bryt.", ["en-au"] = "Australia", ["en-ca"] = "Kanada", ["pt-br"] = "Brazylia", ["pt-pt"] = "Portugalia", ["zh-cn"] = "Chiny", ["zh-tw"] = "Tajwan", ["zh-hk"] = "Hongkong", ["zh-sg"] = "Singapur" },
        ["sv"] = new() { ["en-us"] = "USA", ["en-gb"] = "Storbritannien", ["en-au"] = "Australien", ["en-ca"] = "Kanada", ["pt-br"] = "Brasilien", ["pt-pt"] = "Portugal", ["zh-cn"] = "Kina", ["zh-tw"] = "Taiwan", ["zh-hk"] = "Hongkong", ["zh-sg"] = "Singapore" },
        ["nb"] = new() { ["en-us"] = "USA", ["en-gb"] = "Storbritannia", ["en-au"] = "Australia", ["en-ca"] = "Canada", ["pt-br"] = "Brasil", ["pt-pt"] = "Portugal", ["zh-cn"] = "Kina", ["zh-tw"] = "Taiwan", ["zh-hk"] = "Hongkong", ["zh-sg"] = "Singapore" },
        ["da"] = new() { ["en-us"] = "USA", ["en-gb"] = "Storbritannien", ["en-au"] = "Australien", ["en-ca"] = "Canada", ["pt-br"] = "Brasilien", ["pt-pt"] = "Portugal", ["zh-cn"] = "Kina", ["zh-tw"] = "Taiwan", ["zh-hk"] = "Hongkong", ["zh-sg"] = "Singapore" },
        ["fi"] = new() { ["en-us"] = "USA", ["en-gb"] = "Iso-Britannia", ["en-au"] = "Australia", ["en-ca"] = "Kanada", ["pt-br"] = "Brasilia", ["pt-pt"] = "Portugali", ["zh-cn"] = "Kiina", ["zh-tw"] = "Taiwan", ["zh-hk"] = "Hongkong", ["zh-sg"] = "Singapore" },
        ["cs"] = new() { ["en-us"] = "USA", ["en-gb"] = "Velká Británie", ["en-au"] = "Austrálie", ["en-ca"] = "Kanada", ["pt-br"] = "Brazílie", ["pt-pt"] = "Portugalsko", ["zh-cn"] = "Čína", ["zh-tw"] = "Tchaj-wan", ["zh-hk"] = "Hongkong", ["zh-sg"] = "Singapur" },
        ["tr"] = new() { ["en-us"] = "ABD", ["en-gb"] = "Birleşik Krallık", ["en-au"] = "Avustralya", ["en-ca"] = "Kanada", ["pt-br"] = "Brezilya", ["pt-pt"] = "Portekiz", ["zh-cn"] = "Çin", ["zh-tw"] = "Tayvan", ["zh-hk"] = "Hong Kong", ["zh-sg"] = "Singapur" },
        ["zh"] = new() { ["en-us"] = "美国", ["en-gb"] = "英国", ["en-au"] = "澳大利亚", ["en-ca"] = "加拿大", ["pt-br"] = "巴西", ["pt-pt"] = "葡萄牙", ["zh-cn"] = "中国", ["zh-tw"] = "台湾", ["zh-hk"] = "香港", ["zh-sg"] = "新加坡" }
    };

    private void UpdateLocalizedLabels()
    {
        // Labels are built from the English name tables whatever language is selected. Only the
        // automatic entry's label comes from the localization helper, so it follows the current UI
        // strings.
        var names = _localizedLangNames["en"];
        var countryNames = _localizedCountryNames["en"];
        foreach (var opt in LanguageOptions)
        {
            // The automatic entry is recognised by its empty code and takes its label from the
            // OptLanguageAuto resource string.
            if (string.IsNullOrEmpty(opt.Code))
            {
                opt.Label = Helpers.LocalizationHelper.GetString("OptLanguageAuto");
            }
            else
            {
                // Every non-empty code in LanguageOptions needs an entry in the native name table,
                // because this indexer throws KeyNotFoundException for a missing key.
                var nativeName = _nativeLangNames[opt.Code];
                // The base code picks the language name, falling back to the base code itself when
                // the English table lacks it. The full code picks an optional country name.
                var baseCode = Helpers.LocalizationHelper.GetBaseLanguage(opt.Code);
                var name = names.GetValueOrDefault(baseCode, baseCode);
                var country = countryNames.GetValueOrDefault(opt.Code);
                // Example: for en-gb with a base code of en, the tables give English and UK, so
                // name becomes "English - UK". That differs from the native "English (GB)", so the
                // label is "English - UK (English (GB))".
                if (country != null) name = $"{name} - {country}";
                // When the built name equals the native name, the label shows it once instead of
                // repeating it in parentheses.
                opt.Label = name == nativeName
                    ? nativeName
                    : $"{name} ({nativeName})";
            }
        }
        // Sort non-auto items by label only
        var sorted = LanguageOptions
            .Skip(1)
            .OrderBy(o => o.Label, StringComparer.OrdinalIgnoreCase)
            .ToArray();
        // The sorted entries are copied back into the same array starting at index 1, so the
        // automatic entry stays first and LanguageOptions keeps its array instance. OrderBy is
        // stable, so labels that are equal ignoring case keep their relative order.
        Array.Copy(sorted, 0, LanguageOptions, 1, sorted.Length);
    }

    private void ResetToDefaults()
    {
        // Nothing is changed unless the user answers Yes.
        var result = System.Windows.MessageBox.Show(
            Helpers.LocalizationHelper.GetString("ResetConfirm"),
            Helpers.LocalizationHelper.GetString("AppTitle"),
            System.Windows.MessageBoxButton.YesNo,
            System.Windows.MessageBoxImage.Question);

        if (result != System.Windows.MessageBoxResult.Yes) return;

        // The stored settings are deleted first. The default window position is then written into
        // the construction-time settings object, which ToSettings copies from.
        _settingsService.DeleteSettings();
        var defaults = new Models.AppSettings();
        _settings.WindowLeft = defaults.WindowLeft;
        _settings.WindowTop = defaults.WindowTop;

        // Unlike ApplyImportedSettings, the flag is not raised here. Each assignment below
        // therefore invokes the callback with a partly reset snapshot.
        ShowJapaneseYear = defaults.ShowJapaneseYear;
        AlwaysOnTop = defaults.AlwaysOnTop;
        ShowHolidays = defaults.ShowHolidays;
        StartDayOfWeekIndex = defaults.StartDayOfWeek;
        TodayIndicatorType = defaults.TodayIndicatorType;
        TodayIndicatorColor = defaults.TodayIndicatorColor;
        CalendarSize = defaults.CalendarSize;
        FontName = defaults.FontName;
        FontBold = defaults.FontBold;
        FontItalic = defaults.FontItalic;
        FontSizeOffset = defaults.FontSizeOffset;
        WeekdayColor = defaults.WeekdayColor;
        SaturdayColor = defaults.SaturdayColor;
        SundayColor = defaults.SundayColor;
        HolidayColor = defaults.HolidayColor;
        FlashAlarmIcon = defaults.FlashAlarmIcon;
        Opacity = defaults.Opacity;
        ContentOpacity = defaults.ContentOpacity;
        CancelTransparencyOnHover = defaults.CancelTransparencyOnHover;
        BackgroundType = defaults.BackgroundType;
        BackgroundColor = defaults.BackgroundColor;
        BackgroundImagePath = defaults.BackgroundImagePath;
        BackgroundImageAutoResize = defaults.BackgroundImageAutoResize;
        BackgroundImageKeepAspectRatio = defaults.BackgroundImageKeepAspectRatio;
        ScheduleBgOpacity = defaults.ScheduleBgOpacity;
        // Selecting the automatic entry also relabels and re-sorts the options through the
        // SelectedLanguage setter.
        SelectedLanguage = LanguageOptions[0];
        // A final explicit invoke sends the fully reset snapshot, including the default window
        // position.
        _onSettingsChanged?.Invoke(ToSettings());
    }

    /// <summary>
    /// Assigned in the constructor to run ResetToDefaults.
    /// </summary>
    public System.Windows.Input.ICommand ResetCommand { get; }
}
