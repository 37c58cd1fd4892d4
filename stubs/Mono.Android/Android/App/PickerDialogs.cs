// Stand-in for Android.App.DatePickerDialog / TimePickerDialog and Android.Widget.DatePicker / TimePicker of Mono.Android:
// the device answers them ("date YYYY-MM-DD", "time HH:MM") through AnswerDate/AnswerTime.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace Android.App
{
    public class DatePickerDialog : AlertDialog
    {
        readonly EventHandler<DateSetEventArgs> handler;
        readonly IOnDateSetListener listener;

        public DatePickerDialog(Context context, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth) : base(context)
        {
            handler = callBack;
            Init(year, monthOfYear, dayOfMonth);
        }

        public DatePickerDialog(Context context, IOnDateSetListener listener, int year, int month, int dayOfMonth) : base(context)
        {
            this.listener = listener;
            Init(year, month, dayOfMonth);
        }

        /// <summary>
        /// The theme id is dropped here; Android styles the dialog with it.
        /// </summary>
        public DatePickerDialog(Context context, int themeResId, IOnDateSetListener listener, int year, int monthOfYear, int dayOfMonth) : this(context, listener, year, monthOfYear, dayOfMonth) { }

        void Init(int year, int month, int day)
        {
            DatePicker = new DatePicker(Context);
            DatePicker.UpdateDate(year, month, day);
            SetButton(DialogButtons.Positive, Context.GetString(global::Android.Resource.String.Ok), (s, e) => Deliver());
            SetButton(DialogButtons.Negative, Context.GetString(global::Android.Resource.String.Cancel), (s, e) => Cancel());
        }

        public DatePicker DatePicker { get; private set; }

        public void UpdateDate(int year, int month, int dayOfMonth) => DatePicker.UpdateDate(year, month, dayOfMonth);

        void Deliver()
        {
            var d = DatePicker;
            handler?.Invoke(this, new DateSetEventArgs(d, d.Year, d.Month, d.DayOfMonth));
            listener?.OnDateSet(d, d.Year, d.Month, d.DayOfMonth);
        }

        /// <summary>Host-facing: the user picks this date and presses OK (outside MinDate/MaxDate the picker keeps the nearest allowed day).</summary>
        public void AnswerDate(DateTime date)
        {
            AndroidHost.Run(() =>
            {
                DatePicker.UpdateDate(date.Year, date.Month - 1, date.Day);
                PressButton(DialogButtons.Positive);
            });
        }

        public override System.Collections.Generic.IEnumerable<string> DescribeLines()
        {
            foreach (var l in base.DescribeLines()) yield return l;
            yield return "date: " + DatePicker.DateTime.ToString("yyyy-MM-dd");
        }

        public interface IOnDateSetListener : IJavaObject
        {
            void OnDateSet(DatePicker view, int year, int month, int dayOfMonth);
        }

        public class DateSetEventArgs : EventArgs
        {
            public DateSetEventArgs(DatePicker view, int year, int monthOfYear, int dayOfMonth)
            {
                View = view; Year = year; MonthOfYear = monthOfYear; DayOfMonth = dayOfMonth;
            }
            public DatePicker View { get; }
            public int Year { get; }
            public int MonthOfYear { get; }
            public int DayOfMonth { get; }
            public DateTime Date => new DateTime(Year, MonthOfYear + 1, DayOfMonth);
        }
    }

    public class TimePickerDialog : AlertDialog
    {
        readonly EventHandler<TimeSetEventArgs> handler;
        readonly IOnTimeSetListener listener;

        public TimePickerDialog(Context context, EventHandler<TimeSetEventArgs> callBack, int hourOfDay, int minute, bool is24HourView) : base(context)
        {
            handler = callBack;
            Init(hourOfDay, minute, is24HourView);
        }

        public TimePickerDialog(Context context, IOnTimeSetListener listener, int hourOfDay, int minute, bool is24HourView) : base(context)
        {
            this.listener = listener;
            Init(hourOfDay, minute, is24HourView);
        }

        /// <summary>
        /// The theme id is dropped here; Android styles the dialog with it.
        /// </summary>
        public TimePickerDialog(Context context, int themeResId, IOnTimeSetListener listener, int hourOfDay, int minute, bool is24HourView) : this(context, listener, hourOfDay, minute, is24HourView) { }

        void Init(int hour, int minute, bool is24)
        {
            TimePicker = new TimePicker(Context) { Hour = hour, Minute = minute };
            TimePicker.SetIs24HourView(Java.Lang.Boolean.ValueOf(is24));
            SetButton(DialogButtons.Positive, Context.GetString(global::Android.Resource.String.Ok), (s, e) => Deliver());
            SetButton(DialogButtons.Negative, Context.GetString(global::Android.Resource.String.Cancel), (s, e) => Cancel());
        }

        /// <summary>Host-facing: the picker inside the dialog.</summary>
        public TimePicker TimePicker { get; private set; }

        public void UpdateTime(int hourOfDay, int minuteOfHour) { TimePicker.Hour = hourOfDay; TimePicker.Minute = minuteOfHour; }

        void Deliver()
        {
            handler?.Invoke(this, new TimeSetEventArgs(TimePicker, TimePicker.Hour, TimePicker.Minute));
            listener?.OnTimeSet(TimePicker, TimePicker.Hour, TimePicker.Minute);
        }

        /// <summary>Host-facing: the user sets this time and presses OK.</summary>
        public void AnswerTime(int hourOfDay, int minute)
        {
            AndroidHost.Run(() =>
            {
                UpdateTime(hourOfDay, minute);
                PressButton(DialogButtons.Positive);
            });
        }

        public override System.Collections.Generic.IEnumerable<string> DescribeLines()
        {
            foreach (var l in base.DescribeLines()) yield return l;
            yield return "time: " + TimePicker.Hour.ToString("00") + ":" + TimePicker.Minute.ToString("00");
        }

        public interface IOnTimeSetListener : IJavaObject
        {
            void OnTimeSet(TimePicker view, int hourOfDay, int minute);
        }

        public class TimeSetEventArgs : EventArgs
        {
            public TimeSetEventArgs(TimePicker view, int hourOfDay, int minute) { View = view; HourOfDay = hourOfDay; Minute = minute; }
            public TimePicker View { get; }
            public int HourOfDay { get; }
            public int Minute { get; }
        }
    }
}

