// Stand-in for Android.Widget.TextView / EditText / Button of Mono.Android: text is kept, input filters run on every change
// (setText's against an empty dest), and TextChanged/AfterTextChanged are raised as on a device.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Java.Lang;

namespace Android.Widget
{
    public class TextView : View
    {
        readonly SpannableStringBuilder editable = new SpannableStringBuilder();
        readonly List<ITextWatcher> watchers = new List<ITextWatcher>();
        string hint;

        public TextView(Context context) : base(context) { }
        public TextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected TextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<TextChangedEventArgs> BeforeTextChanged;
        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;
        public event EventHandler<EditorActionEventArgs> EditorAction;

        public virtual string Text
        {
            get => editable.ToString();
            set => ReplaceText(0, editable.Length(), value ?? string.Empty, true, true);
        }

        public virtual ICharSequence TextFormatted
        {
            get => editable;
            set => Text = value?.ToString();
        }

        public IEditable EditableText => editable;
        public IEditable Editable => editable;

        public void SetText(string text, BufferType type) => Text = text;
        public void SetText(ICharSequence text, BufferType type) => Text = text?.ToString();
        public void SetText(int resid) => Text = Context.GetString(resid);
        public void SetText(char[] text, int start, int len) => Text = new string(text, start, len);
        public void SetText(ICharSequence text) => Text = text?.ToString();
        public void SetText(string text) => Text = text;
        public void Append(string text) => ReplaceText(editable.Length(), editable.Length(), text ?? string.Empty, true);
        public void Append(ICharSequence text) => Append(text?.ToString());
        public int Length() => editable.Length();

        public int SelectionStart { get; protected set; }
        public int SelectionEnd { get; protected set; }

        /// <summary>
        /// Replaces text[start, end) with value: filters run, then the watchers and events are told. Text set by code
        /// (setText) is filtered against an empty dest (0, 0), as Android does; an edit against the text it changes.
        /// </summary>
        protected void ReplaceText(int start, int end, string value, bool moveCursorToEnd, bool setText = false)
        {
            var before = editable.ToString();
            var filtered = (ICharSequence)new Java.Lang.String(value);
            foreach (var f in editable.GetFilters())
            {
                var r = setText ? f.FilterFormatted(filtered, 0, filtered.Length(), new SpannableStringBuilder(), 0, 0)
                                : f.FilterFormatted(filtered, 0, filtered.Length(), editable, start, end);
                if (r != null) filtered = r;
            }
            var inserted = filtered.ToString();
            var oldCount = end - start;
            BeforeTextChanged?.Invoke(this, new TextChangedEventArgs(before, start, oldCount, inserted.Length));
            foreach (var w in watchers.ToArray()) w.BeforeTextChanged(new Java.Lang.String(before), start, oldCount, inserted.Length);
            var saved = editable.GetFilters();
            editable.SetFilters(null);
            editable.Replace(start, end, new Java.Lang.String(inserted));
            editable.SetFilters(saved);
            SelectionStart = SelectionEnd = moveCursorToEnd ? editable.Length() : start + inserted.Length;
            var now = editable.ToString();
            TextChanged?.Invoke(this, new TextChangedEventArgs(now, start, oldCount, inserted.Length));
            foreach (var w in watchers.ToArray()) w.OnTextChanged(new Java.Lang.String(now), start, oldCount, inserted.Length);
            AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs(editable));
            foreach (var w in watchers.ToArray()) w.AfterTextChanged(editable);
            OnTextChanged(new Java.Lang.String(now), start, oldCount, inserted.Length);
        }

        protected virtual void OnTextChanged(ICharSequence text, int start, int lengthBefore, int lengthAfter) { }

        public void AddTextChangedListener(ITextWatcher watcher) { if (watcher != null) watchers.Add(watcher); }

        public virtual IInputFilter[] GetFilters() => editable.GetFilters();
        public virtual void SetFilters(IInputFilter[] filters) => editable.SetFilters(filters);

        public virtual string Hint { get => hint; set => hint = value; }
        public void SetHint(int resid) => Hint = Context.GetString(resid);

        public virtual string Error { get; set; }
        public void SetError(string error, Drawable icon) => Error = error;
        public void SetError(ICharSequence error, Drawable icon) => Error = error?.ToString();

        InputTypes inputType = InputTypes.ClassText;

