/*
 * Shows an integer preference as a dialog holding a NumberPicker limited to 0 to 100. The value is
 * kept in _value and saved as an int. The starting value comes from the stored preference or from
 * the XML default that OnGetDefaultValue reads. Each time the dialog view is bound, the picker is
 * filled from _value, and the picker is read back only when the dialog closes with the positive
 * button.
 */
using System;

using Android.Content;
using Android.Preferences;
using Android.Util;
using Android.Widget;
using Android.Views;
using Android.Content.Res;

namespace Android.Extra
{
	public class NumberPreference : DialogPreference 
	{
		/// <summary>
		/// Last accepted or restored value; it seeds the picker each time the dialog is bound.
		/// </summary>
		private int _value;
		/// <summary>
		/// Dialog view from the latest bind; Picker searches it, so Picker is null before the first
		/// bind.
		/// </summary>
		private View _view;
		    
		public NumberPreference(Context context, IAttributeSet attrs) :
       		base(context, attrs)
	    {
			Create();
		}	

		public NumberPreference(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership owner) : base(javaReference, owner) 
		{
			Create();
		}
	
		/// <summary>
		/// Shared by both constructors: the layout must contain the numberPickerPref picker that
		/// Picker looks up.
		/// </summary>
		private void Create()
		{
			DialogLayoutResource = Resource.Layout.NumberPickerPref;
			SetPositiveButtonText(Android.Resource.String.Ok);
			SetNegativeButtonText(Android.Resource.String.Cancel);
		}

	    protected override void OnDialogClosed (bool positiveResult)
	    {
	        // Cancel leaves both _value and the stored value unchanged.
	        if (positiveResult) {
	            _value = Picker.Value;
	            PersistInt(Picker.Value);
	        }

	        base.OnDialogClosed (positiveResult);
    	}
    	
    	protected override Java.Lang.Object OnGetDefaultValue (TypedArray a, int index)
	    {
	        // A default attribute missing from the XML yields 0.
	        return a.GetInt(index, 0);
    	}
    	
    	protected override void OnSetInitialValue (bool restorePersistedValue, Java.Lang.Object defaultValue)
    	{
	        base.OnSetInitialValue (restorePersistedValue, defaultValue);

	        // With nothing to restore, the XML default is taken and written at once so later reads
	        // find a stored value.
	        if (restorePersistedValue) {
	            _value = GetPersistedInt(0);
	        } else {
	            _value = (int)(Java.Lang.Integer)defaultValue;
	            PersistInt(_value);
	        }
    	}
    	
    	protected override void OnBindDialogView (View view)
    	{
    		base.OnBindDialogView (view);
    		_view = view;
	        // The range is fixed at 0 to 100 before the value is set.
	        if (Picker != null) {
	            Picker.MinValue = 0;
	            Picker.MaxValue = 100;
	            Picker.Value = _value;
	        }
    	}
    	
    	private NumberPicker Picker {
    		get {
    			if (_view == null) {
    				return null;
    			}
    			return _view.FindViewById<NumberPicker>(Resource.Id.numberPickerPref);
    		}
    	}
	}
}
