/*
 * Tracks the selected graph objects and the selection visual made for each one on a layer. select
 * brings the object to the top of the paper, adds its visual to the layer and sets Selected.
 * unselect undoes this for one object, and clear undoes it for all of them. The static Mode is
 * shared by every instance and is read by PointSelectionObject when it draws.
 */
using System.Collections.Generic;
using Common.Core;
using Geometry.Core.Model;
using Geometry.Core.Painters;
using Geometry.Core.Style;
using Geometry.Core.UI.Objects;

namespace Geometry.Core.Selection
{
    public class GraphSelectionManager
    {
        /// <summary>
        /// Static, so changing it affects how the selection of every manager is drawn.
        /// </summary>
        public static SelectionMode Mode = SelectionMode.Momentary;
        private readonly IFactory<UI.GraphTextLabel> mLabelFactory;
        private readonly UI.IGraphLayer mLayer;
        private readonly UI.GraphPaper mPaper;

        /// <summary>
        /// Parallel lists: the visual at each index belongs to the object at the same index in
        /// maSelectedObjects, and it may be null.
        /// </summary>
        private List<GraphObject> maSelectedObjects = new List<GraphObject>();
        private List<UI.IGraphLayerObject> maSelectedVisuals = new List<UI.IGraphLayerObject>();

        public GraphSelectionManager(UI.GraphPaper aPaper, UI.IGraphLayer aLayer, IFactory<UI.GraphTextLabel> aLabelFactory)
        {
            mPaper = aPaper;
            mLayer = aLayer;
            mLabelFactory = aLabelFactory;
        }

        public void select(GraphObject aObject)
        {
            // Selecting an object that is already selected does nothing, so there are no
            // duplicates.
            if (maSelectedObjects.IndexOf(aObject) < 0)
            {
                mPaper.MoveToTop(aObject);
                UI.IGraphLayerObject lVisual = createSelection(aObject);
                if (lVisual != null)
                    mLayer.addObject(lVisual);
                maSelectedObjects.Add(aObject);
                aObject.Selected = true;
                // A null visual, such as the one made for text annotations, is still added so the
                // indexes of the two lists stay aligned.
                maSelectedVisuals.Add(lVisual);
            }
        }

        public void unselect(GraphObject aObject)
        {
            int lIdx = maSelectedObjects.IndexOf(aObject);
            if (lIdx >= 0)
            {
                maSelectedObjects[lIdx].Selected = false;
                // The visual is looked up by the same index as the object, which relies on the two
                // lists staying aligned.
                UI.IGraphLayerObject lSelectionObject = maSelectedVisuals[lIdx];
                if (lSelectionObject != null)
                    mLayer.removeObject(lSelectionObject);
                maSelectedObjects.RemoveAt(lIdx);
                maSelectedVisuals.RemoveAt(lIdx);
            }
        }

        /// <summary>
        /// Returns the first object that was selected, or null when nothing is selected.
        /// </summary>
        public GraphObject SelectedObject => maSelectedObjects.Count > 0 ? maSelectedObjects[0] : null;

        public void invalidateSelection()
        {
            foreach (UI.IGraphLayerObject lObject in maSelectedVisuals)
            {
                if (lObject != null)
                    lObject.Invalidate();
            }
        }

        public void clear()
        {
            // Selected is set to false and each visual is removed from the layer before the lists
            // are replaced.
            for (int i = 0; i < maSelectedObjects.Count; i++)
            {
                maSelectedObjects[i].Selected = false;
                UI.IGraphLayerObject lSelectionObject = maSelectedVisuals[i];
                if (lSelectionObject != null)
                    mLayer.removeObject(lSelectionObject);
            }
            maSelectedObjects = new List<GraphObject>();
            maSelectedVisuals = new List<UI.IGraphLayerObject>();
        }

        private UI.IGraphLayerObject createSelection(GraphObject aObject)
        {
            // Text annotations get no visual. Points and vertices get a PointSelectionObject,
            // which shows coordinates only when the grid and axes are shown and the paper is not
            // isometric dot paper. Every other type gets a layer entry with a painter from the
            // factory.
            switch (aObject.Type)
            {
                case GraphObjectType.TextAnnotation:
                    return null;
                case GraphObjectType.Point:
                case GraphObjectType.Vertex:
                    return new PointSelectionObject(aObject as PointGraphObject, mLabelFactory, mPaper.Styles, mPaper.ShowGrid && mPaper.ShowAxes && !mPaper.IsometricDotPaper);
                default:
                    GraphObjectLayerEntry e = new GraphObjectLayerEntry(aObject, GraphObjectPainterFactory.create(aObject, mPaper.Styles));

                    e.setIsHiddenPainted(true);

                    return e;
            }
        }
    }
}
