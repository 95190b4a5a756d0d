using System.Runtime.InteropServices;
using System.Windows;
using PetitCalendar.Services;

namespace PetitCalendar;

public partial class App : Application
{
    /// <summary>ストアアプリ（パッケージ）として動いているか。GetCurrentPackageFullName が無い Windows では false</summary>
    public static bool IsStoreApp { get; } = DetectStoreApp();

    public static LicenseService LicenseService { get; } = new();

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
            return false;
        }
    }
}
