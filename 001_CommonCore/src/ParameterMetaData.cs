/*
 * Describes one editable parameter: its kind, numeric id, label, current value, optional minimum,
 * maximum and step, and a list of labelled value options. Labels can be computed: getLabel calls
 * the label function and falls back to the fixed label when it returns null. ValueLabel tries the
 * value-label function, then the first option whose value Compare matches, then the value's own
 * text. Compare chooses its equality rule from the parameter type.
 */
using System;
using System.Collections.Generic;

namespace Common.Core
{
	public enum ParameterType
	{
		TEXT,
		SWITCH,
		COLOR,
		OBJECT,
		NUMBER_BOUND,
		NUMBER,
		METRIC,
		TEXT_MULTYLINE,
		LINE_STYLE,
		LINE_WIDTH,
		POINT_STYLE,
	}
	
	
	[Flags]
	public enum ParameterFlag:int
	{
		/// <summary>
		/// These are bit values, so Alpha | Scale gives 3 and Flags can hold both at once.
		/// </summary>
		Alpha = 0x0001,
		Scale = 0x0002
	}

	
	public class ParameterMetaData {
		
		public delegate string FormatFunction(ParameterMetaData param);
		
		private ParameterType type;
		
		private int miId;
		private string msLabel;
		private FormatFunction mLabelFunction;
		
		private FormatFunction mValueLabelFunction;
		
		private object mValue;
		private bool mbEditable;
		
		private object mMinValue;
		private object mMaxValue;
		private object mStep;
		
		private bool mbEnabled = true;
		
		private List<ParameterValueOption> mOptions = new List<ParameterValueOption>();
		
		public ParameterMetaData (ParameterType type, int aiId, string asLabel, object aValue, 
			bool abEditable = true, FormatFunction aLabelFunction = null, bool abEnabled = true)
		{
			this.type = type;
			this.miId = aiId;
			this.msLabel = asLabel;
			mValue = aValue;
			mbEditable = abEditable;
			mbEnabled = abEnabled;
			this.mLabelFunction = aLabelFunction;
		}
		
		public ParameterFlag Flags {
			get; 
			set;
		}
		
		public string ValueLabel {
			get {
				// A value-label function takes precedence over any options.
				if (mValueLabelFunction != null) {
					return mValueLabelFunction(this);
				}
				if (this.mOptions.Count > 0){
					foreach(ParameterValueOption option in this.mOptions){
						// The first match wins; e.g. options ("Off", 0) and ("On", 1) on a NUMBER
						// parameter holding 1 yield "On".
						if (this.Compare(option.value)){
							return option.getLabel();
						}
					}
				}
				// This is reached only when no function is set and no option matches, so the value
				// must then be non-null.
				return this.value.ToString();
			}
		}
		
		public virtual ParameterType getDataType()
		{
			return type;
		}
		
		public virtual int getId()
		{
			return miId;
		}
		
		public virtual string getLabel()
		{
			string labelLabel = (this.mLabelFunction == null) ? null : this.mLabelFunction(this);
			return (labelLabel == null) ? msLabel : labelLabel;
		}

		public virtual object value {
			get { return this.mValue; }
			set { mValue = value; }
		}
		
		public virtual object getMinimum()
		{
			return mMinValue;
		}
		
		public virtual void setMinimum(object aValue)
		{
			mMinValue = aValue;
		}

		public virtual object getMaximum()
		{
			return mMaxValue;
		}
		
		public virtual void setMaximum(object aValue)
		{
			mMaxValue = aValue;
		}

		public virtual object getStep()
		{
			return mStep;
		}

		public virtual void setStep(object aValue)
		{
			mStep = aValue;
		}

		public virtual bool getIsEditable()
		{
			return mbEditable;
		}
		
		public virtual bool getEnabled()
		{
			return mbEnabled;
		}
		
		public virtual void setEnabled(bool abValue)
		{
			mbEnabled = abValue;
		}

		public virtual List<ParameterValueOption> getOptions()
		{
			return mOptions;
		}
		
		public virtual FormatFunction getValueLabelFunction ()
		{
			return mValueLabelFunction;
		}
		
		public virtual void setValueLabelFunction (FormatFunction aValue)
		{
			mValueLabelFunction = aValue;
		}
		
		public bool Compare(object value) {
			switch (this.getDataType ()) {
			case ParameterType.NUMBER:
			case ParameterType.NUMBER_BOUND:
			case ParameterType.METRIC:
				// Both sides are unboxed as the argument's type, so the stored value must be boxed
				// as that same type; an argument of any other type, such as float, gives false.
				if (value is int)
					return (int)value == (int)this.mValue;
				else if (value is double) 
					return (double)value == (double)this.mValue;
				else 
					return false;
			case ParameterType.TEXT:
			case ParameterType.TEXT_MULTYLINE:
				// Text compares string forms, so 5 and "5" count as equal.
				return value.ToString() == this.mValue.ToString();
			default:
				// object.Equals treats two nulls as equal and compares boxed values by value.
				return object.Equals(this.mValue, value);
			}
		}
	}
}
