/*
 * Maps a ScheduleType to a PNG icon packed in the application's Resources/Icons folder, for
 * binding to an image. Each type's bitmap is created on first use and then served from a static
 * cache.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using PetitCalendar.Models;

namespace PetitCalendar.Converters
{
    /// <summary>
    /// 予定の種別からPNGアイコンのImageSourceを返すコンバーター
    /// 生成した BitmapImage はキャッシュし、アプリ終了まで再利用する。
    /// </summary>
    public class ScheduleTypeToIconConverter : IValueConverter
    {
        /// <summary>
        /// The cache is static, so every converter instance shares it. It holds one bitmap per type
        /// and is never cleared.
        /// </summary>
        private static readonly Dictionary<ScheduleType, BitmapImage> _cache = new();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is ScheduleType type)
            {
                if (!_cache.TryGetValue(type, out var bitmap))
                {
                    // Unlisted enum values reuse the normal icon file, but they are cached under
                    // their own key.
                    string fileName = type switch
                    {
                        ScheduleType.Normal => "normal",
                        ScheduleType.Event => "event",
                        ScheduleType.Memorial => "memorial",
                        ScheduleType.Birthday => "birthday",
                        ScheduleType.Holiday => "holiday",
                        ScheduleType.NationalHoliday => "national",
                        _ => "normal"
                    };

                    bitmap = new BitmapImage(new Uri($"pack://application:,,,/Resources/Icons/{fileName}.png"));
                    _cache[type] = bitmap;
                }
                return bitmap;
            }
            // Non-ScheduleType input returns null (the null! only silences the nullable warning),
            // so no image is shown.
            return null!;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
