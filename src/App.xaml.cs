/*
 * Starts the WPF app. It loads settings, applies the display language, creates the schedule,
 * holiday and settings services, shows the main window, and then starts an alarm service that
 * reports to that window. The window and the alarm service share the same ScheduleService and
 * HolidayService instances. The static IsStoreApp is computed once by asking the OS for the
 * process's package name.
 */
using System.Runtime.InteropServices;
using System.Windows;
using PetitCalendar.Helpers;
using PetitCalendar.Services;
using PetitCalendar.Views;

namespace PetitCalendar;

public partial class App : Application
{
    /// <summary>ストアアプリ（パッケージ）として動いているか。GetCurrentPackageFullName が無い Windows では false</summary>
    public static bool IsStoreApp { get; } = DetectStoreApp();

    public static LicenseService LicenseService { get; } = new();

    private AlarmService? _alarmService;

    // 設定・言語・サービスを用意してメインウィンドウを開き、アラームの監視を始める
    private void App_Startup(object sender, StartupEventArgs e)
    {
        var settingsService = new SettingsService();
        var settings = settingsService.Load();
        // The language is applied before the services and window are constructed, so
        // LocalizationHelper already uses the chosen culture while they are built.
        LocalizationHelper.SetLanguage(settings.Language);
        var scheduleService = new ScheduleService();
        var holidayService = new HolidayService(settings);

        var mainWindow = new MainWindow(scheduleService, holidayService, settingsService, settings);
        MainWindow = mainWindow;
        mainWindow.Show();

        _alarmService = new AlarmService(scheduleService, holidayService);
        // The handler is attached before Start, so the main window receives every alarm the
        // service raises.
        _alarmService.AlarmTriggered += mainWindow.OnAlarmTriggered;
        _alarmService.Start();
    }

    [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
    private static extern int GetCurrentPackageFullName(ref int packageFullNameLength, System.Text.StringBuilder? packageFullName);

    private static bool DetectStoreApp()
    {
        try
        {
            int length = 0;
            // APPMODEL_ERROR_NO_PACKAGE (15700) のときはパッケージではない
            return GetCurrentPackageFullName(ref length, null) != 15700;
        }
        catch (Exception e) when (e is EntryPointNotFoundException or DllNotFoundException)
        {
            // Older Windows versions lack this entry point, and the app is then treated as not
            // packaged.
            return false;
        }
    }
}
