/*
 * Creates angles in creation mode: the new angle starts with its value hidden and a free label
 * name on its vertex. The value is shown once the second handle is taken for dragging.
 */
using System.Collections.Generic;
using Geometry.Core.Model;
using Geometry.Core.Calc;

namespace Geometry.Core.Controllers
{
	public class AngleCreateController : AngleMoveController
	{
		public AngleCreateController()
		{
			setIsCreationModeActive(true);
		}
		
		protected override GraphObject createObject()
		{
			AngleGraphObject line = new AngleGraphObject();
			
			line.ShowAngleValue = false;

			// default names for this type of objects
            List<string> names = getFreeLabelNames(1, true);
            line.AnglePoint.Name = names[0];
            
			return line;
		}
		
		protected override void prepareDraggingObject(GraphObject aObject, PointGraphObject aPoint)
		{
			base.prepareDraggingObject(aObject, aPoint);
			
			AngleGraphObject angle = aObject is AngleGraphObject? (AngleGraphObject)aObject : null;

			// Only the second handle turns the value on, since a two-sided angle exists only after
			// that handle is placed.
			if (angle.HandlePoint2 == aPoint) {
				angle.ShowAngleValue = true;
			}
		}
	}
}
