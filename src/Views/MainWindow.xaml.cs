/*
 * Hosts the calendar window and links it to settings, alarms and the other windows. ApplySettings
 * pushes AppSettings onto size, fonts, background and menu text, then into the view model. An
 * alarm either shows a message box at once or queues while an icon flashes until clicked. One-time
 * alarms are then cleared through the schedule service. Settings are saved when options change,
 * when a holiday country is picked, and on close.
 */
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using PetitCalendar.Helpers;
using PetitCalendar.Models;
using PetitCalendar.Services;
using PetitCalendar.ViewModels;

namespace PetitCalendar.Views;

public partial class MainWindow : Window
{
    // CalendarSize（小・中・大）ごとの1日の大きさと文字の大きさ
    private static readonly double[] CellSizes = { 28, 36, 46 };
    /// <summary>
    /// Indexed with the same clamped CalendarSize as CellSizes, so both arrays need the same
    /// length.
    /// </summary>
    private static readonly double[] FontSizes = { 11, 13, 16 };

    private readonly ScheduleService _scheduleService;
    private readonly HolidayService _holidayService;
    private readonly SettingsService _settingsService;
    private readonly MainViewModel _viewModel;
    /// <summary>
    /// Alarms waiting for the flashing icon to be clicked, each with the message text built when it
    /// fired.
    /// </summary>
    private readonly List<(ScheduleItem Item, string Message)> _pendingAlarms = new();
    private readonly DispatcherTimer _flashTimer = new() { Interval = TimeSpan.FromMilliseconds(500) };
    private AppSettings _settings;

    public MainWindow(ScheduleService scheduleService, HolidayService holidayService, SettingsService settingsService, AppSettings settings)
    {
        InitializeComponent();
        _scheduleService = scheduleService;
        _holidayService = holidayService;
        _settingsService = settingsService;
        _settings = settings;
        DataContext = _viewModel = new MainViewModel(scheduleService, holidayService, settings);
        // Flips between 1.0 and 0.2 every 500 ms, so the icon blinks with a one-second period.
        _flashTimer.Tick += (_, _) => AlarmMark.Opacity = AlarmMark.Opacity > 0.5 ? 0.2 : 1.0;
        // The saved position is used only when both coordinates exist; otherwise the XAML startup
        // location stays.
        if (settings.WindowLeft is double left && settings.WindowTop is double top)
        {
            WindowStartupLocation = WindowStartupLocation.Manual;
            Left = left;
            Top = top;
        }
        ApplySettings();
    }

    /// <summary>設定を画面に反映する</summary>
    private void ApplySettings()
    {
        // Keeps an out-of-range CalendarSize inside the arrays; for example, 5 becomes 2, the
        // large size.
        var size = Math.Clamp(_settings.CalendarSize, 0, CellSizes.Length - 1);
        Topmost = _settings.AlwaysOnTop;
        ApplyOpacity(false);
        // An image background is used only when BackgroundType is 1 and the file exists; otherwise
        // BackgroundColor is parsed.
        Background = _settings.BackgroundType == 1 && File.Exists(_settings.BackgroundImagePath)
            ? new ImageBrush(new BitmapImage(new Uri(_settings.BackgroundImagePath)))
            {
                Stretch = !_settings.BackgroundImageAutoResize ? Stretch.None
                    : _settings.BackgroundImageKeepAspectRatio ? Stretch.UniformToFill : Stretch.Fill
            }
            : new SolidColorBrush((Color)ColorConverter.ConvertFromString(_settings.BackgroundColor));
        FontFamily = new FontFamily(_settings.FontName);
        FontWeight = _settings.FontBold ? FontWeights.Bold : FontWeights.Normal;
        FontStyle = _settings.FontItalic ? FontStyles.Italic : FontStyles.Normal;
        // For example, medium size 13 with offset -9 gives 4, which is raised to the floor of 6.
        FontSize = Math.Max(6, FontSizes[size] + _settings.FontSizeOffset);
        // Seven columns and six rows match the 42 cells the view model builds.
        WeekdayRow.Width = DaysGrid.Width = CellSizes[size] * 7;
        DaysGrid.Height = CellSizes[size] * 6;
        // Headers are set in code, so a language change shows after OnSettingsChanged.
        MenuScheduleList.Header = LocalizationHelper.GetString("MenuScheduleList");
        MenuOptions.Header = LocalizationHelper.GetString("MenuOptions");
        MenuExit.Header = LocalizationHelper.GetString("MenuExit");
        _viewModel.ApplySettings(_settings);
    }

    // マウスが乗っている間は不透明にできる
    private void ApplyOpacity(bool hover)
    {
        // Hover restores full opacity only when CancelTransparencyOnHover is on. Opacity applies
        // to the window, ContentOpacity to Root.
        var opaque = hover && _settings.CancelTransparencyOnHover;
        Opacity = opaque ? 1.0 : _settings.Opacity;
        Root.Opacity = opaque ? 1.0 : _settings.ContentOpacity;
    }

    public void RefreshCalendar() => _viewModel.Refresh();

