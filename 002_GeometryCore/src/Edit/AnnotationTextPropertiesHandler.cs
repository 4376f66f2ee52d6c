/*
 * Extends the text property list for annotation objects with a background colour and an opacity
 * slider, and gives them a fixed title.
 */
using System.Collections.Generic;
using Common.Core;
using Common.Core.Resources;
using Geometry.Core.Model;
using Geometry.Core.Resources;
using Geometry.Core.UI;

namespace Geometry.Core.Edit
{
	public class AnnotationTextPropertiesHandler : TextPropertiesHandler
	{
		/// <summary>
		/// The ids start at 100, so BackgroundAlpha is 101.
		/// </summary>
		private enum PropertyId
		{
			BackgroundColor = 100
			, BackgroundAlpha
		};

		public AnnotationTextPropertiesHandler(GraphPaper paper)
			: base(paper, GraphObjectType.TextAnnotation)
		{
		}

		public override List<Common.Core.CategoryMetaData> buildParameters(GraphObject obj)
		{
			// The base text parameters come first, and the two background entries are appended
			// after them, so the list returned is the one the base built.
			List<Common.Core.CategoryMetaData> properties = base.buildParameters(obj);

			TextAnnotationGraphObject lasng = obj as TextAnnotationGraphObject;
			addParameter(Common.Core.ParameterType.COLOR, (int)PropertyId.BackgroundColor, "BackgroundColor", getTextResource("PropBackgroundColor"), lasng.BackgroundColor);
			ParameterMetaData lspm4 = addParameter(Common.Core.ParameterType.NUMBER_BOUND, (int)PropertyId.BackgroundAlpha, "BackgroundAlpha", getTextResource("PropBackgroundAlpha"), lasng.BackgroundAlpha);
			// Opacity runs from 0 to 1 in steps of 0.1, which gives eleven positions.
			lspm4.setMinimum(0d);
			lspm4.setStep(0.1);
			lspm4.setMaximum(1d);
			lspm4.Flags = ParameterFlag.Alpha;
			lspm4.setValueLabelFunction(formatAlpha);
			

			return properties;
		}

		public override string getPropertiesTitle(GraphObject aObject)
		{
			return ResourceManager.Instance.getString(PropertiesBundle.Text, PropertyResourceId.TitleAnnotation);
		}



		

	}
}
