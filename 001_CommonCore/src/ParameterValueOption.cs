/*
 * Pairs a display label with the value it stands for; ParameterMetaData.ValueLabel shows this
 * label when the parameter's value matches.
 */
using System;

namespace Common.Core
{
	public class ParameterValueOption
	{
		private string msLabel;
		private Object mValue;
		
		public ParameterValueOption(string asLabel, Object aValue)
		{
			msLabel = asLabel;
			mValue = aValue;
		}

		public virtual string getLabel()
		{
			return msLabel;
		}
	
		public virtual Object value {
			get { return mValue; }
		}
	}
}