    public void OnAlarmTriggered(ScheduleItem item, DateTime occurrence)
    {
        var message = LocalizationHelper.GetString("AlarmMessage",
            LocalizationHelper.GetString("DateFormatYMD", occurrence.Year, occurrence.Month, occurrence.Day), item.Alarm, item.Title);
        // Without flashing, the alarm is shown at once and acknowledged when the box closes.
        if (!_settings.FlashAlarmIcon)
        {
            MessageBox.Show(this, message, LocalizationHelper.GetString("AppTitle"), MessageBoxButton.OK, MessageBoxImage.Information);
            AcknowledgeAlarm(item);
            return;
        }
        _pendingAlarms.Add((item, message));
        _viewModel.IsAlarmFlashing = true;
        _flashTimer.Start();
    }

    private void AlarmMark_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        // Handled stops the click bubbling to Window_MouseLeftButtonDown, which would start a
        // drag.
        e.Handled = true;
        _flashTimer.Stop();
        _viewModel.IsAlarmFlashing = false;
        // Copied and cleared before the modal box, so the alarms shown are exactly the ones
        // acknowledged, even if OnAlarmTriggered runs while the box is open.
        var alarms = _pendingAlarms.ToList();
        _pendingAlarms.Clear();
        MessageBox.Show(this, string.Join("\n\n", alarms.Select(a => a.Message)), LocalizationHelper.GetString("AppTitle"), MessageBoxButton.OK, MessageBoxImage.Information);
        foreach (var (item, _) in alarms) AcknowledgeAlarm(item);
    }

    // 一度きりの予定のアラームは表示したら消す（旧版 FormAlarm の OK と同じ）。繰り返しの予定は残す
    private void AcknowledgeAlarm(ScheduleItem item)
    {
        var live = _scheduleService.GetById(item.Id);
        // Skips deleted items and recurring items. It also skips items whose alarm changed after
        // firing, so a newer alarm is not erased.
        if (live == null || live.Recurrence.Type != RecurrenceType.None || live.Alarm != item.Alarm) return;
        var acknowledged = live.Clone();
        acknowledged.Alarm = null;
        _scheduleService.Update(acknowledged);
        // Redraws the calendar so the cell tooltip drops the alarm time.
        RefreshCalendar();
    }

    /// <summary>予定編集ウィンドウを開く（scheduleId があればその予定を選ぶ）</summary>
    public ScheduleEditWindow OpenScheduleEdit(DateTime date, string? scheduleId = null)
    {
        var window = new ScheduleEditWindow(new ScheduleEditViewModel(_scheduleService, _holidayService, date), this);
        if (scheduleId != null) window.ViewModel.SelectScheduleById(scheduleId);
        window.Show();
        // The window is modeless; callers get it back to subscribe to ScheduleSaved.
        return window;
    }

    private void Day_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        // Only a double click opens the editor; single clicks fall through to window dragging.
        if (e.ClickCount != 2) return;
        e.Handled = true;
        OpenScheduleEdit(((DayCellViewModel)((FrameworkElement)sender).DataContext).Date);
    }

    private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        // DragMove needs the left button still down.
        if (e.ButtonState == MouseButtonState.Pressed) DragMove();
    }

    private void Window_MouseEnter(object sender, MouseEventArgs e) => ApplyOpacity(true);

    private void Window_MouseLeave(object sender, MouseEventArgs e) => ApplyOpacity(false);

    private void Window_LocationChanged(object? sender, EventArgs e)
    {
        // Updates only the in-memory settings; they reach disk on the next Save, at the latest in
        // Window_Closing.
        _settings.WindowLeft = Left;
        _settings.WindowTop = Top;
    }

    private void Window_Closing(object? sender, System.ComponentModel.CancelEventArgs e) => _settingsService.Save(_settings);

    private void MenuScheduleList_Click(object sender, RoutedEventArgs e)
    {
        var today = DateTime.Today;
        // The list always opens on today's month, not the month shown in the calendar.
        var viewModel = new ScheduleListViewModel(_scheduleService, _holidayService, today.Year, today.Month, _settings, _settingsService);
        new ScheduleListWindow(viewModel, _scheduleService, this).Show();
    }

    private void MenuOptions_Click(object sender, RoutedEventArgs e)
    {
        var viewModel = new OptionViewModel(_settings, _settingsService, OnSettingsChanged);
        new OptionsWindow(viewModel, _settingsService) { Owner = this }.ShowDialog();
    }

    // オプションの変更：保存して画面と祝日の国に反映する
    private void OnSettingsChanged(AppSettings settings)
    {
        // The holiday country belongs to ApplyHolidayCountry, so the value coming from the options
        // dialog is replaced with the current one.
        settings.SelectedHolidayCountry = _settings.SelectedHolidayCountry;
        _settings = settings;
        _settingsService.Save(settings);
        // Set before ApplySettings so the menu headers and view model text use the new language.
        LocalizationHelper.SetLanguage(settings.Language);
        _holidayService.ApplySettings(settings);
        ApplySettings();
    }

    /// <summary>祝日の国が変わったとき（予定一覧で選んだ国を設定に入れて保存する）</summary>
    public void ApplyHolidayCountry(string countryCode)
    {
        // Changes the shared settings object in place, then saves and updates the holiday service
        // before redrawing.
        _settings.SelectedHolidayCountry = countryCode;
        _settingsService.Save(_settings);
        _holidayService.ApplySettings(_settings);
        _viewModel.Refresh();
    }

    private void MenuExit_Click(object sender, RoutedEventArgs e) => Close();
}
