/*
 * Drives an on-screen keypad for numbers or free text. Key methods edit the Result string, and in
 * numeric modes a chained calculator keeps a running accumulator and one pending operation. Show
 * initializes an instance, attaches one Completed handler and shows the popup. PushOK or
 * PushCancel then raises Completed, and that handler hides the popup on OK and passes the value to
 * the caller. Numbers are stored as text with grouping and at most two decimals in the current
 * culture, and every edit parses that text back with decimal.Parse.
 */
using System;
using System.Globalization;
using System.Linq;

namespace Fennetix.Common.Core
{
    public class NumKeyboard : BindableBase
    {
        /// <summary>
        /// Set by Initialize and by every operator or equals. The next digit, point or backspace
        /// first clears Result to "0" (empty in Text mode) and drops the flag, so it replaces the
        /// shown value instead of appending to it.
        /// </summary>
        private bool ResetOnNextPush = false;

        public NumKeyboard() { }

        public bool OK { get; set; }

        public NumKeyboardMode Mode { get; set; }

        /// <summary>
        /// Read from the current culture on each use, so it matches what decimal.Parse and the
        /// "#,0.##" format expect.
        /// </summary>
        private string DecimalPoint { get { return System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator; } }

        /// <summary>
        /// Stripped from the initial text in numeric modes before parsing, so "15%" is shown as
        /// "15".
        /// </summary>
        private static string[] StrPorcent = new string[] { "%" };

        private int MaxDecimals { get { return 2; } }
        
        private string _Result;
        /// <summary>
        /// Raises a change notification on every set, even when the text is unchanged.
        /// </summary>
        public string Result
        {
            get => _Result; set { _Result = value; OnPropertyChanged("Result"); }
        }

        private bool _CanShowCalculator;
        public bool CanShowCalculator
        {
            get => _CanShowCalculator;        }

        private string _Title;
        public string Title
        {
            get => _Title;
            set { _Title = value; OnPropertyChanged("Title"); }
        }

        /// <summary>
        /// Resets title, mode, the OK flag and any pending calculation before each use. In numeric
        /// modes the initial text is reformatted: with "." as the decimal and "," as the group
        /// separator, "1234.567%" becomes "1,234.57". A null or empty initial text leaves Result
        /// untouched until the first key clears it.
        /// </summary>
        public void Initialize(string initialText = null, NumKeyboardMode mode = NumKeyboardMode.Number, string title = null)
        {
            Title = title;
            Mode = mode;
            OK = false;
            ResetOnNextPush = true;
            _CanShowCalculator = Mode == NumKeyboardMode.Text ? false : true;
            OnPropertyChanged("CanShowCalculator");
            lastOperation = null;
            accumulator = 0;

            if (String.IsNullOrEmpty(initialText)) return;
            if (!String.IsNullOrEmpty(initialText))
            {
                var text = initialText;
                if (mode != NumKeyboardMode.Text)
                {
                    foreach (string strPorcent in StrPorcent)
                        text = text.Replace(strPorcent, "");
                    text = decimal.Parse(text).ToString("#,0.##");
                }
                Result = text;
                return;
            }

            if (mode == NumKeyboardMode.Text) Result = "";

        }


        /// <summary>
        /// The format groups thousands and rounds to at most two decimals, so 12.567 is shown as
        /// "12.57".
        /// </summary>
        private void SetResult(decimal num)
        {
            Result = num.ToString("#,0.##");
        }


