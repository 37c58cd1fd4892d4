// Stand-in for Android.Text of Mono.Android (ITextWatcher, IEditable, ISpanned, IInputFilter, InputTypes, TextUtils, event args), written from the app's callers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.Runtime;
using Java.Lang;

namespace Android.Text
{
    [Flags]
    public enum InputTypes
    {
        Null = 0,
        ClassText = 1, ClassNumber = 2, ClassPhone = 3, ClassDatetime = 4,
        TextFlagCapCharacters = 4096, TextFlagCapWords = 8192, TextFlagCapSentences = 16384, TextFlagAutoCorrect = 32768,
        TextFlagAutoComplete = 65536, TextFlagMultiLine = 131072, TextFlagImeMultiLine = 262144, TextFlagNoSuggestions = 524288,
        TextVariationUri = 16, TextVariationEmailAddress = 32, TextVariationEmailSubject = 48, TextVariationShortMessage = 64,
        TextVariationLongMessage = 80, TextVariationPersonName = 96, TextVariationPostalAddress = 112, TextVariationPassword = 128,
        TextVariationVisiblePassword = 144, TextVariationWebEditText = 160, TextVariationWebPassword = 224, TextVariationFilter = 176, TextVariationPhonetic = 192,
        NumberFlagSigned = 4096, NumberFlagDecimal = 8192, NumberVariationPassword = 16,
        DatetimeVariationDate = 16, DatetimeVariationTime = 32,
    }

    public interface ISpanned : ICharSequence
    {
        Java.Lang.Object[] GetSpans(int start, int end, Java.Lang.Class type);
        int GetSpanStart(Java.Lang.Object tag);
        int GetSpanEnd(Java.Lang.Object tag);
    }