namespace Android.Widget
{
    public class DatePicker : FrameLayout
    {
        DateTime date = DateTime.Today;

        public DatePicker(Context context) : base(context) { }
        public DatePicker(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected DatePicker(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<DateChangedEventArgs> DateChanged;

        /// <summary>Milliseconds since the epoch (local midnight), as on a device; 0 = no limit.</summary>
        public long MinDate { get; set; }
        public long MaxDate { get; set; }
        public int Year => date.Year;
        /// <summary>Month 0–11.</summary>
        public int Month => date.Month - 1;
        public int DayOfMonth => date.Day;
        public DateTime DateTime => date;

        public void UpdateDate(int year, int month, int dayOfMonth)
        {
            var d = new DateTime(year, month + 1, dayOfMonth);
            // Android starts MinDate at 1 January 1900 and MaxDate at 31 December 2100, and a 0
            // there is the 1970 epoch, not the lack of a limit as in this stub.
            if (MinDate != 0) { var min = DateTimeOffset.FromUnixTimeMilliseconds(MinDate).LocalDateTime.Date; if (d < min) d = min; }
            if (MaxDate != 0) { var max = DateTimeOffset.FromUnixTimeMilliseconds(MaxDate).LocalDateTime.Date; if (d > max) d = max; }
            if (d == date) return;
            date = d;
            DateChanged?.Invoke(this, new DateChangedEventArgs(Year, Month, DayOfMonth));
        }

        public void Init(int year, int monthOfYear, int dayOfMonth, IOnDateChangedListener onDateChangedListener)
        {
            UpdateDate(year, monthOfYear, dayOfMonth);
            // Each call adds the listener beside earlier ones, and a null leaves them in place.
            // Android keeps only the latest listener, so a null there removes it.
            if (onDateChangedListener != null) DateChanged += (s, e) => onDateChangedListener.OnDateChanged(this, e.Year, e.MonthOfYear, e.DayOfMonth);
        }

        public interface IOnDateChangedListener : IJavaObject
        {
            void OnDateChanged(DatePicker view, int year, int monthOfYear, int dayOfMonth);
        }

        public class DateChangedEventArgs : EventArgs
        {
            public DateChangedEventArgs(int year, int monthOfYear, int dayOfMonth) { Year = year; MonthOfYear = monthOfYear; DayOfMonth = dayOfMonth; }
            public int Year { get; }
            public int MonthOfYear { get; }
            public int DayOfMonth { get; }
        }
    }

    public class TimePicker : FrameLayout
    {
        int hour, minute;
        public TimePicker(Context context) : base(context) { }
        public TimePicker(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected TimePicker(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<TimeChangedEventArgs> TimeChanged;

        public int Hour { get => hour; set { hour = value; TimeChanged?.Invoke(this, new TimeChangedEventArgs(hour, minute)); } }
        public int Minute { get => minute; set { minute = value; TimeChanged?.Invoke(this, new TimeChangedEventArgs(hour, minute)); } }
        public bool Is24HourView { get; private set; }
        public void SetIs24HourView(Java.Lang.Boolean is24HourView) => Is24HourView = is24HourView.BooleanValue();

        public class TimeChangedEventArgs : EventArgs
        {
            public TimeChangedEventArgs(int hourOfDay, int minute) { HourOfDay = hourOfDay; Minute = minute; }
            public int HourOfDay { get; }
            public int Minute { get; }
        }
    }
}