        /// <summary>As on a device, a password variation shows the text as dots (TransformationMethod).</summary>
        public virtual InputTypes InputType
        {
            get => inputType;
            set
            {
                inputType = value;
                var variation = (int)value & 0xff0;
                var isClass = (int)value & 0xf;
                var password = isClass == (int)InputTypes.ClassText && (variation == (int)InputTypes.TextVariationPassword || variation == (int)InputTypes.TextVariationWebPassword) ||
                               isClass == (int)InputTypes.ClassNumber && variation == (int)InputTypes.NumberVariationPassword;
                TransformationMethod = password ? Android.Text.Method.PasswordTransformationMethod.Instance : null;
            }
        }
        public virtual ImeAction ImeOptions { get; set; }
        public virtual GravityFlags Gravity { get; set; }
        public int CurrentTextColor { get; private set; } = unchecked((int)0xFF000000);
        public ColorStateList TextColors { get; private set; }
        public void SetTextColor(Color color) { CurrentTextColor = color.ToArgb(); TextColors = ColorStateList.ValueOf(color); }
        /// <summary>
        /// A null list keeps the current color here. Android throws a NullPointerException for it.
        /// </summary>
        public void SetTextColor(ColorStateList colors) { TextColors = colors; CurrentTextColor = colors?.DefaultColor ?? CurrentTextColor; }
        public virtual int MaxLines { get; set; } = int.MaxValue;
        public void SetMaxLines(int maxLines) => MaxLines = maxLines;
        public void SetSingleLine() { MaxLines = 1; }
        /// <summary>
        /// False leaves MaxLines as it was. Android's setSingleLine(false) lifts the line limit
        /// again.
        /// </summary>
        public void SetSingleLine(bool singleLine) { if (singleLine) MaxLines = 1; }
        /// <summary>
        /// Does nothing here. Android's setHorizontallyScrolling decides whether text may be wider
        /// than the view and scroll sideways.
        /// </summary>
        public void SetHorizontallyScrolling(bool whether) { }
        public Android.Text.Method.ITransformationMethod TransformationMethod { get; set; }
        public void SetCompoundDrawablesWithIntrinsicBounds(int left, int top, int right, int bottom) { CompoundDrawables = new[] { left, top, right, bottom }; }
        /// <summary>
        /// Every argument is ignored and CompoundDrawables keeps its old ids. Android's TextView
        /// shows the given drawables around the text.
        /// </summary>
        public void SetCompoundDrawablesWithIntrinsicBounds(Drawable left, Drawable top, Drawable right, Drawable bottom) { }
        public int[] CompoundDrawables { get; private set; } = new int[4];
        /// <summary>Host-facing: the links Linkify found in the text.</summary>
        public System.Collections.Generic.IList<string> Links { get; set; } = new System.Collections.Generic.List<string>();

