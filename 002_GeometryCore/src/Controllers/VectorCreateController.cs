/*
 * Creates a line object marked as a vector: it takes one free label as its name, clears the
 * endpoint names and sets the subtype "vector". When the line is finished, the start point is
 * drawn with no marker and the end with an arrow.
 */
using System.Collections.Generic;
using Common.Core;
using Geometry.Core.Calc;
using Geometry.Core.Model;

namespace Geometry.Core.Controllers
{
	/// <summary>
	/// Vector create controller.
	/// </summary>
	public class VectorCreateController : LineCreateController {
		public VectorCreateController()
            : base(false, false)
        {
		}

		protected override GraphObject createObject() {
			LineGraphObject lineObject = base.createObject() as LineGraphObject;

			// Asks for a single free label name, which becomes the vector's name.
			List<string> labels = getFreeLabelNames(1, false);
			lineObject.Start.Name = string.Empty;
			lineObject.End.Name = string.Empty;
			lineObject.Name = (string)labels[0];
			lineObject.SubType = "vector";
			return lineObject;
		}
		
		protected override void setFinalPointStyles() {
			line.Start.PointStyle = PointStyle.None;
			line.End.PointStyle = PointStyle.Arrow;
			line.End.Name = string.Empty;
		}
	}
}
