/*
 * Adapts an Android Button to INativeButtonControl. It re-raises the button's Click as Clicked,
 * with this wrapper as sender, and proxies Text to the button.
 */
using System;
using Geometry.Core.UI;
using Android.Widget;
using Android.Views;

namespace Geometry.UI.Core
{
    public class NativeButton : NativeControl, INativeButtonControl
    {
        public NativeButton(Button button)
            : base(button)
        {
            button.Click += (sender, e) =>
                {
                    // The null check covers a click that arrives before any handler subscribes.
                    if (Clicked != null)
                        Clicked(this, EventArgs.Empty);
                };
        }

        #region INativeButtonControl impl

        public event EventHandler Clicked;

        public string Text
        {
            get
            {
                // View is cast with as, so this relies on the wrapped view being the Button given
                // to the constructor.
                return (View as Button).Text;
            }
            set
            {
                (View as Button).Text = value;
            }
        }

        #endregion
    }
}
