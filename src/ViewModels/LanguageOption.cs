using System.Windows.Media;
using PetitCalendar.Helpers;

namespace PetitCalendar.ViewModels;

/// <summary>言語の選択肢（Code: 言語、CountryCode: その国の祝日と国旗）</summary>
public class LanguageOption
{
    public string Code { get; set; } = "";
    public string CountryCode { get; set; } = "";
    public string Label { get; set; } = "";
    public ImageSource? Flag => FlagHelper.GetFlag(CountryCode);
}
