/*
 * Base controller for tools that build a line from an existing one; creation mode is switched on
 * at construction. selectLineAtPoint finds the target line under a screen point and records the
 * hit in _linePoint, and subclasses build on both. The remaining overrides turn off the
 * shape-initialization check, line-angle snapping, connection updates and the point-count limit.
 */
using System.Collections.Generic;
using Geometry.Core.Model;
using Geometry.Core.UI.Objects;

namespace Geometry.Core.Controllers
{
	public class SlaveLineController : ShapeMoveController
	{
		protected LineGraphObject _targetLine;
		protected LineGraphObject _newLine;
    protected Point _linePoint;

		public SlaveLineController()
			: base()
		{
			setIsCreationModeActive(true);
		}

    public override GraphControllerPriority Priority
    {
      get { return GraphControllerPriority.High; }
    }

		/// <summary>
		/// Treats the object as a line and offers its two endpoints as its points.
		/// </summary>
		protected override List<PointGraphObject> getPoints(GraphObject obj)
		{
			LineGraphObject line = obj as LineGraphObject;
			List<PointGraphObject> points = new List<PointGraphObject>();
			points.Add(line.Start);
			points.Add(line.End);
			return points;
		}

		/// <summary>
		/// Scans paper objects in order, skipping unfinished ones and the line being built. Each
		/// object is tested itself and then through its parts. The current target is never re-hit,
		/// so the first other line under the point wins.
		/// </summary>
		protected bool selectLineAtPoint(double x, double y)
		{
			GraphObject obj;
			LineGraphObject line = null;
			LineGraphObject targetLine = null;
			Point point = new Point(0, 0);
      _linePoint = new Point(0, 0);
			foreach (GraphObjectLayerEntry e in Paper.Objects)
			{
				obj = e.get_object();
				if (obj.IsUnderConstruction || obj == _newLine)
				{
					continue;
				}
				if (obj is LineGraphObject && obj != _targetLine)
				{
					line = (LineGraphObject)obj;
					if (hitTestLine(line.Start, line.End, x, y, line.IsStartExtended, line.IsEndExtended, point))
					{
						targetLine = line;
            // point is a scratch buffer refilled by each hit test, so the hit is cloned.
            _linePoint = point.Clone();
						break;
					}
				}
				foreach (GraphObject go in obj.Parts)
				{
					if (go is LineGraphObject && go != _targetLine)
					{
						line = (LineGraphObject)go;
            if (hitTestLine(line.Start, line.End, x, y, line.IsStartExtended, line.IsEndExtended, point))
            {
              targetLine = line;
              _linePoint = point.Clone();
              break;
            }
          }
        }
        if (targetLine != null)
        {
          break;
        }
      }
			// On a miss, _linePoint becomes null but _targetLine keeps its old value, so the
			// result is still true if a target was chosen earlier.
			if (targetLine != null)
			{
        _targetLine = targetLine;
      }
      else
      {
        _linePoint = null;
      }
      return _targetLine != null;
    }

    /* 
     * Методы, которые не нужны этому контроллеру.
     */
		protected override bool getIsShapeInitialized()
		{
			return true;
		}

		protected override bool snapLineAngle(LineGraphObject aObject, Point aPoint, double adNewX, double adNewY)
		{
			return false;
		}

    protected override void updateConnections(PointGraphObject aPoint)
		{
		}

    protected override bool IsPointCounterLimited
    {
      get { return false; }
    }
	}
}
