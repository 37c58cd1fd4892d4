/*
 * Composite form input: a RelativeLayout that inflates a labelled text field, an image button and
 * a view stub into itself. It keeps its settings in fields and pushes them onto those child views
 * through the Rebuild methods. Construction runs in a fixed order: inflate, read XML attributes,
 * find views, wire listeners, rebuild, because each step needs the one before. Text is the trimmed
 * visible text, while Value is a separate string kept in the edit text's Tag. Validation goes
 * through IsInvalid, ShowError and HideError. All state is saved in one Bundle of the view's own,
 * and per-child state dispatch is suppressed.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

namespace CALBETOR.Mobile.FL.Android.Views.Common
{
    public class FormFieldEditText : RelativeLayout, ITextWatcher, AbstractViews.IValidateable, AbstractViews.IFormField
    {
        #region Views

        /// <summary>
        /// Child views looked up by FindViews. The Rebuild methods and event handlers assume these
        /// were found and are non-null.
        /// </summary>
        protected FormFieldTextInputLayout _textInputLayout;

        protected TextInputEditText _editText;

        protected AppCompatImageButton _imageButton;

        protected ViewStub _viewStub;

        #endregion

        #region Fields

        /// <summary>
        /// Maximum text length, read only from XML; zero or less means no length filter is
        /// installed.
        /// </summary>
        protected int _maxLength = 0;

        /// <summary>
        /// When true the field behaves like a button: the edit text cannot take focus and taps are
        /// forwarded to this view's click listener.
        /// </summary>
        protected bool _isClickable = false;

        protected bool _isRequired = false;

        /// <summary>
        /// Whether the error message is on screen. It is saved and restored so a shown error
        /// reappears after recreation.
        /// </summary>
        protected bool _isDisplayingError = false;

        protected bool _isEnabled = true;

        protected bool _isVisible = true;

        /// <summary>
        /// Message used by ShowError; storing it alone displays nothing.
        /// </summary>
        protected string _errorText;

        /// <summary>
        /// Hint as given, without the required marker that RebuildHint appends.
        /// </summary>
        protected string _hintText;

        protected string _fieldTag;

        /// <summary>
        /// Value treated as the field's default; IsUserDefault and IsUnsubmitted compare Value
        /// against it.
        /// </summary>
        protected string _userDefault;

        #endregion

        #region Bundle State

        /// <summary>
        /// Each member's name, through ToString, is the Bundle key for one saved setting, so
        /// renaming a member means earlier saved state is no longer found under it.
        /// </summary>
        protected enum BundleState
        {
            BaseClass,
            IsRequired,
            IsEnabled,
            IsDisplayingError,
            IsVisible,
            IsClickable,
            HintText,
            ErrorText,
            FieldTag,
            UserDefault,
            Text,
            Value
        }

        #endregion

        #region Properties

        /// <summary>
        /// Reading returns trimmed text; assigning null stores an empty string.
        /// </summary>
        public string Text
        {
            get { return GetText(); }
            set { SetText(value); }
        }

        /// <summary>
        /// Separate from Text: it lives in the edit text's Tag, reads as empty when unset, and
        /// setting it raises OnValueChanged.
        /// </summary>
        public string Value
        {
            get { return GetValue(); }
            set { SetValue(value); }
        }

        public int MaxLines
        {
            get { return GetMaxLines(); }
            set { SetMaxLines(value); }
        }

        public bool ScrollHorizontally
        {
            get { return GetScrollHorizontally(); }
            set { SetScrollHorizontally(value); }
        }

        public bool IsClickable
        {
            get { return GetIsClickable(); }
            set { SetIsClickable(value); }
        }

        /// <summary>
        /// Hides the base property; setting it enables or disables this view, the edit text, the
        /// layout and the image button together.
        /// </summary>
        public new bool IsEnabled
        {
            get { return GetIsEnabled(); }
            set { SetIsEnabled(value); }
        }

        public bool IsRequired
        {
            get { return GetIsRequired(); }
            set { SetIsRequired(value); }
        }

        public bool IsVisible
        {
            get { return GetIsVisible(); }
            set { SetIsVisible(value); }
        }

        public string Hint
        {
            get { return GetHint(); }
            set { SetHint(value); }
        }

        public string Error
        {
            get { return GetError(); }
            set { SetError(value); }
        }

        /// <summary>
        /// Stored and saved with instance state, but not applied to any child view.
        /// </summary>
        public string FieldTag
        {
            get { return _fieldTag; }
            set { _fieldTag = value; }
        }

        /// <summary>
        /// Setting it also overwrites Value and raises OnValueChanged.
        /// </summary>
        public string UserDefault
        {
            get { return GetUserDefault(); }
            set { SetUserDefault(value); }
        }

        public InputTypes InputType
        {
            get { return GetInputType(); }
            set { SetInputType(value); }
        }

        public ImeAction ImeOption
        {
            get { return GetImeOption(); }
            set { SetImeOption(value); }
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised by Clear, after the text, value and user default are reset.
        /// </summary>
        public event EventHandler OnClearClick;
        /// <summary>
        /// Raised on every SetValue call, including through UserDefault, even when the value is
        /// unchanged.
        /// </summary>
        public event EventHandler<string> OnValueChanged;
        /// <summary>
        /// Forwards each edit text change with its start, before and count arguments.
        /// </summary>
        public event EventHandler<TextChangedEventArgs> TextChanged;

        #endregion

        #region ... html like properties

        #region { string } text

        protected String GetText()
        {
            // Leading and trailing whitespace is dropped, so a field holding only spaces reads as
            // empty and fails a required check.
            return _editText.Text.Trim();
        }

        protected void SetText(String text)
        {
            _editText.Text = text == null ? String.Empty : text;
        }

        #endregion ... html like properties

        #region { string } value

        protected string GetValue()
        {
            string value = String.Empty;
            if (_editText.Tag != null)
            {
                // The Tag holds whatever SetValue or a restore stored there.
                value = (string)_editText.Tag;
            }
            return value;
        }

        protected void SetValue(String value)
        {
            _editText.Tag = value;
            // Raised after the Tag is updated, so handlers that read Value see the new value.
            OnValueChanged?.Invoke(this, value);
        }

        #endregion ... html like properties

        #region { string } user default

        protected string GetUserDefault()
        {
            return _userDefault;
        }

        protected void SetUserDefault(String userDefault)
        {
            _userDefault = userDefault;
            SetValue(userDefault);
        }

        #endregion ... html like properties

        #region { int } max lines

        protected int GetMaxLines()
        {
            // Falls back to one line when the edit text has not been found yet.
            int maxLines = 1;
            if (_editText != null)
            {
                maxLines = _editText.MaxLines;
            }
            return maxLines;
        }

        protected void SetMaxLines(int maxLines)
        {
            if (_editText != null)
            {
                _editText.SetMaxLines(maxLines);
            }
        }

        #endregion ... html like properties

        #region { int } input type

        protected InputTypes GetInputType()
        {
            // Returns no InputTypes flags when there is no edit text.
            InputTypes inputTypes = 0;
            if (_editText != null)
            {
                inputTypes = _editText.InputType;
            }
            return inputTypes;
        }

        protected void SetInputType(InputTypes inputType)
        {
            if (_editText != null)
            {
                _editText.InputType = inputType;
            }
        }

        #endregion ... html like properties

        #region { ImeActionFlags } ime options

        protected void SetImeOption(ImeAction imeAction)
        {
            if (_editText != null)
            {
                _editText.ImeOptions = imeAction;
            }
        }

        protected ImeAction GetImeOption()
        {
            // ImeAction.Next is the fallback when there is no edit text.
            ImeAction imeOption = ImeAction.Next;
            if (_editText != null)
            {
                imeOption = _editText.ImeOptions;
            }
            return imeOption;
        }

        #endregion ... html like properties

        #region { bool } horizontal scrolling

        protected bool GetScrollHorizontally()
        {
            bool scrollHorizontally = false;
            if (_editText != null)
            {
                scrollHorizontally = _editText.HorizontalScrollBarEnabled;
            }
            return scrollHorizontally;
        }

        protected void SetScrollHorizontally(bool scrollHorizontally)
        {
            if (_editText != null)
            {
                _editText.SetHorizontallyScrolling(scrollHorizontally);
            }
        }

        #endregion ... html like properties

        #region { bool } is clickable

        protected void SetIsClickable(bool isClickable)
        {
            _isClickable = isClickable;
            RebuildIsClickable();
        }

        protected bool GetIsClickable()
        {
            return _isClickable;
        }

        /// <summary>
        /// Clickable mode turns off focus and long press on the edit text, so no keyboard or text
        /// selection appears and the tap reaches this view instead. The other branch restores
        /// normal editing.
        /// </summary>
        private void RebuildIsClickable()
        {
            if (_isClickable)
            {
                Clickable = true;
                _textInputLayout.LongClickable = false;
                _editText.Focusable = false;
                _editText.FocusableInTouchMode = false;
                _editText.LongClickable = false;
            }
            else
            {
                Clickable = false;
                _textInputLayout.LongClickable = true;
                _editText.Focusable = true;
                _editText.FocusableInTouchMode = true;
                _editText.LongClickable = true;
            }
        }

        #endregion ... html like properties

        #region { bool } is field required

        protected void SetIsRequired(bool isRequired)
        {
            _isRequired = isRequired;
            // The hint carries the required marker, so it is rebuilt on every change.
            RebuildHint();
        }

        protected bool GetIsRequired()
        {
            return _isRequired;
        }

        #endregion ... html like properties

        #region { int } text hint

        protected void SetHint(String text)
        {
            _hintText = text;
            RebuildHint();
        }

        protected String GetHint()
        {
            return _hintText;
        }

        #endregion ... html like properties

        #region { string } error

        protected void SetError(String text)
        {
            // Only stores the message; an error already on screen keeps its old text until
            // ShowError runs again.
            _errorText = text;
        }

        protected String GetError()
        {
            return _errorText;
        }

        #endregion ... properties

        #region { bool } is showing

        protected void SetIsVisible(bool isShowing)
        {
            _isVisible = isShowing;
            // Applied at once, so the field appears or disappears immediately.
            RebuildIsVisible();
        }

        protected bool GetIsVisible()
        {
            return _isVisible;
        }

        #endregion ... html like properties

        #region { string } error text

        protected void SetIsEnabled(bool isEnabled)
        {
            _isEnabled = isEnabled;
            RebuildIsEnabled();
        }

        protected bool GetIsEnabled()
        {
            return _isEnabled;
        }

        #endregion ... html like properties

        #region { InputFilterLengthFilter } max length

        /// <summary>
        /// Installs a single length filter that replaces any existing filters. SetInputFilter also
        /// replaces the whole array, so whichever runs last wins.
        /// </summary>
        private void RebuildMaxLength()
        {
            if (_maxLength > 0)
            {
                _editText.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(_maxLength) });
            }
        }

        #endregion ... html like properties

        #endregion .... member properties

        #region Methods

        /// <summary>
        /// Inflates the given layout in place of the stub and returns it as T, or null if its root
        /// is not a T. A ViewStub can be inflated only once, so a second call fails.
        /// </summary>
        public T SetAccessoryView<T>(int resourceID) where T : View
        {
            _viewStub.LayoutResource = resourceID;
            return _viewStub.Inflate() as T;
        }

        /// <summary>
        /// Displays the stored error on the text input layout and records that it is shown.
        /// </summary>
        public void ShowError()
        {
            _textInputLayout.Error = _errorText;
            _isDisplayingError = true;
        }

        public void HideError()
        {
            _textInputLayout.Error = null;
            _isDisplayingError = false;
        }

        /// <summary>
        /// False when no user default is set; otherwise a case-insensitive match of Value. For
        /// example, UserDefault "ABC" with Value "abc" gives true.
        /// </summary>
        public bool IsUserDefault()
        {
            bool isUserDefault = false;
            if (!String.IsNullOrWhiteSpace(UserDefault))
            {
                isUserDefault = Value.Equals(UserDefault, StringComparison.OrdinalIgnoreCase);
            }
            return isUserDefault;
        }

        /// <summary>
        /// True only when the field is visible, Value differs from UserDefault ignoring case, and
        /// the trimmed text is non-empty. For example, Value "x" with UserDefault "X" gives false
        /// whatever was typed, and a hidden field always gives false.
        /// </summary>
        public bool IsUnsubmitted()
        {
            bool isUnsubmitted = false;
            if (_isVisible && !Value.Equals(UserDefault, StringComparison.OrdinalIgnoreCase))
            {
                isUnsubmitted = !String.IsNullOrEmpty(Text);
            }
            return isUnsubmitted;
        }

        /// <summary>
        /// IsValid shows the error if the value is required
        /// and no value entered or when showing the properties into UI
        /// </summary>
        /// <returns></returns>
        public bool IsInvalid()
        {
            // Only visible required fields are checked; other fields return false and leave any
            // shown error as it is.
            bool isInvalid = false;
            if (_isRequired && _isVisible)
            {
                // Text is trimmed, so whitespace-only input counts as empty and shows the error.
                if (String.IsNullOrEmpty(Text))
                {
                    isInvalid = true;
                    // show error
                    ShowError();
                }
                else
                {
                    isInvalid = false;
                    // falsify error
                    HideError();
                }
            }
            return isInvalid;
        }

        /// <summary>
        /// Updates the EditText Value
        /// </summary>
        public void Clear()
        {
            // Setting the text fires the text watcher, which hides the error and switches the
            // button icon to the mic.
            _editText.Text = String.Empty;
            // The Tag is written directly, so OnValueChanged is not raised here.
            _editText.Tag = String.Empty;
            _userDefault = String.Empty;
            HideError();
            OnClearClick?.Invoke(this, EventArgs.Empty);
        }

        public void SetInputFilter(IInputFilter inputFilter)
        {
            // Replaces every filter, including a max length filter from XML.
            _editText.SetFilters(new IInputFilter[] { inputFilter });
        }

        #endregion Methods

        #region Events

        #region { textwatcher } On Text Changed

        public virtual void AfterTextChanged(IEditable s)
        {
            // Any edit clears a shown error, so an error set by IsInvalid disappears as soon as
            // the user types.
            this.HideError();
        }

        public virtual void BeforeTextChanged(Java.Lang.ICharSequence s, int start, int count, int after)
        {
        }

        public virtual void OnTextChanged(Java.Lang.ICharSequence s, int start, int before, int count)
        {
            // The untrimmed length decides the icon: any character, even a space, shows the clear
            // icon, and an empty field shows the mic icon.
            if (s.Length() > 0)
            {
                _imageButton.SetImageResource(Resource.Drawable.ic_clear_textfield);
            }
            else
            {
                _imageButton.SetImageResource(Resource.Drawable.ic_mic);
            }
            TextChanged?.Invoke(this, new TextChangedEventArgs(s, start, before, count));
        }

        #endregion ... On Text Changed

        #region { button } On Click

        /// <summary>
        /// In clickable mode an empty field passes the tap to this view's click listener. In every
        /// other case the button clears the field, even while it shows the mic icon.
        /// </summary>
        private void ImageButton_Click(object sender, EventArgs e)
        {
            if (_isClickable && String.IsNullOrEmpty(GetText()))
            {
                CallOnClick();
            }
            else
            {
                Clear();
            }
        }

        #endregion ... on click

        #region { textview } On Click

        private void EditText_Click(object sender, EventArgs e)
        {
            // Only clickable fields forward the tap; otherwise the edit text handles it as normal
            // input.
            if (_isClickable)
            {
                CallOnClick();
            }
        }

        #endregion ... on click

        #region { textview } On Focus Change

        private void EditText_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            // On losing focus, hides the soft keyboard if the input method is still accepting
            // text.
            if (!e.HasFocus)
            {
                if (Context != null)
                {
                    if ((Context.GetSystemService(Context.InputMethodService) is InputMethodManager inputMethodManager) && inputMethodManager.IsAcceptingText)
                    {
                        inputMethodManager.HideSoftInputFromWindow(WindowToken, HideSoftInputFlags.None);
                    }
                }
            }
        }

        #endregion ... on click

        #endregion on events

        #region Constructors

        public FormFieldEditText(Context context) : this(context, null)
        {
        }

        public FormFieldEditText(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        /// <summary>
        /// Both shorter constructors chain here, so every instance runs Initialize.
        /// </summary>
        public FormFieldEditText(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize(context, attrs, defStyle);
        }

        #endregion Constructors

        #region Custom Control

        protected override IParcelable OnSaveInstanceState()
        {
            // Wraps the base state together with every setting except the max length, which is
            // read only from XML at construction.
            Bundle bundle = new Bundle();
            bundle.PutParcelable(BundleState.BaseClass.ToString(), base.OnSaveInstanceState());
            bundle.PutBoolean(BundleState.IsRequired.ToString(), _isRequired);
            bundle.PutString(BundleState.HintText.ToString(), _hintText);
            bundle.PutString(BundleState.ErrorText.ToString(), _errorText);
            bundle.PutString(BundleState.FieldTag.ToString(), _fieldTag);
            bundle.PutString(BundleState.UserDefault.ToString(), _userDefault);
            bundle.PutBoolean(BundleState.IsDisplayingError.ToString(), _isDisplayingError);
            bundle.PutBoolean(BundleState.IsVisible.ToString(), _isVisible);
            bundle.PutBoolean(BundleState.IsEnabled.ToString(), _isEnabled);
            bundle.PutBoolean(BundleState.IsClickable.ToString(), _isClickable);
            // Text is saved trimmed, so leading and trailing spaces are lost across recreation.
            bundle.PutString(BundleState.Text.ToString(), GetText());
            bundle.PutString(BundleState.Value.ToString(), GetValue());
            return bundle;
        }

        protected override void OnRestoreInstanceState(IParcelable state)
        {
            if (state is Bundle bundle)
            {
                base.OnRestoreInstanceState(bundle.GetParcelable(BundleState.BaseClass.ToString()) as IParcelable);
                // Setting the text fires the text watcher, which hides the error and clears the
                // display flag. The flag is then read back from the bundle, and RebuildProperties
                // shows the error again, so this order must hold.
                _editText.Text = bundle.GetString(BundleState.Text.ToString(), string.Empty);
                _editText.Tag = bundle.GetString(BundleState.Value.ToString(), string.Empty);
                _isClickable = bundle.GetBoolean(BundleState.IsClickable.ToString(), _isClickable);
                _isRequired = bundle.GetBoolean(BundleState.IsRequired.ToString(), _isRequired);
                _hintText = bundle.GetString(BundleState.HintText.ToString(), _hintText);
                _fieldTag = bundle.GetString(BundleState.FieldTag.ToString(), _fieldTag);
                _userDefault = bundle.GetString(BundleState.UserDefault.ToString(), _userDefault);
                _errorText = bundle.GetString(BundleState.ErrorText.ToString(), _errorText);
                _isVisible = bundle.GetBoolean(BundleState.IsVisible.ToString(), _isVisible);
                _isEnabled = bundle.GetBoolean(BundleState.IsEnabled.ToString(), _isEnabled);
                _isDisplayingError = bundle.GetBoolean(BundleState.IsDisplayingError.ToString(), _isDisplayingError);
                RebuildProperties();
            }
            else
            {
                // State that is not a Bundle did not come from this class and goes to the base
                // unchanged.
                base.OnRestoreInstanceState(state);
            }
        }

        protected override void DispatchSaveInstanceState(SparseArray container)
        {
            // Saves only this view's own state and not each child's. The inflated children have
            // the same IDs in every instance, so their saved states would overwrite each other
            // when several fields share a screen.
            DispatchFreezeSelfOnly(container);
        }

        protected override void DispatchRestoreInstanceState(SparseArray container)
        {
            // Matches the save side, so children are not restored from per-ID state.
            DispatchThawSelfOnly(container);
        }

        protected virtual void ConfigureViews()
        {
            // Must run after FindViews; this view becomes the edit text's text watcher.
            _editText.AddTextChangedListener(this);
            _editText.FocusChange += EditText_FocusChange;
            _editText.Click += EditText_Click;
            _imageButton.Click += ImageButton_Click;
        }

        protected virtual void FindViews()
        {
            // These IDs must exist in whatever layout InflateLayout inflates, including in
            // subclasses that override it.
            _textInputLayout = FindViewById<FormFieldTextInputLayout>(Resource.Id.FormFieldTextInputLayout);
            _editText = FindViewById<TextInputEditText>(Resource.Id.FormFieldEditText);
            _imageButton = FindViewById<AppCompatImageButton>(Resource.Id.FormFieldImageButton);
            _viewStub = FindViewById<ViewStub>(Resource.Id.FormFieldViewStub);
        }

        protected void Initialize(Context context, IAttributeSet attrs, int defStyle)
        {
            // Inflation comes first because FindViews searches the inflated children. Attributes
            // are read before RebuildProperties so XML settings reach the views.
            InflateLayout(context);
            StyleWithAttributes(context, attrs);
            FindViews();
            ConfigureViews();
            RebuildProperties();
        }

        protected virtual void InflateLayout(Context context)
        {
            // Inflates into this view as the parent, so the layout's views become its children.
            LayoutInflater.FromContext(context).Inflate(Resource.Layout.fl_formfield_edittext, this);
        }

        protected virtual void StyleWithAttributes(Context context, IAttributeSet attrs)
        {
            // Runs only with both a context and attributes; instances created in code keep the
            // field defaults.
            if (context != null && attrs != null)
            {
                TypedArray a = context.ObtainStyledAttributes(attrs, Resource.Styleable.FormFieldEditText);

                // A missing hint yields null, and RebuildHint then shows just the marker or
                // nothing.
                _hintText = a.GetString(Resource.Styleable.FormFieldEditText_hintText);
                _isRequired = a.GetBoolean(Resource.Styleable.FormFieldEditText_isRequired, _isRequired);
                _isClickable = a.GetBoolean(Resource.Styleable.FormFieldEditText_isClickable, _isClickable);
                _isEnabled = a.GetBoolean(Resource.Styleable.FormFieldEditText_isEnabled, _isEnabled);
                _isVisible = a.GetBoolean(Resource.Styleable.FormFieldEditText_isVisible, _isVisible);
                _errorText = a.GetString(Resource.Styleable.FormFieldEditText_errorText);
                _fieldTag = a.GetString(Resource.Styleable.FormFieldEditText_fieldTag);
                // Defaults to zero, which means no length filter.
                _maxLength = a.GetInteger(Resource.Styleable.FormFieldEditText_maxLength, 0);
            }
        }

        private void RebuildProperties()
        {
            // Pushes every stored setting onto the child views; it runs at the end of Initialize
            // and after a restore.
            RebuildHint();
            RebuildIsVisible();
            RebuildIsDisplayingError();
            RebuildIsEnabled();
            RebuildMaxLength();
            RebuildIsClickable();
        }

        private void RebuildHint()
        {
            // Example: hint Quantity with required set gives "Quantity *", and without required
            // gives "Quantity".
            _textInputLayout.Hint = _hintText + (_isRequired ? " *" : string.Empty);
        }

        private void RebuildIsVisible()
        {
            if (_isVisible)
            {
                Visibility = ViewStates.Visible;
            }
            else
            {
                // Gone rather than invisible, so a hidden field takes no layout space.
                Visibility = ViewStates.Gone;
            }
        }

        private void RebuildIsDisplayingError()
        {
            if (_isDisplayingError)
            {
                ShowError();
            }
            else
            {
                HideError();
            }
        }

        /// <summary>
        /// The container, edit text, layout and button are always switched together, so no part
        /// stays interactive while disabled.
        /// </summary>
        private void RebuildIsEnabled()
        {
            if (_isEnabled)
            {
                Enabled = true;
                _editText.Enabled = true;
                _textInputLayout.Enabled = true;
                _imageButton.Enabled = true;
            }
            else
            {
                Enabled = false;
                _editText.Enabled = false;
                _textInputLayout.Enabled = false;
                _imageButton.Enabled = false;
            }
        }

        #endregion Custom Control

    }
}
