/*
 * Holds one selectable language. Code picks the language, CountryCode picks the flag through
 * FlagHelper, and Label raises change notification so it can be relabelled in place.
 */
using System.Windows.Media;
using PetitCalendar.Helpers;

namespace PetitCalendar.ViewModels;

/// <summary>言語の選択肢（Code: 言語、CountryCode: その国の祝日と国旗）</summary>
public class LanguageOption : ViewModelBase
{
    private string _label = "";
    public string Code { get; set; } = "";
    public string CountryCode { get; set; } = "";
    /// <summary>表示言語が変わると OptionViewModel.UpdateLocalizedLabels が付け直す</summary>
    public string Label { get => _label; set => SetProperty(ref _label, value); }
    public ImageSource? Flag => FlagHelper.GetFlag(CountryCode);
}
