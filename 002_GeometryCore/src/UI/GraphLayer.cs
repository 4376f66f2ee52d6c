/*
 * Keeps a layer's objects in a list sorted by ZOrder, draws them in that order, and passes
 * invalidation to a native layer that it links back to itself. Objects learn when they are
 * inserted or removed through AddedToLayer and RemovedFromLayer. Property commits and drawing use
 * the layer's own converter unless renderTo is given another one.
 */
using System;
using System.Collections.Generic;

using Geometry.Core.Painters;
using Geometry.Core.UI.Objects;
using Geometry.Core.Calc;
using Geometry.Core.Style;


namespace Geometry.Core.UI
{
    public class GraphLayer : IGraphLayer
    {
        private readonly ICoordinateConverter mConverter;
        
        private readonly GraphPaper mOwner;
        private readonly INativeLayer nativeLayer;
        
        /// <summary>
        /// Sorted ascending by ZOrder, with equal values kept in insertion order; because drawing
        /// follows this order, later entries paint over earlier ones.
        /// </summary>
        private readonly List<IGraphLayerObject> maObjects = new List<IGraphLayerObject>();

        public GraphLayer(GraphPaper aOwner, ICoordinateConverter aConverter, INativeLayer nativeLayer)
        {
            mOwner = aOwner;
            mConverter = aConverter;
            this.nativeLayer = nativeLayer;
            // Back link so the native layer can reach this layer.
            nativeLayer.Layer = this;
        }

        public INativeLayer NativeLayer
        {
            get { return nativeLayer; }
        }

        public IMobileStyleManager getStyles()
        {
            return (mOwner.Styles);
        }

        /// <summary>
        /// An object not in the list is ignored, with no notification and no redraw.
        /// </summary>
        public void removeObject(IGraphLayerObject aObj)
        {
            int index = maObjects.IndexOf(aObj);
            if (index >= 0)
            {
                maObjects.RemoveAt(index);
                aObj.RemovedFromLayer(this);
                invalidateDisplayList();
            }
        }

        /// <summary>
        /// Inserts before the first object with a greater ZOrder, so ties go after existing peers.
        /// Example: for ZOrders [0,0,2], adding a 1 lands at index 2, giving [0,0,1,2]; adding a 0
        /// also lands at index 2, after both zeros.
        /// </summary>
        public void addObject(IGraphLayerObject aObj)
        {
            int index = 0;
            for (index = 0; index < maObjects.Count; index++)
            {
                if (maObjects[index].ZOrder > aObj.ZOrder)
                {
                    break;
                }
            }
            maObjects.Insert(index, aObj);
            aObj.AddedToLayer(this);
            invalidateDisplayList();
        }


        /// <summary>
        /// Iterates over a copy so that RemovedFromLayer handlers which change maObjects can't
        /// break the enumeration.
        /// </summary>
        public void remove()
        {
            List<IGraphLayerObject> aObjects = new List<IGraphLayerObject>(maObjects);
            foreach (IGraphLayerObject obj in aObjects)
            {
                obj.RemovedFromLayer(this);
            }
        }

        /// <summary>
        /// Moves the object to the end of the run of equal-ZOrder objects that follow it. Example:
        /// [A0,B0,C0,D1] with A gives to=2; after A is removed, inserting at 2 yields [B,C,A,D].
        /// </summary>
        public void moveToTop(IGraphLayerObject aObject)
        {
            int index = maObjects.IndexOf(aObject);
            if (index >= 0)
            {
                int to = index;
                for (int i = (index + 1); i < maObjects.Count; i++)
                {
                    IGraphLayerObject obj = maObjects[i];
                    if (obj.ZOrder > aObject.ZOrder)
                    {
                        break;
                    }
                    to = i;
                }
                maObjects.RemoveAt(index);
                maObjects.Insert(to, aObject);
            }
        }

        public void invalidateDisplayList()
        {
            nativeLayer.Invalidate();
        }

        public void invalidateProperties()
        {
            nativeLayer.InvalidateProperties();
        }

        public void commitProperties()
        {
            foreach (IGraphLayerObject obj in maObjects)
            {
                obj.CommitProperties(mConverter);
            }
        }

        public void updateDisplayList(IGraphics g)
        {
            renderTo(g, mConverter, false);
        }

        /// <summary>
        /// With abInvalidate set, each object is invalidated right after it draws.
        /// </summary>
        public virtual void renderTo(IGraphics aGraphics, ICoordinateConverter aConverter, bool abInvalidate)
        {
            for (int i = 0; i < maObjects.Count; i++)
            {
                IGraphLayerObject obj = maObjects[i];
                obj.Draw(aGraphics, aConverter);

                if (abInvalidate)
                {
                    obj.Invalidate();
                }
            }
        }

        public void invalidateAll()
        {
            foreach (IGraphLayerObject obj in maObjects)
            {
                obj.Invalidate();
            }
        }

        public GraphPaper getPaper()
        {
            return (mOwner);
        }
    }
}
