/*
 * Places one GraphObject on a graph layer and draws it through its painter. It also carries
 * bookkeeping for an owner, dependent layer objects and attached label entries. Invalidating the
 * entry invalidates each attached label as well. Drawing happens only when the object is visible
 * or hidden painting is switched on.
 */
using System.Collections.Generic;
using Geometry.Core.Calc;
using Geometry.Core.Model;
using Geometry.Core.Painters;


namespace Geometry.Core.UI.Objects
{
    public class GraphObjectLayerEntry : GraphLayerObjectBase
    {
        /// <summary>
        /// Created once and handed out directly by getDependents, so callers add to and remove from
        /// this same list.
        /// </summary>
        private readonly List<IGraphLayerObject> maDependents = new List<IGraphLayerObject>();
        private readonly GraphObject mObject;
        private readonly IGraphObjectPainter mPainter;
        private IGraphLayerObject mOwner;
        /// <summary>
        /// Null until setLabels is called, so getLabels can return null; setLabels stores the
        /// caller's list itself.
        /// </summary>
        private List<LabelObjectLayerEntry> maLabels;

        private bool mbDrawHidden;

        public GraphObjectLayerEntry(GraphObject aObject, IGraphObjectPainter aPainter)
        {
            mObject = aObject;
            mPainter = aPainter;
        }

        #region Mutators
        public IGraphLayerObject getOwner()
        {
            return mOwner;
        }

        public void setOwner(IGraphLayerObject aValue)
        {
            mOwner = aValue;
        }

        public List<IGraphLayerObject> getDependents()
        {
            return maDependents;
        }

        public GraphObject get_object()
        {
            return mObject;
        }

        public List<LabelObjectLayerEntry> getLabels()
        {
            return maLabels;
        }

        public void setLabels(List<LabelObjectLayerEntry> aList)
        {
            maLabels = aList;
        }

        public bool getIsHiddenPainted()
        {
            return mbDrawHidden;
        }

        public void setIsHiddenPainted(bool abValue)
        {
            mbDrawHidden = abValue;
        }
        #endregion

        public override void Invalidate()
        {
            base.Invalidate();
            // Labels are redrawn along with their object; a null list or null entries are skipped.
            if (maLabels != null)
            {
                foreach (LabelObjectLayerEntry e in maLabels)
                    if (e != null)
                        e.Invalidate();
            }
        }

        public override void Draw(IGraphics aGraphics, ICoordinateConverter aConverter)
        {
            // Hidden objects are drawn only when hidden painting is on; with no painter nothing is
            // drawn.
            if (mObject.Visible || getIsHiddenPainted())
            {
                if (mPainter != null)
                {
                    mPainter.Draw(mObject, aGraphics, aConverter);
                }
            }
        }
    }
}
