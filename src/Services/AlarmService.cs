/*
 * Polls the schedule list every ten seconds through a WPF dispatcher timer, decides whether each
 * alarm is due today, and raises AlarmTriggered in firing-time order. A per-schedule signature
 * made of the date and the alarm text keeps each occurrence from ringing twice, and signatures
 * from other days are purged at the first check of each new day. The same file holds a static
 * helper that DES-encrypts and decrypts UTF-8 strings to and from Base64, taking both key and IV
 * from one passphrase.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using PetitCalendar.Helpers;
using PetitCalendar.Models;

namespace PetitCalendar.Services
{
    public class AlarmService
    {
        private readonly ScheduleService _scheduleService;
        private readonly HolidayService _holidayService;
        private readonly DispatcherTimer _timer;
        public event Action<ScheduleItem, DateTime> AlarmTriggered;

        // Shared signature logic
        private static string MakeSignature(DateTime occurrence, string alarm)
        {
            // Only the date part and the raw alarm text are kept, so changing the alarm text, for
            // instance from 09:00 to 09:30, produces a new signature and lets the schedule ring
            // again that day.
            return $"{occurrence:yyyy-MM-dd}|{alarm}";
        }

        // key=scheduleId, value="yyyy-MM-dd|alarm" signature — independent of time equality
        private readonly Dictionary<string, string> _notified = new();

        // Cleanup date bookkeeping — ensures old-date entries are removed
        private DateTime _lastCleanupDate = DateTime.MinValue;

        public AlarmService(ScheduleService scheduleService, HolidayService holidayService)
        {
            _scheduleService = scheduleService;
            _holidayService = holidayService;

            // With a ten-second interval an alarm rings up to about ten seconds after its time,
            // and Tick runs on the dispatcher thread, as do the event handlers.
            _timer = new DispatcherTimer
            {
                Interval = TimeSpan.FromSeconds(10)
            };
            _timer.Tick += Timer_Tick;
        }

        public void Start()
        {
            _timer.Start();
        }

        public void Stop()
        {
            _timer.Stop();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            CheckAlarms();
        }

        /// <summary>
        /// Checks each schedule's alarm entries against the current time and fires at most one
        /// notification per (schedule, occurrence date)
        /// </summary>
        public void CheckAlarms()
        {
            // Reading the clock once lets every comparison in this pass use the same instant.
            var now = DateTime.Now;
            var today = now.Date;
            var pending = new List<(ScheduleItem Orig, DateTime Occurrence, DateTime FireAt)>();

            // Purge entries for previous days (prevent memory leak from recurring schedules)
            if (_lastCleanupDate != today)
            {
                // The keys are copied with ToList before removal, because removing from a
                // Dictionary while it is being enumerated throws; only signatures for today's date
                // survive.
                foreach (var key in _notified
                                     .Where(kv => !kv.Value.StartsWith($"{today:yyyy-MM-dd}|"))
                                     .Select(kv => kv.Key)
                                     .ToList())
                {
                    _notified.Remove(key);
                }
                _lastCleanupDate = today;
            }

            foreach (var sc in _scheduleService.GetAll())
            {
                if (string.IsNullOrEmpty(sc.Alarm)) continue;
                // Alarm text that cannot be parsed is skipped without any notice.
                if (!TimeFieldSpinner.TryParseTime(sc.Alarm, out int h, out int mm)) continue;

                DateTime occurrence;
                if (sc.Recurrence.Type == RecurrenceType.None)
                {
                    // A one-time schedule rings on its start date only, as recurring ones ring on today only
                    if (sc.StartDate == null || !DateTime.TryParse(sc.StartDate, out var d) || d.Date != today) continue;
                    occurrence = d.Date;
                }
                else
                {
                    // For recurring items, OccursOn decides whether today counts.
                    if (!_scheduleService.OccursOn(sc, today)) continue;
                    occurrence = today;
                }

                var fireAt = occurrence.AddHours(h).AddMinutes(mm);
                // There is no catch-up limit: an alarm set for 09:00 whose app starts at 11:00
                // still fires once, on the first tick.
                if (now < fireAt) continue;

                var fireSig = MakeSignature(occurrence, sc.Alarm!);
                if (_notified.TryGetValue(sc.Id, out var last) && last == fireSig) continue;

                // The signature is recorded before the live re-check, so an item skipped below
                // still counts as notified for this occurrence.
                _notified[sc.Id] = fireSig;
                pending.Add((sc, occurrence, fireAt));
            }

            // When several alarms are overdue, they are raised earliest first.
            foreach (var p in pending.OrderBy(x => x.FireAt))
            {
                // Re-check if the schedule was deleted, modified, or acknowledged since scheduled
                var live = _scheduleService.GetById(p.Orig.Id);
                // Compares the alarm text against the snapshot taken during the scan.
                if (live == null || live.Alarm != p.Orig.Alarm) continue;

                // Handlers receive the current item and the occurrence date at midnight.
                AlarmTriggered?.Invoke(live, p.Occurrence);
            }
        }
    }

    public static class ClassEncrypt
    {
        // Encrypt string with a key
        public static string EncryptString(string str, string key)
        {
            using var des = System.Security.Cryptography.DES.Create();

            // Key and IV are both sized from the same passphrase bytes to the DES length, so they
            // come out identical.
            byte[] keyBytes = System.Text.Encoding.UTF8.GetBytes(key);
            byte[] originalBytes = System.Text.Encoding.UTF8.GetBytes(str);

            des.Key = ResizeBytesArray(keyBytes, des.Key.Length);
            des.IV = ResizeBytesArray(keyBytes, des.IV.Length);

            using (var ms = new System.IO.MemoryStream())
            {
                using (var encryptor = des.CreateEncryptor())
                {
                    using (var cs = new System.Security.Cryptography.CryptoStream(ms, encryptor, System.Security.Cryptography.CryptoStreamMode.Write))
                    {
                        cs.Write(originalBytes, 0, originalBytes.Length);
                        // FlushFinalBlock writes the padded last block so that ms.ToArray holds
                        // the complete ciphertext.
                        cs.FlushFinalBlock();
                        return Convert.ToBase64String(ms.ToArray());
                    }
                }
            }
        }

        // Decrypt string with a key
        public static string DecryptString(string str, string key)
        {
            using var des = System.Security.Cryptography.DES.Create();

            byte[] keyBytes = System.Text.Encoding.UTF8.GetBytes(key);
            // Input that is not valid Base64 throws a FormatException here, before any decryption.
            byte[] encryptedBytes = Convert.FromBase64String(str);

            des.Key = ResizeBytesArray(keyBytes, des.Key.Length);
            des.IV = ResizeBytesArray(keyBytes, des.IV.Length);

            using (var ms = new System.IO.MemoryStream(encryptedBytes))
            {
                using (var decryptor = des.CreateDecryptor())
                {
                    using (var cs = new System.Security.Cryptography.CryptoStream(ms, decryptor, System.Security.Cryptography.CryptoStreamMode.Read))
                    {
                        using (var sr = new System.IO.StreamReader(cs, System.Text.Encoding.UTF8))
                        {
                            return sr.ReadToEnd();
                        }
                    }
                }
            }
        }

        // Resize an array
        static byte[] ResizeBytesArray(byte[] bytes, int newSize)
        {
            byte[] newBytes = new byte[newSize];

            // A shorter key is copied and zero-filled, so a 5-byte key gets 3 trailing zeros.
            if (bytes.Length <= newSize)
            {
                for (int i = 0; i < bytes.Length; i++)
                {
                    newBytes[i] = bytes[i];
                }
            }
            else
            {
                // A longer key is XOR-folded: byte i lands at position i mod newSize, so with 10
                // bytes and size 8, bytes 8 and 9 fold into positions 0 and 1.
                int j = 0;
                for (int i = 0; i < bytes.Length; i++)
                {
                    newBytes[j++] ^= bytes[i];
                    if (j >= newBytes.Length)
                    {
                        j = 0;
                    }
                }
            }

            return newBytes;
        }
    }
}
