/*
 * Adapts a NumberEditor to INativeStepper. The base control wraps the editor's Content view, Value
 * reads and writes the editor directly, and each editor ValueChanged is re-raised as Change with
 * this wrapper as sender.
 */
using System;
using Geometry.Core.UI;
using Android.Widget;
using Android.Views;
using Android.Graphics;
using Android.Extra;

namespace Geometry.UI.Core
{
    public class NativeStepper : NativeControl, INativeStepper
    {
        public NativeStepper(NumberEditor picker)
            : base(picker.Content)
        {
            _editor = picker;
            picker.ValueChanged += (sender, e) =>
                {
                    // A change that happens before any handler subscribes is dropped.
                    if (Change != null)
                        Change(this, EventArgs.Empty);
                };
        }

        NumberEditor _editor;

        #region INativeStepper impl

        public int Value
        {
            get
            {
                return _editor.Value;
            }
            set
            {
                _editor.Value = value;
            }
        }

        public event EventHandler Change;

        #endregion
    }
}
