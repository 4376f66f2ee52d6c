/*
 * Drives a calculator keypad. Each button press updates a stack of operands and a stack of pending
 * binary operations, and mirrors the current value into an INumpadControl as text. The top operand
 * holds the value on display: unary functions replace it, binary operators push themselves, and
 * equals or DONE reduce the stacks from the top. Two flags govern entry: _newOperand defers
 * pushing a new operand until something is actually entered, and _resetValue makes the next digit
 * start fresh instead of extending the displayed text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Common.Core.Resources;

namespace Geometry.Core.View
{
    public class NumpadController
    {
        /// <summary>
        /// Digits in keypad layout order: rows 7 8 9, 4 5 6 and 1 2 3, then 0.
        /// </summary>
        public static readonly NumpadButton[] DigitButtons = { NumpadButton.DIGIT_7, NumpadButton.DIGIT_8, NumpadButton.DIGIT_9, NumpadButton.DIGIT_4, NumpadButton.DIGIT_5, NumpadButton.DIGIT_6, NumpadButton.DIGIT_1, NumpadButton.DIGIT_2, NumpadButton.DIGIT_3, NumpadButton.DIGIT_0 };

        private INumpadControl _control;
        private const int Precision = 14;
        /// <summary>
        /// Limits both the typed text and the formatted display to 16 characters.
        /// </summary>
        private const int MaxLength = 16;
        private double _value;
        private bool _newOperand = false;
        private bool _resetValue = true;
        private List<double> _operands = new List<double>();
        private List<NumpadButton> _operations = new List<NumpadButton>();

        /// <summary>
        /// The display starts at 0 while the operand stack is still empty; the first value set adds
        /// the first operand.
        /// </summary>
        public NumpadController(INumpadControl control)
        {
            _control = control;
            _control.Text = "0";
        }

        public void Cleanup()
        {
            _control = null;
        }
        public double Value
        {
            get { return _value; }
            set 
            {
                // Values of 10^16 or more are ignored without any change. For negative values and
                // zero the order is NaN or negative infinity, so they pass.
                var order = Math.Log10(value);
                if (order >= MaxLength)
                    return;
                _value = value;
                _control.Text = FormatValue(_value, MaxLength);
                _control.OnChanged();
                // Setting Value overwrites the top operand, or creates the first one when none
                // exist, which keeps the stack and the display in step.
                if (_operands.Count > 0)
                    _operands[_operands.Count - 1] = _value;
                else
                    _operands.Add(_value);
            }
        }

        /// <summary>
        /// Lets callers make the next digit replace the display instead of extending it.
        /// </summary>
        public bool ResetValue {
            get { return _resetValue; }
            set { _resetValue = value; }
        }

        public void PasteValue(double v)
        {
            // After an operator, the pasted value becomes a new operand; otherwise it replaces the
            // current one. The next digit then starts a fresh entry.
            if (_newOperand)
            {
                _operands.Add(0);
                _newOperand = false;
            }
            ReplaceValue(v);
            _resetValue = true;
        }


        public void ExecuteCommand(NumpadButton btn)
        {
            if (btn == NumpadButton.CLEAR)
            {
                // Clear empties both stacks; setting Value afterwards adds a single 0 operand.
                _operands = new List<double>();
                _operations = new List<NumpadButton>();
                Value = 0;
                _newOperand = false;
                _resetValue = false;
            } 
            else if ((btn == NumpadButton.DIGIT_0) || (btn == NumpadButton.DIGIT_1) || (btn == NumpadButton.DIGIT_2) || 
                     (btn == NumpadButton.DIGIT_3) || (btn == NumpadButton.DIGIT_4) || (btn == NumpadButton.DIGIT_5) ||
                     (btn == NumpadButton.DIGIT_6) || (btn == NumpadButton.DIGIT_7) || (btn == NumpadButton.DIGIT_8) || 
                     (btn == NumpadButton.DIGIT_9) || (btn == NumpadButton.DOT))
            {
                AppendToValue(btn.Caption);
            }
            else if (btn == NumpadButton.PI)
            {
                // Like PasteValue, π starts a new operand when an operator is pending.
                if (_newOperand)
                {
                    _operands.Add(0);
                    _newOperand = false;
                }
                ReplaceValue(Math.PI);
                _resetValue = true;
            }
            else if (btn == NumpadButton.FUNC_COS)
            {
                // Math's trig functions take and return radians.
                ReplaceValue(Math.Cos(Value));
                _resetValue = true;
            }
            else if (btn == NumpadButton.FUNC_SIN)
            {
                ReplaceValue(Math.Sin(Value));
                _resetValue = true;
            } 
            else if (btn == NumpadButton.FUNC_TAN)
            {
                ReplaceValue(Math.Tan(Value));
                _resetValue = true;
            } 
            else if (btn == NumpadButton.DONE)
            {
                CompleteAll();
                OnComplete();
            } 
            else if (btn == NumpadButton.FUNC_SIGN)
            {
                // A sign change leaves _resetValue as it was, so further digits may continue the
                // typed text.
                ReplaceValue(-Value);
            }
            else if (btn == NumpadButton.FUNC_SQRT)
            {
                ReplaceValue(Math.Sqrt(Value));
                _resetValue = true;
            }
            else if (btn == NumpadButton.SQUARE)
            {
                ReplaceValue(Value * Value);
                _resetValue = true;
            }
            else if ((btn == NumpadButton.FUNC_ADD) || (btn == NumpadButton.FUNC_SUBTRACT))
            {
                // Addition and subtraction bind loosest, so everything pending is reduced before
                // the operator is pushed; 2×3+ leaves 6 with + pending.
                CompleteAll();
                AppendOperation(btn);
                _resetValue = true;
                _newOperand = true;
            }
            else if ((btn == NumpadButton.FUNC_DIVIDE) || (btn == NumpadButton.FUNC_MULTIPLY) || (btn == NumpadButton.FUNC_POWER))
            {
                // A multiplication or division first reduces the pending multiplications,
                // divisions and powers from the left; a power binds tighter and reduces nothing.
                // For example, 1+2×3× becomes 1+6×, which keeps + waiting.
                if (!_newOperand && btn != NumpadButton.FUNC_POWER)
                    while ((_operations.Count > 0) && (_operations[_operations.Count - 1] != NumpadButton.FUNC_ADD) && (_operations[_operations.Count - 1] != NumpadButton.FUNC_SUBTRACT))
                        if (!CompleteFunction())
                            break;
                AppendOperation(btn);
                _resetValue = true;
                _newOperand = true;
            }
            else if (btn == NumpadButton.FUNC_EQUAL)
            {
                 CompleteAll();
            }
            else if (btn == NumpadButton.FUNC_ASIN)
            {
                ReplaceValue(Math.Asin(Value));
                _resetValue = true;
            }
            else if (btn == NumpadButton.FUNC_ACOS)
            {
                ReplaceValue(Math.Acos(Value));
                _resetValue = true;
            }
            else if (btn == NumpadButton.FUNC_ATAN)
            {
                ReplaceValue(Math.Atan(Value));
                _resetValue = true;
            }
            else if (btn == NumpadButton.FUNC_REVERSE)
            {
                // The reciprocal of zero is skipped, leaving the value unchanged.
                if (Value != 0)
                {
                    ReplaceValue(1 / Value);
                    _resetValue = true;
                }
            }
            else if (btn == NumpadButton.BACKSPACE)
            {
                Backspace();
            }
        }

        private void AppendOperation(NumpadButton btn)
        {
            // An operator pressed right after another replaces the pending one, so 5 + × means 5
            // ×; no operand is pushed in between.
            if (_newOperand)
            {
                if (_operations.Count > 0)
                    _operations[_operations.Count - 1] = btn;
            }
            else
                _operations.Add(btn);
        }

        private void OnComplete()
        {
            _control.OnComplete();
        }

        private void ReplaceValue(double newValue)
        {
            Value = newValue;
        }

        private void AppendOperand(double value)
        {
            _operands.Add(value);
            
        }

        private void CompleteAll()
        {
            // Reduces from the top until no operations remain or one cannot be applied for lack of
            // two operands.
            while (_operations.Count > 0)
                if (!CompleteFunction())
                    break;
        }

        private bool CompleteFunction()
        {
            if ((_operations.Count > 0) && (_operands.Count >= 2))
            {
                // The top two operands and the top operation are combined, and division by zero
                // yields 0. With operands [1, 2, 3] and operations [+, ×], one call gives 2×3 = 6
                // and leaves [1, 6] with [+]; a further call gives 7.
                var operand1 = _operands[_operands.Count - 2];
                var operand2 = _operands[_operands.Count - 1];
                var task = _operations[_operations.Count - 1];
                if (task == NumpadButton.FUNC_ADD)
                    Value = operand1 + operand2;
                else if (task == NumpadButton.FUNC_DIVIDE)
                {
                    if (operand2 != 0)
                        Value = operand1 / operand2; 
                    else
                        Value = 0;
                }
                else if (task == NumpadButton.FUNC_SUBTRACT)
                    Value = operand1 - operand2; 
                else if (task == NumpadButton.FUNC_MULTIPLY)
                    Value = operand1 * operand2; 
                else if (task == NumpadButton.FUNC_POWER)
                    Value = Math.Pow(operand1, operand2);
                // Setting Value has already written the result into the top operand; removing the
                // operand below it and rewriting the top leaves the result alone in its place.
                _operands.RemoveAt(_operands.Count - 2);
                _operands[_operands.Count - 1] = Value;
                _operations.RemoveAt(_operations.Count - 1);
                _resetValue = true;
                return true;
            }
            return false;
        }

        private void AppendToValue(string text)
        {
            var current = _control.Text;
            // The first digit after a result or an operator starts from 0 and, if an operator is
            // pending, pushes the new operand now.
            if (_resetValue)
            {
                _resetValue = false;
                current = "0";
                if (_newOperand)
                {
                    _operands.Add(0);
                    _newOperand = false;
                }
            }
            // Input beyond 16 characters is ignored, as is a second dot.
            if (current.Length < MaxLength)
            {
                if (!((text == ".") && (current.IndexOf(".") >= 0)))
                    current = current + text;
            }

            // Leading zeros are stripped unless followed by a dot, so "05" becomes "5" while "0.5"
            // stays.
            while ((current.Length > 1) && (current.Substring(0, 1) == "0"))
            {
                if (current.Substring(1, 1) == ".")
                    break;
                current = current.Substring(1);
            }
            if (current == ".")
                current = "0.";
            double val = 0.0;
            // Parsing uses the invariant culture to match the dot typed here. The display then
            // shows the typed text, such as "2.50", in place of the formatted value the setter
            // wrote.
            if (Double.TryParse(current, System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out val))
            {
                ReplaceValue(val);
                _control.Text = current;
                _control.OnChanged();
            }
        }

        private string FormatValue(double value, int precision)
        {
            // The value is written in fixed-point form and retried with one fewer decimal while
            // the text exceeds 16 characters. For 100, "100.00000000000000" is 18 long, so 12
            // decimals are used.
            var str = value.ToString("F" + precision.ToString(), CultureInfo.InvariantCulture);
            if ((str.Length > MaxLength) && (precision > 1))
            {
                return FormatValue(value, precision - 1);
            }
            var arr = str.ToCharArray();
            // Trailing zeros and then a bare dot are trimmed, stopping at the first other digit,
            // so "100.000000000000" becomes "100" and "2.50000000000000" becomes "2.5".
            for (int cou1 = arr.Length - 1; cou1 >= 0; cou1--)
                if (arr[cou1] == '0')
                    str = str.Substring(0, str.Length - 1);
                else
                {
                    if (arr[cou1] == '.')
                        str = str.Substring(0, str.Length - 1);
                    break;
                }
            // A tiny negative value can format as "-0" after trimming, which is shown as "0".
            if (str == "-0")
                str = "0";
            return str;
        }

        private void Backspace()
        {
            var current = _control.Text;
            // Removes the last character of the display, falling back to "0" when only one
            // character is left.
            if (current.Length > 1)
                current = current.Substring(0, current.Length - 1);
            else
                current = "0";
            double val = 0.0;
            // If the remainder does not parse, as with "-" left from "-5", neither the value nor
            // the display changes.
            if (Double.TryParse(current, System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out val))
            {
                ReplaceValue(val);
                _control.Text = current;
                _control.OnChanged();
            }
        }
    }
}
