/*
 * Builds a calculator-style keypad as a five-column GridLayout: a result label across the top row
 * and one inflated button per entry of ButtonsOrder below it. Every button's click forwards its
 * NumpadButton key to a NumpadController, which is created last in Build and is handed this view
 * as its INumpadControl. Text reads and writes the label, while Value and ResetValue pass straight
 * through to that controller. Changed and Complete are raised only through OnChanged and
 * OnComplete.
 */
using System;
using System.Collections.Generic;

using Android.Content;
using Android.Util;
using Android.Widget;
using Android.Views;
using Android.Graphics;
using Android.Graphics.Drawables;

using Geometry.Core.View;

using Geometry.UI.Core;

namespace Android.Extra
{
	/// <summary>
	/// Needs one of the three constructors to run, since each one calls Build to create the label,
	/// the buttons and the controller.
	/// </summary>
	public class NumpadView: GridLayout, INumpadControl
	{
		private TextView _label;
		private const int DefaultColumnCount = 5;
		private int _padding;
		private NumpadController _controller;
		private readonly NumpadButton[] AllButtons = {
			NumpadButton.CLEAR, NumpadButton.DIGIT_0, NumpadButton.DIGIT_1, NumpadButton.DIGIT_2,
			NumpadButton.DIGIT_3, NumpadButton.DIGIT_4, NumpadButton.DIGIT_5, NumpadButton.DIGIT_6,
			NumpadButton.DIGIT_7, NumpadButton.DIGIT_8, NumpadButton.DIGIT_9, NumpadButton.FUNC_ADD,
			NumpadButton.FUNC_COS, NumpadButton.FUNC_DIVIDE, NumpadButton.FUNC_EQUAL, NumpadButton.FUNC_MULTIPLY,
			NumpadButton.FUNC_SIGN, NumpadButton.FUNC_SIN, NumpadButton.FUNC_SQRT, NumpadButton.FUNC_SUBTRACT,
			NumpadButton.FUNC_TAN, NumpadButton.PI, NumpadButton.DOT, NumpadButton.SQUARE, NumpadButton.BACKSPACE,
			NumpadButton.FUNC_REVERSE, NumpadButton.FUNC_ACOS, NumpadButton.FUNC_ASIN, NumpadButton.FUNC_ACOS,
			NumpadButton.FUNC_POWER
		};
		/// <summary>
		/// Placement is by position in this array, not by how the lines are grouped: entry k goes
		/// to grid row 1 + k / 5 and column k % 5. For example, PI at index 5 lands in row 2,
		/// column 0. The order must also match _buttons so that GetButton can find a view by index.
		/// </summary>
		private readonly NumpadButton[] ButtonsOrder = {
			NumpadButton.SQUARE,    NumpadButton.FUNC_SQRT, NumpadButton.FUNC_POWER,
			NumpadButton.CLEAR,     NumpadButton.BACKSPACE, NumpadButton.PI,
			NumpadButton.DIGIT_7,   NumpadButton.DIGIT_8,   NumpadButton.DIGIT_9,   NumpadButton.FUNC_ADD, NumpadButton.FUNC_TAN,
			NumpadButton.DIGIT_4,   NumpadButton.DIGIT_5,   NumpadButton.DIGIT_6,   NumpadButton.FUNC_SUBTRACT, NumpadButton.FUNC_SIN,
			NumpadButton.DIGIT_1,   NumpadButton.DIGIT_2,   NumpadButton.DIGIT_3,   NumpadButton.FUNC_MULTIPLY, NumpadButton.FUNC_COS,
			NumpadButton.FUNC_SIGN, NumpadButton.DOT,       NumpadButton.DIGIT_0,   NumpadButton.FUNC_DIVIDE, NumpadButton.FUNC_REVERSE,
			NumpadButton.FUNC_ACOS, NumpadButton.FUNC_ASIN, NumpadButton.FUNC_ATAN, NumpadButton.FUNC_EQUAL
		};
		/// <summary>
		/// Keys listed here keep the default button look; every other key is recoloured in Build.
		/// </summary>
		private readonly NumpadButton[] DigitButtons = {
			NumpadButton.DIGIT_7, NumpadButton.DIGIT_8, NumpadButton.DIGIT_9,
			NumpadButton.DIGIT_4, NumpadButton.DIGIT_5, NumpadButton.DIGIT_6,
			NumpadButton.DIGIT_1, NumpadButton.DIGIT_2, NumpadButton.DIGIT_3,
			NumpadButton.DIGIT_0
		};
		private const int Precision = 14;
		private const int MaxLength = 16;
		/// <summary>
		/// Filled in the same order as ButtonsOrder, one view per entry.
		/// </summary>
		private List<View> _buttons = new List<View>();
		
		public NumpadView(Context context): base(context) 
		{
			Build();
		}
		