        /// <summary>
        /// Returns false instead of throwing when Result does not parse in the current culture.
        /// Group separators written by SetResult are accepted.
        /// </summary>
        private bool TryGetNumber(ref decimal num)
        {
            try
            {
                num = decimal.Parse(this.Result);
                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }

        private void ResetIfIsNextPush()
        {
            if (ResetOnNextPush)
            {
                ResetOnNextPush = false;
                if (Mode == NumKeyboardMode.Text)
                    Result = "";
                else
                    Result = "0";
            }
        }

        /// <summary>
        /// In numeric modes the digit is appended to the unformatted number and the result is
        /// reformatted: "1,234" plus "5" becomes "12,345". A Result that ends with the separator
        /// gets the digit appended as text, because reparsing "12." would drop the separator.
        /// Digits after that go through the reparse, so "12.56" plus "7" rounds to "12.57".
        /// </summary>
        public void PushDigit(string digit)
        {
            //Requiere que sea un dígito (solo controla agregar simbolos no válidos)
            if (!new string[] { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9" }.Contains(digit))
            {
                throw new ArgumentException("El parámetro debe ser un dígito.", "digit");
            }

            ResetIfIsNextPush();

            //Agrega simple en modo text
            if (Mode == NumKeyboardMode.Text)
            {
                this.Result += digit;
                return;
            }

            decimal num = 0;
            if (!TryGetNumber(ref num))
            {
                return;
            }

            //en modo numérico debe controlar

            if (!Result.EndsWith(DecimalPoint))
            {
                try
                {
                    var actual = num.ToString() + digit;

                    decimal actualDecimal = Decimal.Parse(actual);

                    SetResult(actualDecimal);
                }
                catch (Exception)
                {

                }
            }
            else
            {
                this.Result += digit;
            }
        }

        /// <summary>
        /// Numeric modes accept the separator only once, so a second press is ignored. Text mode
        /// appends it every time.
        /// </summary>
        public void PushPoint()
        {
            ResetIfIsNextPush();

            if (Mode == NumKeyboardMode.Text)
            {
                this.Result += DecimalPoint;
                return;
            }

            if (this.Result.Contains(DecimalPoint)) return;
            this.Result += DecimalPoint;
        }

        /// <summary>
        /// Text mode drops the last character. In numeric modes a value containing the separator is
        /// cut as text ("12.5" becomes "12."). An integer is cut on its unformatted digits and
        /// reformatted ("1,234" becomes "123"), and a single digit becomes "0".
        /// </summary>
        public void PushBackspace()
        {
            ResetIfIsNextPush();

            var r = this.Result;
            if (Mode == NumKeyboardMode.Text)
            {
                if (r.Length > 1)
                    this.Result = this.Result.Substring(0, r.Length - 1);
                else
                    this.Result = "";
                return;
            }

            decimal num = 0;
            if (!TryGetNumber(ref num)) return;

            if (num.ToString().Length > 1)
            {
                if (r.Contains(DecimalPoint))
                {
                    this.Result = r.Substring(0, r.Length - 1);
                }
                else
                {
                    string numText = num.ToString();
                    numText = numText.Substring(0, numText.Length - 1);
                    decimal shortenedNum = decimal.Parse(numText);
                    SetResult(shortenedNum);
                }
            }
            else
            {
                this.Result = "0";
            }
        }

        /// <summary>
        /// In numeric modes this also discards the accumulator and the pending operation, so the
        /// next operator starts from the shown value.
        /// </summary>
        public void PushC()
        {
            if (Mode == NumKeyboardMode.Text)
            {
                this.Result = "";
                return;
            }

            this.Result = "0";

            lastOperation = null;
            accumulator = 0;
        }

        public event EventHandler Completed;

        private EventHandler completedHandler;

        /// <summary>
        /// Numeric modes apply any pending operation first, so pressing OK after "5 + 3" reports 8.
        /// </summary>
        public void PushOK()
        {
            if (Mode != NumKeyboardMode.Text)
            {
                ExecuteLastOperation();
            }

            this.OK = true;
            if (Completed != null)
            {
                Completed(this, EventArgs.Empty);
            }

        }

        /// <summary>
        /// With OK false, the handler added by Show skips hiding the popup and skips the callback;
        /// it only clears IsKeyboardVisible.
        /// </summary>
        public void PushCancel()
        {
            this.OK = false;
            if (Completed != null)
            {
                Completed(this, EventArgs.Empty);
            }
        }


        /// <summary>
        /// Running result and the operation waiting for its right operand. Each operator applies
        /// the pending one and then stores its own. Trace: "5" then plus stores 5; "3" then equals
        /// computes 5 + 3 = 8 and shows "8".
        /// </summary>
        decimal accumulator = 0;
        Action<decimal, decimal> lastOperation = null;


        public void PushPlus()
        {
            ExecuteLastOperation();
            lastOperation = delegate (decimal a, decimal b)
            {
                accumulator = a + b;
            };
        }

        public void PushMinus()
        {
            ExecuteLastOperation();
            lastOperation = delegate (decimal a, decimal b)
            {
                accumulator = a - b;
            };
        }

        public void PushMultiply()
        {
            ExecuteLastOperation();
            lastOperation = delegate (decimal a, decimal b)
            {
                accumulator = a * b;
            };
        }

        public void PushDivide()
        {
            ExecuteLastOperation();
            lastOperation = delegate (decimal a, decimal b)
            {
                // A zero divisor leaves the left operand unchanged instead of throwing, so 8
                // divided by 0 shows 8.
                accumulator = b != 0 ? (a / b) : a;
            };
        }

        public void PushEqual()
        {
            ExecuteLastOperation();
        }

        /// <summary>
        /// Always arms ResetOnNextPush so the next digit starts a new operand. If an operation is
        /// pending, it combines the accumulator with the shown value and displays the result, which
        /// stays in the accumulator for chaining. Otherwise the shown value becomes the
        /// accumulator.
        /// </summary>
        private void ExecuteLastOperation()
        {
            ResetOnNextPush = true;
            if (lastOperation != null)
            {
                lastOperation(accumulator, decimal.Parse(this.Result));
                SetResult(accumulator);

                lastOperation = null;
                return;
            }


            if (String.IsNullOrEmpty(this.Result))
                return;

            accumulator = decimal.Parse(this.Result);
        }

        /// <summary>
        /// Static, so one value is shared by all instances: Show sets it, and the Completed handler
        /// from any Show clears it.
        /// </summary>
        public static bool IsKeyboardVisible { get => _IsKeyboardVisible; }

        private static bool _IsKeyboardVisible;

        public static void Show(NumKeyboard nkb, IPopupWrapper popupControl,
                                 string initialText = null,
                                 Action<string> okAction = null,
                                 NumKeyboardMode mode = NumKeyboardMode.Number,
                                 string title = null,
                                 bool acceptNegativeValues = false)
        {
            nkb.Initialize(initialText, mode, title);

            // Each Show replaces the handler attached by the previous Show on the same nkb.
            if (nkb.completedHandler != null) nkb.Completed -= nkb.completedHandler;
            nkb.completedHandler = delegate (object s, EventArgs a)
            {
                if (nkb.OK)
                {
                    popupControl.Hide();
                    if (mode == NumKeyboardMode.Text)
                    {
                        if (okAction != null) okAction(nkb.Result);
                    }
                    else
                    {
                        decimal dblVal = 0;
                        if (nkb.TryGetNumber(ref dblVal))
                        {
                            // The value is parsed back from Result, and negatives become zero
                            // unless acceptNegativeValues is set. okAction receives plain decimal
                            // text without grouping, so "1,234.5" arrives as "1234.5".
                            if (dblVal < 0 && !acceptNegativeValues) dblVal = 0;
                            if (okAction != null) okAction(dblVal.ToString());
                        }
                    }
                }
                _IsKeyboardVisible = false;
            };
            nkb.Completed += nkb.completedHandler;

            _IsKeyboardVisible = true;

            popupControl.Show();
        }

    }


}
