/*
 * A WPF TextBox that accepts numeric text and keeps it in step with a nullable decimal,
 * NumericValue. Typed text goes through Change, which parses it and either writes NumericValue or
 * restores the last accepted text held in preText. Setting NumericValue from outside runs
 * OnValueChanged, which rewrites the text (plain while focused, formatted through GetFormat when
 * AdjustDecimalLength is false and the box is unfocused) and raises the bubbling ValueChanged
 * event. On losing focus the value is snapped to a RangeValue step, clamped to MinValue/MaxValue
 * and rewritten, with Change detached so the rewrite is not parsed again. A static validation rule
 * is added to any binding on Text when the control initializes.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Timers;
using System.Text.RegularExpressions;

namespace FENRARA.Garriza.Plugin.Framework.Controls.CustomTextBox
{
public class NumericTextBox : TextBox
{
    /// <summary>
    /// Last text that Change accepted. Change puts it back when new text is rejected and uses its
    /// length to work out how far the caret should move. It stays null until the first accepted
    /// edit.
    /// </summary>
    private string preText;
    public NumericTextBox()
    {
        // Ctrl+V and Shift+Insert are mapped to NotACommand so these paste gestures do nothing.
        // Together with the null ContextMenu below, this removes the keyboard and menu paste
        // routes.
        this.InputBindings.Add(new KeyBinding(ApplicationCommands.NotACommand, Key.V, ModifierKeys.Control));
        this.InputBindings.Add(new KeyBinding(ApplicationCommands.NotACommand, Key.Insert, ModifierKeys.Shift));
        // Copies TextContentAlignment, which is Left unless set, into TextAlignment. Later changes
        // arrive through TextContentAlignmentChanged.
        this.TextAlignment = this.TextContentAlignment;
        this.VerticalContentAlignment = VerticalAlignment.Center;
        this.TextChanged += this.Change;
        this.ContextMenu = null;
    }
    /// <summary>
    /// Raised by OnValueChanged after every NumericValue change, including a change to null, and it
    /// bubbles to ancestors.
    /// </summary>
    public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent("ValueChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(NumericTextBox));


    /// <summary>
    /// Defaults to decimal.MaxValue, so there is no upper clamp until the bound is set. The Short,
    /// Int and Long values of InputNumberType overwrite both bounds. Clamping is applied only in
    /// OnLostFocus, not while typing.
    /// </summary>
    public static readonly DependencyProperty MaxValueProperty = DependencyProperty.Register("MaxValue", typeof(decimal), typeof(NumericTextBox), new FrameworkPropertyMetadata(decimal.MaxValue, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnMaxValueChanged));

    public decimal MaxValue
    {
        get { return (decimal)GetValue(MaxValueProperty); }
        set { SetValue(MaxValueProperty, value); }
    }

    public static readonly DependencyProperty MinValueProperty = DependencyProperty.Register("MinValue", typeof(decimal), typeof(NumericTextBox), new FrameworkPropertyMetadata(decimal.MinValue, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnMinValueChanged));

    public decimal MinValue
    {
        get { return (decimal)GetValue(MinValueProperty); }
        set { SetValue(MinValueProperty, value); }
    }

    /// <summary>
    /// Number of fraction digits Change lets the user type, and the digit count in the GetFormat
    /// pattern. The default 0 makes Change reject any text containing '.', unless InputNumberType
    /// is Text.
    /// </summary>
    public static readonly DependencyProperty DecimalLengthProperty = DependencyProperty.Register("DecimalLength", typeof(int), typeof(NumericTextBox), new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnDecimalLengthChanged));

    public int DecimalLength
    {
        get { return (int)GetValue(DecimalLengthProperty); }
        set
        {
            // The value is always stored; the text is reformatted only when there is a value,
            // because OnFormatChanged reads NumericValue.Value.
            SetValue(DecimalLengthProperty, value);
            if (this.NumericValue != null)
            {
                this.OnFormatChanged();
            }
        }
    }
    /// <summary>
    /// When non-empty, GetFormat returns it unchanged, ahead of DecimalLength and
    /// IsCommaSeparatedValue.
    /// </summary>
    public static readonly DependencyProperty OriginalFormatProperty = DependencyProperty.Register("OriginalFormat", typeof(string), typeof(NumericTextBox));

    public string OriginalFormat
    {
        get { return (string)GetValue(OriginalFormatProperty); }
        set { SetValue(OriginalFormatProperty, value); }
    }

    /// <summary>
    /// Null stands for empty text or a lone "-" while typing a negative number.
    /// </summary>
    public static readonly DependencyProperty NumericValueProperty = DependencyProperty.Register("NumericValue", typeof(decimal?), typeof(NumericTextBox), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

    public decimal? NumericValue
    {
        get { return (decimal?)GetValue(NumericValueProperty); }
        set { SetValue(NumericValueProperty, value); }
    }

    /// <summary>
    /// Switches GetFormat to the "N" pattern, which groups thousands by the current culture. For
    /// example, 1234.5 with DecimalLength 2 shows as "1,234.50" under en-US.
    /// </summary>
    public static readonly DependencyProperty IsCommaSeparatedValueProperty = DependencyProperty.Register("IsCommaSeparatedValue", typeof(bool), typeof(NumericTextBox), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnCommaChanged));

    public bool IsCommaSeparatedValue
    {
        get { return (bool)GetValue(IsCommaSeparatedValueProperty); }
        set { SetValue(IsCommaSeparatedValueProperty, value); }
    }

    public static readonly DependencyProperty IsGotFocusSelectAllProperty = DependencyProperty.Register("IsGotFocusSelectAll", typeof(bool), typeof(NumericTextBox), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsSelectAllChanged));

    public bool IsGotFocusSelectAll
    {
        get { return (bool)GetValue(IsGotFocusSelectAllProperty); }
        set { SetValue(IsGotFocusSelectAllProperty, value); }
    }

    public static readonly DependencyProperty TextBackgroundProperty = DependencyProperty.Register("TextBackground", typeof(System.Windows.Media.Brush), typeof(NumericTextBox), new FrameworkPropertyMetadata(Control.BackgroundProperty.DefaultMetadata.DefaultValue, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnTextBackgroundChanged));

    public System.Windows.Media.Brush TextBackground
    {
        get { return (System.Windows.Media.Brush)GetValue(TextBackgroundProperty); }
        set { SetValue(TextBackgroundProperty, value); }
    }

    public static readonly DependencyProperty TextForegroundProperty = DependencyProperty.Register("TextForeground", typeof(System.Windows.Media.Brush), typeof(NumericTextBox), new FrameworkPropertyMetadata(Control.ForegroundProperty.DefaultMetadata.DefaultValue, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnTextForegroundChanged));

    public System.Windows.Media.Brush TextForeground
    {
        get { return (System.Windows.Media.Brush)GetValue(TextForegroundProperty); }
        set { SetValue(TextForegroundProperty, value); }
    }

    /// <summary>
    /// When true, text is written with decimal.ToString(), so the value's own scale shows and
    /// GetFormat is not used. When false, the GetFormat pattern is used. For example, 1.5 with
    /// DecimalLength 2 shows as "1.5" when true and "1.50" when false.
    /// </summary>
    public static readonly DependencyProperty AdjustDecimalLengthProperty = DependencyProperty.Register("AdjustDecimalLength", typeof(bool), typeof(NumericTextBox), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnAdjustDecimalLengthChanged));

    public bool AdjustDecimalLength
    {
        get { return (bool)GetValue(AdjustDecimalLengthProperty); }
        set { SetValue(AdjustDecimalLengthProperty, value); }
    }

    /// <summary>
    /// The default is DecimalWithLength. The Text value skips the fraction-digit check in Change.
    /// </summary>
    public static readonly DependencyProperty InputNumberTypeProperty = DependencyProperty.Register("InputNumberType", typeof(InputNumberTypeEnum), typeof(NumericTextBox), new FrameworkPropertyMetadata(InputNumberTypeEnum.DecimalWithLength, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnInputNumberTypeChanged));

    public InputNumberTypeEnum InputNumberType
    {
        get { return (InputNumberTypeEnum)GetValue(InputNumberTypeProperty); }
        set { SetValue(InputNumberTypeProperty, value); }
    }

    public static readonly DependencyProperty TextContentAlignmentProperty = DependencyProperty.Register("TextContentAlignment", typeof(TextAlignment), typeof(NumericTextBox), new FrameworkPropertyMetadata(TextAlignment.Left, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, TextContentAlignmentChanged));

    public TextAlignment TextContentAlignment
    {
        get { return (TextAlignment)this.GetValue(TextContentAlignmentProperty); }
        set 
        { 
            this.SetValue(TextContentAlignmentProperty, value);
            this.TextAlignment = value;
        }
    }

    private static void TextContentAlignmentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var numm = d as NumericTextBox;
        if (numm != null)
        {
            numm.TextAlignment = (TextAlignment)e.NewValue;
        }
    }

    /// <summary>
    /// Step size applied on lost focus. The default 0 turns stepping off. Because decimal % keeps
    /// the sign of the dividend, values move toward zero: 17 with step 5 gives remainder 2 and
    /// becomes 15, and -7 gives remainder -2 and becomes -5.
    /// </summary>
    public static readonly DependencyProperty RangeValueProperty = DependencyProperty.Register("RangeValue", typeof(decimal?), typeof(NumericTextBox), new PropertyMetadata(0M));

    public decimal? RangeValue
    {
        get { return (decimal?)GetValue(RangeValueProperty); }
        set { SetValue(RangeValueProperty, value); }
    }

    public event RoutedEventHandler ValueChanged
    {
        add { this.AddHandler(ValueChangedEvent, value); }
        remove { this.RemoveHandler(ValueChangedEvent, value); }
    }
    /// <summary>
    /// Runs once, through the static field initializer below. It also turns IME input off by
    /// default for every NumericTextBox. ConvertedProposedValue runs the rule after the binding
    /// converter has produced the source-typed value.
    /// </summary>
    private static NumericTextBoxValidationRule InitializeValidationRule()
    {
        InputMethod.IsInputMethodEnabledProperty.OverrideMetadata(typeof(NumericTextBox), new FrameworkPropertyMetadata(false));
        validationRuleDecimal = new NumericTextBoxValidationRule();
        validationRuleDecimal.ValidationStep = ValidationStep.ConvertedProposedValue;
        return validationRuleDecimal;
    }

    protected override void OnInitialized(EventArgs e)
    {
        base.OnInitialized(e);

        // Only a binding already set on Text gets the rule. Bindings on NumericValue are not
        // validated here.
        Binding binding = BindingOperations.GetBinding(this, TextProperty);
        if (binding != null)
        {
            binding.ValidationRules.Add(validationRuleDecimal);
        }
    }

    protected override void OnGotFocus(RoutedEventArgs e)
    {
        if (this.NumericValue != null)
        {
            // フォーカスを取得してもロストする場合があるので、ここで再度タイマを経由して表示を再フォーマットする
            OnFormatChanged();
        }
            base.OnGotFocus(e);

        if (IsGotFocusSelectAll)
        {
            //TextBox がフォーカスを得た場合は文字列を選択する。
            //このとき、Timerを使用して、100ミリ秒遅延させる。
            //直ちに選択すると、まれに選択されないことがあるため
            System.Timers.Timer timer = new System.Timers.Timer();
            // Elapsed fires on a thread-pool thread, so SelectAll is marshalled to the UI thread
            // through the Dispatcher. The timer is disposed in its first tick, so it selects once
            // per focus.
            timer.Interval = 100;

            //DelegateにTimerのイベント処理内容を記述する
            timer.Elapsed += (object sender, ElapsedEventArgs args) =>
            {
                this.Dispatcher.BeginInvoke(new Action(this.SelectAll));
                timer.Dispose();
            };
            timer.Enabled = true;
        }
    }

    protected override void OnLostFocus(RoutedEventArgs e)
    {
        //下の方で Text プロパティに直接代入すると Change(setter) が 2 回走るので event を削除
        decimal? value = this.NumericValue;
        if (value != null)
        {
            this.TextChanged -= this.Change;

            #region RangeValue Processing
            // Stepping happens before clamping. If the stepped value falls outside
            // MinValue/MaxValue, it is discarded and the unstepped value goes on to the clamp. For
            // example, with MinValue 10 and step 4, the value 11 would step to 8, which is below
            // 10, so it stays 11.
            if (RangeValue != null && RangeValue > 0)
            {
                decimal reminder = (decimal)NumericValue % (decimal)RangeValue;
                if (reminder != 0)
                {
                    decimal newValue = (decimal)NumericValue - reminder;
                    if (newValue >= MinValue && newValue <= MaxValue)
                    {
                        NumericValue = newValue;
                    }
                }
            }
            #endregion

            // preText is set to the clamped bound so that a later rejected edit restores the
            // bound, not the out-of-range entry. It is written unformatted.
            if (MinValue > NumericValue)
            {
                this.NumericValue = this.MinValue;
                this.preText = this.MinValue.ToString();
            }
            else if (MaxValue < NumericValue)
            {
                this.NumericValue = this.MaxValue;
                this.preText = this.MaxValue.ToString();
            }
            // The same format choice as in OnFormatChanged, so lost focus and gained focus show
            // the same text.
            if (!AdjustDecimalLength)
            {
                Text = ((decimal)NumericValue).ToString(GetFormat(this));
            }
            else
            {
                Text = ((decimal)NumericValue).ToString();
            }
            this.TextChanged += this.Change;
        }
        base.OnLostFocus(e);
    }

    ////////////////
    // Validation //
    ////////////////
    private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        NumericTextBox textBox = (NumericTextBox)d;

        // A null value empties the box. Change then sees empty text, leaves NumericValue null and
        // sets preText to the empty text.
        if (e.NewValue == null)
        {
            textBox.Text = null;
        }
        else
        {
            // An empty format string gives general formatting, so the text is not masked while the
            // user is editing.
            decimal decimalNewValue = (decimal)e.NewValue;

            // must save the selection because it will be reset if content and mask are different
            int selectionLength = textBox.SelectionLength;
            int selectionStart = textBox.SelectionStart;

            // no mask when focused
            string format = string.Empty;
            if (!textBox.IsFocused)
            {
                format = GetFormat(textBox);
            }

            // The text is rewritten only when it differs. Otherwise each keystroke would write
            // back its own value and reset the caret: typing "1.50" sets 1.50, whose general form
            // is "1.50" again, so nothing is rewritten.
            if (!decimalNewValue.ToString(format).Equals(textBox.Text, StringComparison.CurrentCulture))
            {
                if (!IsAdjustDecimalLength(textBox))
                {
                    textBox.Text = decimalNewValue.ToString(format);
                }
                else
                {
                    textBox.Text = decimalNewValue.ToString();
                }

                // Puts back the selection saved above, because assigning Text resets it.
                textBox.SelectionLength = selectionLength;
                textBox.SelectionStart = selectionStart;
            }
        }
        // Raised even when the text already matched and was not rewritten.
        textBox.RaiseEvent(new RoutedEventArgs
        {
            RoutedEvent = ValueChangedEvent
        });
    }
    private static void OnCommaChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var numm = d as NumericTextBox;
        if (numm != null)
        {
            // Reformats only when unfocused, so text being edited is not changed. This path uses
            // GetFormat regardless of AdjustDecimalLength.
            if (numm.NumericValue != null && !numm.IsFocused)
            {
                numm.Text = ((decimal)numm.NumericValue).ToString(GetFormat(numm));
            }
        }
    }

    private static void OnIsSelectAllChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var numm = d as NumericTextBox;
        if (numm != null)
        {
            numm.IsGotFocusSelectAll = (bool)e.NewValue;
        }
    }
    private static void OnMaxValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var numm = d as NumericTextBox;
        if (numm != null)
        {
            numm.MaxValue = (decimal)e.NewValue;
        }
    }
    private static void OnMinValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var numm = d as NumericTextBox;
        if (numm != null)
        {
            numm.MinValue = (decimal)e.NewValue;
        }
    }
    private static void OnInputNumberTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var numm = d as NumericTextBox;
        if (numm != null)
        {
            numm.InputNumberType = (InputNumberTypeEnum)e.NewValue;
        }

        // Short, Int and Long set the bounds to that integral type's range. Any other value leaves
        // MinValue and MaxValue as they are.
        switch (numm.InputNumberType)
        {
            case InputNumberTypeEnum.ShortType:
                {
                    numm.MaxValue = Int16.MaxValue;
                    numm.MinValue = Int16.MinValue;
                }
                break;
            case InputNumberTypeEnum.IntType:
                {
                    numm.MaxValue = Int32.MaxValue;
                    numm.MinValue = Int32.MinValue;
                }
                break;
            case InputNumberTypeEnum.LongType:
                {
                    numm.MaxValue = Int64.MaxValue;
                    numm.MinValue = Int64.MinValue;
                }
                break;
        }
    }
    private static void OnDecimalLengthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var numm = d as NumericTextBox;
        if (numm != null)
        {
            numm.DecimalLength = (int)e.NewValue;
        }
    }
    private static void OnTextBackgroundChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var numm = d as NumericTextBox;
        if (numm != null)
        {
            // The brush is copied to the inherited Background, which is what the control actually
            // draws.
            numm.TextBackground = (System.Windows.Media.Brush)e.NewValue;
            numm.Background = (System.Windows.Media.Brush)e.NewValue;
        }
    }

    private static void OnTextForegroundChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var numm = d as NumericTextBox;
        if (numm != null)
        {
            // Copied to the inherited Foreground in the same way.
            numm.TextForeground = (System.Windows.Media.Brush)e.NewValue;
            numm.Foreground = (System.Windows.Media.Brush)e.NewValue;
        }
    }
    private static void OnAdjustDecimalLengthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var numm = d as NumericTextBox;
        if (numm != null)
        {
            numm.AdjustDecimalLength = (bool)e.NewValue;
            numm.Text = numm.Text;
        }
    }
    private static NumericTextBoxValidationRule validationRuleDecimal = InitializeValidationRule();

    private class NumericTextBoxValidationRule : ValidationRule
    {
        /// <summary>
        /// Parses value.ToString() with decimal.TryParse under the current culture. The result is
        /// valid only if parsing succeeds, and the error content is empty either way.
        /// </summary>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            decimal number;
            if (decimal.TryParse(value.ToString(), out number))
            {
                return new ValidationResult(true, String.Empty);
            }
            else
            {
                return new ValidationResult(false, String.Empty);
            }
        }
    }

    /// <summary>
    /// Precedence is a non-empty OriginalFormat, then the Text input type, then the N pattern, then
    /// a fixed-digit custom pattern. For DecimalLength 2, "#0." padded to length 5 with '0' gives
    /// "#0.00", so 3.14159 shows as "3.14".
    /// </summary>
    private static string GetFormat(NumericTextBox textBox)
    {
        if (!string.IsNullOrEmpty(textBox.OriginalFormat))
        {
            return textBox.OriginalFormat;
        }
        if (textBox.InputNumberType == InputNumberTypeEnum.Text)
        {
            // After the check above, OriginalFormat is null or empty here, so ToString falls back
            // to general formatting.
            return textBox.OriginalFormat;
        }
        int decimalLength = textBox.DecimalLength;

        if (textBox.IsCommaSeparatedValue)
        {
            return string.Format("N{0}", decimalLength);
        }
        return string.Format("#0.".PadRight("#0.".Length + decimalLength, '0'));
    }

    private static bool IsAdjustDecimalLength(NumericTextBox textBox)
    {
        return textBox.AdjustDecimalLength;
    }

    private void Change(object sender, TextChangedEventArgs e)
    {

        string newText = this.Text;

        // 小数点以外の文字列が渡されたら、直前の値に戻す
        if (string.IsNullOrEmpty(newText) || (string.Equals("-", newText, StringComparison.CurrentCulture) && MinValue < 0))
        {
            // A lone "-" counts as an unfinished negative only when MinValue is below zero.
            // Otherwise "-" fails TryParse and is reverted below.
            this.NumericValue = null;
            this.preText = Text;
            return;
        }

        decimal dText;
        if (decimal.TryParse(this.Text, out dText))
        {
            string[] str = Text.Split('.');
            // Rejects text that has too many fraction digits or contains '+'. The split uses a
            // literal '.'. For example, with DecimalLength 2, "1.234" has fraction "234", which is
            // longer than 2, so preText comes back; "1.23" passes.
            if ((InputNumberTypeEnum.Text != InputNumberType && str.Length >= 2) && (0 == DecimalLength || DecimalLength < str[1].Length) ||
                (newText.IndexOf('+') >= 0))
            {
                // Assigning Text re-enters Change with preText, which parses again or is empty.
                // The caret is then put at the end.
                Text = preText;
                SelectionStart = Text.Length;
            }
            else
            {
                this.NumericValue = dText;

                // 前の preText と文字数の差を比較することで何文字入力したかを判定できる
                // preText が未初期化の場合は、ここで初期化しておく
                int prevTextLength = (preText != null) ? preText.Length : 0;
                preText = Text;

                // キャレットの位置を変更
                // Offset は変更箇所（文字を挿入・削除した位置）の更新前の格納位置を返す
                // ここで、入力文字数分スライドさせた位置 (drift) を求めているが、
                // Regex で変換した場合などにキャレット位置が変更するかどうかまでは面倒見れない
                foreach (var modify in e.Changes)
                {
                    // Works out the caret position after the edit. For example, going from "12" to
                    // "123" by typing at the end gives offset 2 and drift 3-2+0=1, so the caret
                    // moves to 3. A backspace from "123" to "12" gives drift 2-3+1=0, so the caret
                    // moves to 2. A position of 0 is not applied.
                    int drift = Text.Length - prevTextLength + modify.RemovedLength;
                    var position = modify.Offset + drift;
                    if (position > 0)
                    {
                        SelectionStart = position;
                    }
                }
            }
        }
        else
        {
            // Any text that does not parse, such as letters, puts back the last accepted text.
            Text = preText;
            SelectionStart = Text.Length;
        }
    }

    /// <summary>
    /// NumericValue.Value throws on null, so callers check for a value first. Change is detached so
    /// the rewritten text is neither parsed nor checked against DecimalLength, and preText is left
    /// as it was.
    /// </summary>
    private void OnFormatChanged()
    {
        this.TextChanged -= this.Change;
        if (!AdjustDecimalLength)
        {
            Text = NumericValue.Value.ToString(GetFormat(this));
        }
        else
        {
            Text = NumericValue.Value.ToString();
        }
        this.TextChanged += this.Change;
    }
}
}
