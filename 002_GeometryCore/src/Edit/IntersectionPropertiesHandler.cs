/*
 * Builds the properties panel for an intersection point and records which angle marks are switched
 * on. Besides colour, coordinate display and a mark count from 1 to 5, it adds one switch for each
 * angle formed by the two intersecting lines, labelled with the endpoint names. After every commit
 * it writes the current angle choice into the paper presets.
 */
using System.Collections.Generic;
using Common.Core;
using Common.Core.Resources;
using Common.Core.UndoRedo;
using Geometry.Core.Model;
using Geometry.Core.Model.Connections;
using Geometry.Core.Resources;
using Geometry.Core.UI;

namespace Geometry.Core.Edit
{
	public class IntersectionPropertiesHandler : ObjectPropertiesHandler
	{
		

		public IntersectionPropertiesHandler(GraphPaper aPaper)
			: base(aPaper, GraphObjectType.Intersection)
		{

		}
		
		public override List<Common.Core.CategoryMetaData> buildParameters(GraphObject aObject)
		{
			IntersectionGraphObject obj = aObject as IntersectionGraphObject;

			List<Common.Core.CategoryMetaData> properties = startPropertyList();
			startCategory(createPropertiesCategory());

			addParameter(Common.Core.ParameterType.COLOR, 1, "Color", getTextResource(Geometry.Core.Resources.PropertyResourceId.PropColor), obj.Color);
			addParameter(Common.Core.ParameterType.SWITCH, 2, "ShowCoordinates", getTextResource(Geometry.Core.Resources.PropertyResourceId.PropShowCoordinates), obj.ShowCoordinates);
			ParameterMetaData lspm = null;
			lspm = addParameter(Common.Core.ParameterType.NUMBER_BOUND, 3, "AngleMarksCount", getTextResource(Geometry.Core.Resources.PropertyResourceId.PropMarksCount), obj.AngleMarksCount);
			lspm.setMinimum(1);
			lspm.setMaximum(5);
			lspm.setStep(1);
			
			GraphObjectConnection lspC = obj.FindConnection();
			// The angle switches need a connection with at least three objects. Entries 1 and 2
			// must be lines, because a failed cast leaves a null parent and reading Start then
			// throws.
			if (lspC != null && lspC.Objects.Count >= 3)
			{
				LineGraphObject lsParent1 = lspC.Objects[1] as LineGraphObject;
				LineGraphObject lsParent2 = lspC.Objects[2] as LineGraphObject;
				
				addShowAngleParameter(obj, 0, "ShowStart1Start2Angle", lsParent1.Start, lsParent2.Start);
				addShowAngleParameter(obj, 1, "ShowStart1End2Angle", lsParent1.Start, lsParent2.End);
				addShowAngleParameter(obj, 2, "ShowEnd1Start2Angle", lsParent1.End, lsParent2.Start);
				addShowAngleParameter(obj, 3, "ShowEnd1End2Angle", lsParent1.End, lsParent2.End);

			}

			return properties;
		}
		
		public override List<IUndoRedoAtom> commitParameter(GraphObject aObject, Common.Core.ParameterMetaData aParam)
		{
			// Save parameters in presets for angle marks
			List<IUndoRedoAtom> result = base.commitParameter(aObject, aParam);
			IntersectionGraphObject obj = aObject as IntersectionGraphObject;
			if (obj != null)
			{
				// Digits 1 to 4 mark the enabled angles in a fixed order. For example,
				// Start1Start2 and End1End2 switched on give "14", and none switched on gives an
				// empty string.
				string ls = string.Empty;
				if (obj.ShowStart1Start2Angle)
					ls += "1";
				if (obj.ShowStart1End2Angle)
					ls += "2";
				if (obj.ShowEnd1Start2Angle)
					ls += "3";
				if (obj.ShowEnd1End2Angle)
					ls += "4";
				
				// The choice is stored after any committed parameter, not only after the angle
				// switches.
				getPaper().Presets.setOption(GraphPaperPresetKey.IntersectionAngles, ls);
			}
			return result;
		}

		private ParameterMetaData addShowAngleParameter(IntersectionGraphObject aObject, int aIdx, string asProperty,
				PointGraphObject aPoint1, PointGraphObject aPoint2)
		{
			string lsLabel = getTextResource(Geometry.Core.Resources.PropertyResourceId.PropShowAngle) + " ";
			// Both endpoint names must be non-empty to be used, for example A and D give "AD".
			// Otherwise the label falls back to aIdx + 1, so index 2 shows 3.
			if (aPoint1.Name != null && aPoint1.Name.Length > 0 && aPoint2.Name != null && aPoint2.Name.Length > 0)
			{
				lsLabel += aPoint1.Name + aPoint2.Name;
			}
			else
			{
				lsLabel += (aIdx + 1);
			}
			
			// Ids run from 4 to 7 for indices 0 to 3. The current value is read by reflection, so
			// asProperty must match a property name on the object exactly.
			return addParameter(Common.Core.ParameterType.SWITCH, 4 + aIdx, asProperty, lsLabel, ReflectionTools.GetProperty(aObject, asProperty));
		}
		
		public override string getPropertiesTitle(GraphObject aObject)
		{
			return ResourceManager.Instance.getString(PropertiesBundle.Text, PropertyResourceId.TitleIntersection);
		}
	}

}