        /// <summary>Host-facing: the keyboard's action key (done/next/go …): raises EditorAction.</summary>
        public bool OnEditorAction(ImeAction actionCode)
        {
            var handler = EditorAction;
            // With no handler this only returns false, and a handler only gets the event. When
            // nothing handles the action, Android's TextView moves focus on Next and hides the
            // keyboard on Done.
            if (handler == null) return false;
            var e = new EditorActionEventArgs(true, actionCode, null);
            handler(this, e);
            return e.Handled;
        }

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled, ImeAction actionId, KeyEvent e) { Handled = handled; ActionId = actionId; Event = e; }
            public bool Handled { get; set; }
            public ImeAction ActionId { get; }
            public KeyEvent Event { get; }
        }

        public enum BufferType { Normal = 0, Spannable = 1, Editable = 2 }

        public interface IOnEditorActionListener : IJavaObject
        {
            bool OnEditorAction(TextView v, ImeAction actionId, KeyEvent e);
        }

        public override void ApplyAttributes(XmlAttributeSet attrs)
        {
            base.ApplyAttributes(attrs);
            var text = attrs.Android("text");
            if (text != null) Text = ResourceTable.ResolveText(text);
            var hintText = attrs.Android("hint");
            if (hintText != null) Hint = ResourceTable.ResolveText(hintText);
            var maxLength = attrs.Android("maxLength");
            if (maxLength != null && int.TryParse(maxLength, out var max)) SetFilters(new IInputFilter[] { new InputFilterLengthFilter(max) });
            var inputType = attrs.Android("inputType");
            if (inputType != null) InputType = ParseInputType(inputType);
            var singleLine = attrs.Bool("singleLine");
            if (singleLine == true) MaxLines = 1;
            var maxLines = attrs.Android("maxLines");
            if (maxLines != null && int.TryParse(maxLines, out var ml)) MaxLines = ml;
            var textColor = attrs.Android("textColor");
            if (textColor != null && textColor.StartsWith("#")) SetTextColor(Color.ParseColor(textColor));
            else if (textColor != null && textColor.StartsWith("@color/")) { try { SetTextColor(Resources.GetColor(ResourceTable.ResolveReference(textColor))); } catch (Resources.NotFoundException) { } }
            var ime = attrs.Android("imeOptions");
            if (ime != null && Enum.TryParse<ImeAction>(ime.Replace("action", ""), true, out var action)) ImeOptions = action;
        }

        static InputTypes ParseInputType(string value)
        {
            var result = InputTypes.Null;
            foreach (var part in value.Split('|'))
            {
                switch (part.Trim())
                {
                    case "text": result |= InputTypes.ClassText; break;
                    case "number": result |= InputTypes.ClassNumber; break;
                    case "numberDecimal": result |= InputTypes.ClassNumber | InputTypes.NumberFlagDecimal; break;
                    case "numberSigned": result |= InputTypes.ClassNumber | InputTypes.NumberFlagSigned; break;
                    case "phone": result |= InputTypes.ClassPhone; break;
                    case "textPassword": result |= InputTypes.ClassText | InputTypes.TextVariationPassword; break;
                    case "numberPassword": result |= InputTypes.ClassNumber | InputTypes.NumberVariationPassword; break;
                    case "textEmailAddress": result |= InputTypes.ClassText | InputTypes.TextVariationEmailAddress; break;
                    case "textMultiLine": result |= InputTypes.ClassText | InputTypes.TextFlagMultiLine; break;
                    case "textCapCharacters": result |= InputTypes.ClassText | InputTypes.TextFlagCapCharacters; break;
                    case "textCapWords": result |= InputTypes.ClassText | InputTypes.TextFlagCapWords; break;
                    case "textCapSentences": result |= InputTypes.ClassText | InputTypes.TextFlagCapSentences; break;
                    case "textUri": result |= InputTypes.ClassText | InputTypes.TextVariationUri; break;
                    case "date": result |= InputTypes.ClassDatetime | InputTypes.DatetimeVariationDate; break;
                    case "time": result |= InputTypes.ClassDatetime | InputTypes.DatetimeVariationTime; break;
                    case "datetime": result |= InputTypes.ClassDatetime; break;
                    case "none": break;
                }
            }
            return result;
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { Focusable = true; }
        public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { Focusable = true; }
        public EditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { Focusable = true; }
        protected EditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        /// <summary>
        /// Out-of-range indices are clamped into 0..Length here. Android's EditText throws
        /// IndexOutOfBoundsException for them.
        /// </summary>
        public void SetSelection(int index) { SelectionStart = SelectionEnd = Math.Max(0, Math.Min(index, Length())); }
        /// <summary>
        /// Neither bound is checked or clamped, unlike Android, which throws
        /// IndexOutOfBoundsException. Type then passes these values straight to ReplaceText.
        /// </summary>
        public void SetSelection(int start, int stop) { SelectionStart = start; SelectionEnd = stop; }
        public void SelectAll() { SelectionStart = 0; SelectionEnd = Length(); }

        /// <summary>Host-facing: types text as a keyboard does, one character at a time at the cursor (filters see each keystroke).</summary>
        public void Type(string text)
        {
            RequestFocus();
            Android.Views.InputMethods.InputMethodManager.KeyboardShown = true;
            foreach (var c in text)
            {
                var start = Math.Min(SelectionStart, SelectionEnd);
                var end = Math.Max(SelectionStart, SelectionEnd);
                ReplaceText(start, end, c.ToString(), false);
            }
        }

        /// <summary>Host-facing: clears the field as the user would (select all, delete).</summary>
        public void ClearTyped()
        {
            if (Length() > 0) ReplaceText(0, Length(), string.Empty, false);
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { Clickable = true; }
        public Button(Context context, IAttributeSet attrs) : base(context, attrs) { Clickable = true; }
        public Button(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { Clickable = true; }
        protected Button(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }
}

namespace Android.Text.Method
{
    public interface ITransformationMethod : Android.Runtime.IJavaObject { }

    /// <summary>Shows a field's text as dots (a password input type sets it).</summary>
    public class PasswordTransformationMethod : Java.Lang.Object, ITransformationMethod
    {
        public static PasswordTransformationMethod Instance { get; } = new PasswordTransformationMethod();
    }
}

namespace Android.Content.Res
{
    public class AssetManager : Java.Lang.Object
    {
        /// <summary>
        /// Assets are read from disk, from an Assets folder beside ResourceTable.ResourcesDir, not
        /// from the app package as on Android. A missing file throws from File.OpenRead.
        /// </summary>
        public System.IO.Stream Open(string fileName)
        {
            var dir = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(ResourceTable.ResourcesDir ?? "."), "Assets");
            return System.IO.File.OpenRead(System.IO.Path.Combine(dir, fileName));
        }
        public string[] List(string path)
        {
            var dir = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(ResourceTable.ResourcesDir ?? "."), "Assets", path);
            return System.IO.Directory.Exists(dir) ? System.Array.ConvertAll(System.IO.Directory.GetFileSystemEntries(dir), System.IO.Path.GetFileName) : new string[0];
        }
    }
}
