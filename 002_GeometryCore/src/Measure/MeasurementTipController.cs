/*
 * Keeps one measurement tooltip in step with the objects it describes. The touch meta supplies the
 * tooltip, an optional pair of intersecting objects and the objects found at the touched point.
 * initialize fills the tooltip. invalidateObject rebuilds it when a described object, or an object
 * connected to the given one, is among those described. removeObject closes it when a described
 * object goes away, and closing unregisters the controller from the paper, removes the tooltip
 * control and finalizes.
 */
using System.Collections.Generic;
using Common.Core;
using Geometry.Core.Calc;
using Geometry.Core.Controllers.Tools;
using Geometry.Core.Model;
using Geometry.Core.Model.Connections;
using Geometry.Core.UI;

namespace Geometry.Core.Measure
{
	public class MeasurementTipController : UIController
	{
	    readonly MeasureToolTouchMeta mMeta;
	    readonly GraphPaper mPaper;

        public MeasurementTipController(MeasureToolTouchMeta aMeta, GraphPaper aPaper)
		{
            mMeta = aMeta;
		    mPaper = aPaper;
            // Closing the tooltip from the UI runs the same teardown as close.
            mMeta.tooltip.Closed += (sender, e) => close();
		}

        public override void initialize()
        {
            base.initialize();
            rebuildText();
        }

		public override void finalize()
		{
			base.finalize ();
		}

        public void invalidateObject(GraphObject aObject)
        {
            // The inner break only leaves the object loop, so the check after it is what stops the
            // connection loop once a described object is found.
            bool isUpdateNeeded = hasObject(aObject);

            if (!isUpdateNeeded) {
                List<GraphObjectConnection> connections = aObject.Connections;
                if (connections != null) {
                    foreach (var connection in connections) {
                        List<GraphObject> objects = connection.Objects;
                        if (objects != null) {
                            foreach (var obj in objects) {
                                if (this.hasObject(obj)) {
                                    isUpdateNeeded = true;
                                    break;
                                }
                            }
                        }
                        if (isUpdateNeeded) {
                            break;
                        }
                    }
                }
            }

            if (isUpdateNeeded) {
                rebuildText();
            }
        }

        public void removeObject(GraphObject aObject)
        {
            if (hasObject(aObject)) {
                close();
            }
        }

        public void close()
        {
            mPaper.RemoveMeasurementTip(this);
            mPaper.View.RemoveControl(mMeta.tooltip);
            finalize();
        }

        /// <summary>
        /// Matches by reference against both intersection objects and every object at the point.
        /// </summary>
        bool hasObject(GraphObject aObject)
        {
            if (mMeta.intersection != null && (mMeta.intersection.object1 == aObject || mMeta.intersection.object2 == aObject)) {
                return true;
            }
            List<GraphObject> objectsAtPoint = mMeta.objectsAtPoint;
            if (objectsAtPoint != null) {
                foreach (var obj in objectsAtPoint) {
                    if (obj == aObject) {
                        return true;
                    }
                }
            }
            return false;
        }

        void rebuildText()
        {
            List<CategoryMetaData> metaData = new List<CategoryMetaData>();

            if (mMeta.intersection != null) {
                List<Point> intersections = GeometryTools.getIntersections(mMeta.intersection.object1, mMeta.intersection.object2);
                // The intersection category is added only when at least one point exists; p2 is
                // null when there is only one.
                if (intersections != null && intersections.Count > 0) {
                    Point p1 = intersections [0];
                    Point p2 = (intersections.Count > 1) ? intersections [1] : null;

                    CategoryMetaData r = MeasurementsBuilder.buildIntersectionProperties(mMeta.intersection.object1, mMeta.intersection.object2,
                                                                                         p1, p2);
                    metaData.Add(r);
                }
            }

            List<GraphObject> objectsAtPoint = mMeta.objectsAtPoint;
            if (objectsAtPoint != null) {
                foreach (GraphObject obj in objectsAtPoint) {
                    CategoryMetaData objProperties = MeasurementsBuilder.buildObjectProperties(obj, null, mMeta.objectsAtPoint);
                    // Categories with no parameters are skipped, so objects without measurements
                    // add nothing.
                    if (objProperties != null && objProperties.getParameters().Count > 0) {
                        metaData.Add(objProperties);
                    }
                }
            }

            // The tooltip data is replaced only when something was built; otherwise its previous
            // contents stay.
            if (metaData.Count > 0) {
				mMeta.tooltip.Data = metaData;            
			}
        }
	}
}
