/*
 * Groups parameter descriptions under a label, with a header flag that starts true; getParameters
 * returns the live list, so callers add parameters to it directly.
 */
using System.Collections.Generic;

namespace Common.Core
{
	public class CategoryMetaData
	{
		private string msLabel;
		private bool mbHasHeader = true;
		
		private List<ParameterMetaData> maParameters = new List<ParameterMetaData>();
		
		public CategoryMetaData(string asLabel)
		{
			msLabel = asLabel;
		}
		
		
		public string getLabel()
		{
			return msLabel;
		}

		public void setLabel(string asValue)
		{
			msLabel = asValue;
		}

		public bool getHasHeader ()
		{
			return mbHasHeader;
		}
		
		public void setHasHeader (bool abValue)
		{
			mbHasHeader = abValue;
		}
		
		public List<ParameterMetaData> getParameters()
		{
			return maParameters;
		}
	}
}
