/*
 * Rotates every input object the rotation transformation finds on the paper, with high controller
 * priority and a drag start delay of zero.
 */
using System.Collections.Generic;
using Geometry.Core.Model;
using Geometry.Core.Painters;

namespace Geometry.Core.Controllers
{
	public class RotationControllerPaper: RotationControllerBase
	{
		public RotationControllerPaper()
		{
			this.miDragStartDelay = 0;
		}


		public override GraphControllerPriority Priority
		{
			get
			{
				return GraphControllerPriority.High;
			}
		}


		// specific code for radius point to rotate the entire paper.

		protected override List<GraphObject> getObjectsToRotate()
		{
			return this.mTransformation.GetAllInputObjects(this.Paper);
		}
	}
}
