/*
 * Defines the fixed set of keypad buttons as shared static instances, each carrying only its
 * display caption. The numpad controller identifies buttons by comparing these instances by
 * reference, so the caption only sets what is shown, and two buttons may share one. None and
 * BACKSPACE both have an empty caption yet remain distinct.
 */
using System;
using Common.Core.Resources;

namespace Geometry.Core.View
{
    public class NumpadButton
    {
        public NumpadButton(string caption)
        {
            Caption = caption;
        }

        /// <summary>
        /// The caption is fixed at construction; for digits and the dot it is also the text the
        /// controller appends to the entry.
        /// </summary>
        public string Caption { get; private set; }

        /// <summary>
        /// Placeholder with no caption, distinct by reference from every real button.
        /// </summary>
        public static readonly NumpadButton None = new NumpadButton(string.Empty);

        public static readonly NumpadButton DIGIT_0 = new NumpadButton("0");
        public static readonly NumpadButton DIGIT_1 = new NumpadButton("1");
        public static readonly NumpadButton DIGIT_2 = new NumpadButton("2");
        public static readonly NumpadButton DIGIT_3 = new NumpadButton("3");
        public static readonly NumpadButton DIGIT_4 = new NumpadButton("4");
        public static readonly NumpadButton DIGIT_5 = new NumpadButton("5");
        public static readonly NumpadButton DIGIT_6 = new NumpadButton("6");
        public static readonly NumpadButton DIGIT_7 = new NumpadButton("7");
        public static readonly NumpadButton DIGIT_8 = new NumpadButton("8");
        public static readonly NumpadButton DIGIT_9 = new NumpadButton("9");
        public static readonly NumpadButton CLEAR = new NumpadButton("C");
        public static readonly NumpadButton DOT = new NumpadButton(".");
        /// <summary>
        /// The confirm caption is read from the resource manager when these static fields are
        /// initialized, so it reflects the resources available at that moment.
        /// </summary>
        public static readonly NumpadButton DONE = new NumpadButton(ResourceManager.Instance.getString(String.Empty, "ButtonOK"));
        public static readonly NumpadButton PI = new NumpadButton("π");
        public static readonly NumpadButton SQUARE = new NumpadButton("x²");
        /// <summary>
        /// Its empty caption shows nothing; the controller recognises the key by reference alone.
        /// </summary>
        public static readonly NumpadButton BACKSPACE = new NumpadButton(string.Empty);

        public static readonly NumpadButton FUNC_EQUAL = new NumpadButton("=");
        public static readonly NumpadButton FUNC_ADD = new NumpadButton("+");
        public static readonly NumpadButton FUNC_SUBTRACT = new NumpadButton("-");
        public static readonly NumpadButton FUNC_DIVIDE = new NumpadButton("÷");
        public static readonly NumpadButton FUNC_MULTIPLY = new NumpadButton("×");
        public static readonly NumpadButton FUNC_SIGN = new NumpadButton("±");
        public static readonly NumpadButton FUNC_SQRT = new NumpadButton("√");
        public static readonly NumpadButton FUNC_SIN = new NumpadButton("sin");
        public static readonly NumpadButton FUNC_COS = new NumpadButton("cos");
        public static readonly NumpadButton FUNC_TAN = new NumpadButton("tan");
        public static readonly NumpadButton FUNC_ASIN = new NumpadButton("asin");
        public static readonly NumpadButton FUNC_ACOS = new NumpadButton("acos");
        public static readonly NumpadButton FUNC_ATAN = new NumpadButton("atan");
        public static readonly NumpadButton FUNC_REVERSE = new NumpadButton("1/x");
        /// <summary>
        /// Exponent key; pressing it reduces nothing pending, so a chain of powers is evaluated
        /// from the right and 2 x^y 3 x^y 2 gives 2^9 = 512.
        /// </summary>
        public static readonly NumpadButton FUNC_POWER = new NumpadButton("x^y");
    }
}
