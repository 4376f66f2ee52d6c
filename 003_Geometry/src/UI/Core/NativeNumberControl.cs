/*
 * Makes a button show a distance, formatted in the converter's units, and edit it with a number
 * pad. Each click builds a new dialog whose NumpadView starts at the current Value. OK writes the
 * pad's value back and raises Changed; Cancel leaves everything unchanged.
 */
using System;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.Extra;
using Geometry.Core.Calc;
using Geometry.Core.Formatters;
using Geometry.Core.UI;

namespace Geometry.UI.Core
{
    /// <summary>
    /// Android implementation of a button showing a distance that is edited with a number pad.
    /// </summary>
    public class NativeNumberControl : NativeControl, INativeNumberControl
    {
        ICoordinateConverter _converter;
        double _value;

        public NativeNumberControl(Button button, ICoordinateConverter converter)
            : base(button)
        {
            _converter = converter;
            button.Click += (object sender, EventArgs e) =>
            {
                var builder = new Android.Support.V7.App.AlertDialog.Builder(View.Context);
                builder.SetTitle(View.Resources.GetText(Resource.String.enter_number));

                var layout = new LinearLayout(View.Context);
                var numpad = new NumpadView(View.Context);
                numpad.Value = Value;
                layout.SetHorizontalGravity(GravityFlags.CenterHorizontal);
                layout.SetVerticalGravity(GravityFlags.CenterVertical);
                layout.AddView(numpad, new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent));
                builder.SetView(layout);

                builder.SetPositiveButton(Resource.String.button_ok, (object sender1, DialogClickEventArgs e1) =>
                {
                    Value = numpad.Value;
                    // Changed is raised only from the OK button, not when Value is set in code.
                    if (Changed != null)
                    {
                        Changed(this, EventArgs.Empty);
                    }
                });
                builder.SetNegativeButton(Resource.String.button_cancel, (object sender1, DialogClickEventArgs e1) =>
                {
                });

                builder.Create().Show();
            };
        }

        public double Value
        {
            get { return _value; }
            set
            {
                _value = value;
                // Measure(0, 0) passes unspecified measure specs, so the button works out the size
                // its new text needs.
                Button.Text = FormatterUtil.formatUnitsDistance(value, _converter);
                Button.Measure(0, 0);
            }
        }

        public event EventHandler Changed;

        Button Button
        {
            // The base control holds the button passed to the constructor, so this cast yields
            // that button.
            get { return View as Button; }
        }
    }
}