    public interface ISpannable : ISpanned
    {
        void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags);
        void RemoveSpan(Java.Lang.Object what);
    }

    public interface IEditable : ISpannable
    {
        IEditable Append(ICharSequence text);
        IEditable Append(string text);
        IEditable Insert(int where, ICharSequence text);
        IEditable Replace(int st, int en, ICharSequence text);
        IEditable Delete(int st, int en);
        void Clear();
        IInputFilter[] GetFilters();
        void SetFilters(IInputFilter[] filters);
    }

    [Flags]
    public enum SpanTypes
    {
        InclusiveExclusive = 17, InclusiveInclusive = 18, ExclusiveExclusive = 33, ExclusiveInclusive = 34, Paragraph = 51,
    }

    /// <summary>Plain text with spans kept as a list; equal by text.</summary>
    public class SpannableString : Java.Lang.Object, ISpannable
    {
        protected readonly StringBuilder text;
        protected readonly List<(Java.Lang.Object What, int Start, int End)> spans = new List<(Java.Lang.Object, int, int)>();

        public SpannableString(string source) { text = new StringBuilder(source ?? string.Empty); }
        public SpannableString(ICharSequence source)
        {
            text = new StringBuilder(source?.ToString() ?? string.Empty);
            if (source is SpannableString s) spans.AddRange(s.spans);
        }

        public static SpannableString ValueOf(ICharSequence source) => new SpannableString(source);
        public int Length() => text.Length;
        public char CharAt(int index) => text[index];
        /// <summary>
        /// Returns a plain string without spans; Android's SpannableString keeps the spans inside
        /// the range.
        /// </summary>
        public ICharSequence SubSequenceFormatted(int start, int end) => new Java.Lang.String(text.ToString(start, end - start));
        /// <summary>
        /// The flags are ignored and the range is not checked, whereas Android throws on a range
        /// outside the text.
        /// </summary>
        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags) { RemoveSpan(what); spans.Add((what, start, end)); }
        public void RemoveSpan(Java.Lang.Object what) => spans.RemoveAll(s => s.What == what);
        public Java.Lang.Object[] GetSpans(int start, int end, Java.Lang.Class type) =>
            spans.Where(s => s.Start < end && s.End > start && (type == null || type.Type.IsInstanceOfType(s.What))).Select(s => s.What).ToArray();
        /// <summary>
        /// A tag that was never set gives 0 here and in GetSpanEnd, where Android gives -1.
        /// </summary>
        public int GetSpanStart(Java.Lang.Object tag) => spans.FirstOrDefault(s => s.What == tag).Start;
        public int GetSpanEnd(Java.Lang.Object tag) => spans.FirstOrDefault(s => s.What == tag).End;
        public override string ToString() => text.ToString();
        /// <summary>
        /// Android's spanned strings also require equal spans.
        /// </summary>
        public override bool Equals(object obj) => obj is ICharSequence c && c.ToString() == ToString();
        public override int GetHashCode() => ToString().GetHashCode();
        public IEnumerator<char> GetEnumerator() => ToString().GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class SpannableStringBuilder : SpannableString, IEditable
    {
        IInputFilter[] filters = new IInputFilter[0];
        public SpannableStringBuilder() : base(string.Empty) { }
        public SpannableStringBuilder(string text) : base(text) { }
        public SpannableStringBuilder(ICharSequence text) : base(text) { }

        public IEditable Append(ICharSequence t) => Replace(text.Length, text.Length, t);
        public IEditable Append(string t) => Replace(text.Length, text.Length, new Java.Lang.String(t));
        public SpannableStringBuilder Append(string t, Java.Lang.Object what, SpanTypes flags)
        {
            var start = text.Length;
            Append(t);
            SetSpan(what, start, text.Length, flags);
            return this;
        }
        public IEditable Insert(int where, ICharSequence t) => Replace(where, where, t);
        public IEditable Delete(int st, int en) => Replace(st, en, new Java.Lang.String(string.Empty));
        public void Clear() { text.Clear(); spans.Clear(); }
        public IInputFilter[] GetFilters() => filters;
        public void SetFilters(IInputFilter[] value) { filters = value ?? new IInputFilter[0]; }

        /// <summary>
        /// Spans keep their old offsets after an edit here; Android's SpannableStringBuilder moves
        /// or removes them around the replaced range.
        /// </summary>
        public IEditable Replace(int st, int en, ICharSequence t)
        {
            ICharSequence source = t ?? new Java.Lang.String(string.Empty);
            foreach (var f in filters)
            {
                var r = f.FilterFormatted(source, 0, source.Length(), this, st, en);
                if (r != null) source = r;
            }
            text.Remove(st, en - st);
            text.Insert(st, source.ToString());
            return this;
        }
    }

    public interface IInputFilter : IJavaObject
    {
        ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend);
    }

    public class InputFilterLengthFilter : Java.Lang.Object, IInputFilter
    {
        public InputFilterLengthFilter(int max) { Max = max; }
        public int Max { get; }
        public ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
        {
            var keep = Max - (dest.Length() - (dend - dstart));
            if (keep <= 0) return new Java.Lang.String(string.Empty);
            if (keep >= end - start) return null;
            // A cut that splits a surrogate pair is not moved back here, unlike Android's
            // LengthFilter.
            return source.SubSequenceFormatted(start, start + keep);
        }
    }

    public interface ITextWatcher : IJavaObject
    {
        void AfterTextChanged(IEditable s);
        void BeforeTextChanged(ICharSequence s, int start, int count, int after);
        void OnTextChanged(ICharSequence s, int start, int before, int count);
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(IEnumerable<char> text, int start, int before, int after)
        {
            Text = text; Start = start; BeforeCount = before; AfterCount = after;
        }
        public IEnumerable<char> Text { get; }
        public int Start { get; }
        public int BeforeCount { get; }
        public int AfterCount { get; }
    }

    public class AfterTextChangedEventArgs : EventArgs
    {
        public AfterTextChangedEventArgs(IEditable editable) { Editable = editable; }
        public IEditable Editable { get; }
    }
}