		public NumpadView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Build();
		}
		
		public NumpadView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Build();
		}
		
		private void Build() {
			ColumnCount = DefaultColumnCount;
			_padding = (int)Context.Resources.GetDimension(Resource.Dimension.NumpadViewPadding);
			_label = new TextView(Context);
			_label.Text = "0";
			_label.SetTextAppearance(Context, Resource.Style.NumpadViewLabelTextStyle);
			var p = new LayoutParams();
			// The label takes row 0 and spans all five columns, so the buttons start at row 1.
			p.RowSpec = InvokeSpec(0, GridLayout.Fill);
			p.ColumnSpec = InvokeSpec(0, DefaultColumnCount, RightAlighment);
			SetDefaultMargins(p);
			AddView(_label, p);
			
			int rowIndex = 1;
			int columnIndex = 0;
			foreach (NumpadButton key in ButtonsOrder) {
				var inflater = (LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService);
				View btn = null;
				// Backspace is inflated as an ImageButton showing an icon, and every other key as
				// a Button captioned with key.Caption.
				if (key == NumpadButton.BACKSPACE) {
					var ib = inflater.Inflate(Resource.Layout.NumpadButtonBackspace, null, false) as ImageButton;
					btn = ib;
					ib.SetImageResource(Resource.Drawable.ic_keyboard_backspace_black);
				} else {
					var b = inflater.Inflate(Resource.Layout.NumpadButton, null, false) as Button;
					btn = b;
					b.Text = key.Caption;
				}
				if (key == NumpadButton.FUNC_EQUAL) {
					SetButtonColors(btn as Button, Resource.Color.red_vlight, Resource.Color.white);
				} else if (key == NumpadButton.BACKSPACE) {
					// Tinted directly because SetButtonColors accepts only a Button, and an
					// ImageButton is not one.
					btn.Background.SetColorFilter(Resources.GetColor(Resource.Color.red_medium), PorterDuff.Mode.Multiply);
				} else if (Array.IndexOf(DigitButtons, key) < 0) {
					SetButtonColors(btn as Button, Resource.Color.red_medium, Resource.Color.white);
				}
				// The handler reads _controller when it is clicked, not when it is attached, so
				// creating the controller after the loop still works.
				btn.Click += delegate {
					_controller.ExecuteCommand(key);
				};
				_buttons.Add(btn);
				p = new LayoutParams(InvokeSpec(rowIndex), InvokeSpec(columnIndex, GridLayout.Fill));
				p.Width = (int)Context.Resources.GetDimension(Resource.Dimension.NumpadViewButtonWidth);
				p.Height = (int)Context.Resources.GetDimension(Resource.Dimension.NumpadViewButtonHeight);
				SetDefaultMargins(p);
				AddView(btn, p);
				columnIndex++;
				// Wraps to the next row after the fifth column. With 30 keys this fills rows 1 to
				// 6.
				if (columnIndex == DefaultColumnCount) {
					columnIndex = 0;
					rowIndex++;
				}
			}
			
			_controller = new NumpadController(this);
		}
		
		/// <summary>
		/// Gives an InsetDrawable background no tint and sets the text to the colour instead. Any
		/// other background is multiply-tinted, and the text colour changes only when
		/// textColorResourceId is given.
		/// </summary>
		private void SetButtonColors(Button button, int colorResourceId, int? textColorResourceId = null) {
			Color c = Resources.GetColor(colorResourceId);
			if (button.Background is InsetDrawable) {
				button.SetTextColor(c);
			} else {
				button.Background.SetColorFilter(c, PorterDuff.Mode.Multiply);
				if (textColorResourceId != null) {
					button.SetTextColor(Resources.GetColor((int)textColorResourceId));
				}
			}
		}
		
		public event EventHandler Complete;
		
		public event EventHandler Changed;

		public string Text
		{
			get { return _label.Text; }
			set { _label.Text = value; }
		}
		
		public double Value 
		{
			get { return _controller.Value; }
			set { _controller.Value = value; }
		}
		
		public bool ResetValue {
			get { return _controller.ResetValue; }
			set { _controller.ResetValue = value; }
		}

		public void OnChanged() {
			if (Changed != null) {
				Changed(this, EventArgs.Empty);
			}
		}
		
		public void OnComplete()
		{
			if (Complete != null) {
				Complete(this, EventArgs.Empty);
			}
		}
		
		/// <summary>
		/// Returns null for a key that is not in ButtonsOrder.
		/// </summary>
		private View GetButton(NumpadButton btn) {
			var index = Array.IndexOf(ButtonsOrder, btn);
			return index >= 0 ? _buttons[index] : null;
		}
		
		private void SetDefaultMargins(LayoutParams p) {
			p.SetMargins(_padding, _padding, _padding, _padding);
		}
	}
}
