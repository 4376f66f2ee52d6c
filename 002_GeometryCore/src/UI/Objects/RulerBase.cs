/*
 * Shared base for axis rulers. It reads marker sizes, thickness and color from styles and keeps
 * the show flags. Draw opens one fill in the marker color, lets the subclass add the axis bar and
 * the ticks (at the grid step) to the path, and then fills that path once. Tick labels come from a
 * pool: subclasses call hideLabels, then getLabel with consecutive indices from 0, so labels are
 * reused in order and new ones are created only when more are needed. Removal from the owning
 * layer takes the pooled labels off that layer and starts an empty pool.
 */
using System;
using System.Collections.Generic;
using Common.Core;
using Common.Core.UI;
using Geometry.Core.Calc;
using Geometry.Core.Painters;
using Geometry.Core.Style;

// ReSharper disable once CheckNamespace
namespace Geometry.Core.UI.Objects
{
    public class RulerBase : GraphLayerObjectBase
    {
        protected readonly IFactory<GraphTextLabel> mLabelFactory;
        protected double mdMarker10Size;
        protected double mdMarker1Size;
        protected double mdMarker5Size;
        protected double mdMarkerHalfSize;
        protected double mdThickness;
        protected uint mnMarkerColor;
        /// <summary>
        /// Label pool indexed in creation order. It only grows while the ruler is on its layer.
        /// </summary>
        private List<GraphTextLabel> maLabels = new List<GraphTextLabel>();
        private bool mbShowLabels = true;
        private bool mbShowMarkers = true;
        private bool mbShowRuler = true;

        public RulerBase(IFactory<GraphTextLabel> aLabelFactory, IMobileStyleManager aStyles)
        {
            mLabelFactory = aLabelFactory;

            mdMarker10Size = aStyles.GetNumberStyle("graph.ruler.marker", "size10", 0);
            mdMarker5Size = aStyles.GetNumberStyle("graph.ruler.marker", "size5", 0);
            mdMarker1Size = aStyles.GetNumberStyle("graph.ruler.marker", "size1", 0);
            mdMarkerHalfSize = aStyles.GetNumberStyle("graph.ruler.marker", "sizeHalf", 0);

            mdThickness = aStyles.GetNumberStyle("graph.ruler", "thickness", 0);
            mnMarkerColor = aStyles.GetColorStyle("theme.graph.ruler", "color", 0);
        }

        public bool getShowMarkers()
        {
            return mbShowMarkers;
        }

        public void setShowMarkers(bool abValue)
        {
            // The value is compared first, so setting the same value does not trigger a redraw.
            if (mbShowMarkers != abValue)
            {
                mbShowMarkers = abValue;
                invalidateDisplayList();
            }
        }

        public bool getShowLabels()
        {
            return mbShowLabels;
        }

        public void setShowLabels(bool abValue)
        {
            if (mbShowLabels != abValue)
            {
                mbShowLabels = abValue;
                if (!mbShowLabels)
                {
                    // Labels are separate layer objects, so turning labels off has to hide them
                    // directly.
                    hideLabels();
                }
                invalidateDisplayList();
            }
        }

        public bool getShowRuler()
        {
            return mbShowRuler;
        }

        public void setShowRuler(bool abValue)
        {
            if (mbShowRuler != abValue)
            {
                mbShowRuler = abValue;
                invalidateDisplayList();
            }
        }

        public uint getMarkerColor()
        {
            return mnMarkerColor;
        }

        public void setMarkerColor(uint anValue)
        {
            if (mnMarkerColor != anValue)
            {
                mnMarkerColor = anValue;
                invalidateDisplayList();
            }
        }

        public override void Draw(IGraphics aGraphics, ICoordinateConverter aConverter)
        {
            // The ticks are drawn only when both the ruler and the markers are enabled.
            if (getShowRuler() && getShowMarkers())
            {
                // The shapes that the subclass hooks draw collect into the open path. FillPath
                // then fills all of them in the marker color in one step.
                aGraphics.BeginFill(mnMarkerColor, 1);
                drawAxis(aGraphics, aConverter);
                drawMarkers(aGraphics, aConverter, GraphPaperGrid.calculateGridStep(aConverter));
                aGraphics.FillPath(FillMode.Fill);
            }
        }

        public override void RemovedFromLayer(IGraphLayer aLayer)
        {
            // The pool is cleared only when this object leaves its own layer, because those labels
            // were added to that layer.
            if (ReferenceEquals(getLayer(), aLayer))
            {
                var aLabels = maLabels;
                if (aLabels != null)
                {
                    foreach (var label in aLabels)
                    {
                        aLayer.removeObject(label);
                    }
                }
                maLabels = new List<GraphTextLabel>();
            }
            base.RemovedFromLayer(aLayer);
        }

        protected virtual void drawAxis(IGraphics aGraphics, ICoordinateConverter aConverter)
        {
        }

        protected virtual void drawMarkers(IGraphics aGraphics, ICoordinateConverter aConverter, double adStep)
        {
        }

        protected double arrowRaySize(ICoordinateConverter aConverter)
        {
            // For example, a size5 of 10 gives ceil(10/√2) = ceil(7.07) = 8, which is then
            // multiplied by ScaleDefaults.
            return Math.Ceiling(mdMarker5Size*1/Math.Sqrt(2))*aConverter.ScaleDefaults;
        }

        protected double calcMarkerSize(double adCoordinate, ICoordinateConverter aConverter)
        {
            var dMarkerSize = 0.0;
            var nCoordinate = (int) adCoordinate;

            // Any fractional coordinate gets the half size. For integers: 20 gives size10, 15
            // gives size5 and 3 gives size1. nCoordinate%1 is always 0, so every remaining integer
            // falls into the last branch; negative values follow the same rule, so -15 gives
            // size5.
            if (Math.Round(adCoordinate) != adCoordinate)
                dMarkerSize = mdMarkerHalfSize;
            else if (nCoordinate%10 == 0)
                dMarkerSize = mdMarker10Size;
            else if (nCoordinate%5 == 0)
                dMarkerSize = mdMarker5Size;
            else if (nCoordinate%1 == 0)
                dMarkerSize = mdMarker1Size;

            return dMarkerSize*aConverter.ScaleDefaults;
        }

        protected List<GraphTextLabel> getLabels()
        {
            return maLabels;
        }

        protected int getLabelDensity(ICoordinateConverter aConvertor)
        {
            // Controls how often integer ticks get a label: Scale ≥ 40 labels every integer, 10–40
            // every 5th, above 5 up to 10 every 10th, and 5 or less every 50th.
            if (aConvertor.Scale >= 40)
                return 1;
            if (aConvertor.Scale >= 10)
                return 5;
            if (aConvertor.Scale > 5)
                return 10;
            return 50;
        }

        protected void hideLabels()
        {
            var aLabels = maLabels;
            if (aLabels != null)
            {
                foreach (var label in aLabels)
                {
                    label.Visible = false;
                }
            }
        }

        protected GraphTextLabel getLabel(int aIdx)
        {
            GraphTextLabel ret = null;

            // An index at or past Count appends one new label at the end, so callers must ask for
            // indices in order from 0. The label is added to the current layer, which must
            // therefore be set.
            if (aIdx >= maLabels.Count)
            {
                ret = mLabelFactory.newInstance();
                ret.TextColor = mnMarkerColor;
                getLayer().addObject(ret);
                maLabels.Add(ret);
            }
            else
            {
                ret = maLabels[aIdx];
            }

            return ret;
        }
    }
}
