/*
 * Turns a localization key into a plain string once, when XAML loads, so later language changes do
 * not update that text.
 */
using System.Windows.Markup;
using PetitCalendar.Helpers;

namespace PetitCalendar.Views;

/// <summary>XAML の {v:Loc キー} を LocalizationHelper の文字列にする</summary>
public class LocExtension : MarkupExtension
{
    public LocExtension(string key) => Key = key;

    public string Key { get; set; }

    public override object ProvideValue(IServiceProvider serviceProvider) => LocalizationHelper.GetString(Key);
}
