/*
 * A point with coordinates, a name, a drawing style and one attached label. The label follows the
 * point's X and Y. Its text is rebuilt from the name and, when ShowCoordinates is on, the
 * formatted coordinates. Setting the color also colors the label.
 */
using Geometry.Core.Formatters;
using System;
using System.Collections.Generic;

namespace Geometry.Core.Model
{
    public class PointGraphObject : StrokedGraphObject
    {
        /// <summary>
        /// The label is created once and lives as long as the point; Copy copies into it rather
        /// than replacing it.
        /// </summary>
        private readonly LabelGraphObject mLabel;
        private PointStyle mStyle;
        private bool mbShowCoordinates;
        private bool mbHasCoordinates = true;
        private double mdX;
        private double mdY;
        private bool mbPrinted = true;
        private string msName = string.Empty;

        public PointGraphObject()
        {
            mLabel = new LabelGraphObject();
            mLabel.X = 0;
            mLabel.Y = 0;
            // By default the label sits along axis angle 270 from the point.
            mLabel.AxisAngle = 270;
            mStyle = PointStyle.Circle;
            IsMoving = false;
        }

        public double X
        {
            get { return mdX; }
            set
            {
                // Assigning the same value again does nothing, so the label text is not rebuilt
                // needlessly.
                if (mdX != value)
                {
                    mdX = value;
                    // The label's position always tracks the point, whether or not coordinates are
                    // shown.
                    Label.X = value;
                    if (ShowCoordinates)
                    {
                        RebuildLabelText();
                    }
                }
            }
        }

        public double Y
        {
            get { return mdY; }
            set
            {
                if (mdY != value)
                {
                    mdY = value;
                    Label.Y = value;
                    if (ShowCoordinates)
                    {
                        RebuildLabelText();
                    }
                }
            }
        }

        public override string Name
        {
            get { return msName; }
            set
            {
                // Unlike X and Y, the name rebuilds the label text even when the value is
                // unchanged.
                msName = value;
                RebuildLabelText();
            }
        }

        public override uint Color
        {
            get { return base.Color; }
            set
            {
                base.Color = value;
                Label.Color = value;
            }
        }

        public bool ShowCoordinates
        {
            get { return mbShowCoordinates; }
            set
            {
                // Turning coordinates on or off rewrites the label text at once.
                if (mbShowCoordinates != value)
                {
                    mbShowCoordinates = value;
                    RebuildLabelText();
                }
            }
        }

        /// <summary>
        /// A flag that is only stored and copied here; it does not affect the label text.
        /// </summary>
        public bool HasCoordinates
        {
            get { return mbHasCoordinates; }
            set { mbHasCoordinates = value; }
        }

        public LabelGraphObject Label
        {
            get { return mLabel; }
        }

        public bool IsPrinted
        {
            get { return mbPrinted; }
            set { mbPrinted = value; }
        }

        public PointStyle PointStyle
        {
            get { return mStyle; }
            set { mStyle = value; }
        }

        /// <summary>
        /// Starts as false and is not copied by Copy.
        /// </summary>
        public bool IsMoving { get; set; }

        public override GraphObjectType Type
        {
            get { return GraphObjectType.Point; }
        }

        public override void CommitChanges()
        {
            base.CommitChanges();
        }

        public override void Copy(GraphObject aSource)
        {
            base.Copy(aSource);
            // Each setter below can rewrite the label text. Label.Copy runs last, so whatever it
            // copies from the source's label replaces what the setters wrote into the label.
            PointGraphObject lValue = (aSource is PointGraphObject) ? (PointGraphObject)aSource : null;
            X = lValue.X;
            Y = lValue.Y;
            Name = lValue.Name;
            ShowCoordinates = lValue.ShowCoordinates;
            HasCoordinates = lValue.HasCoordinates;
            PointStyle = lValue.PointStyle;
            Label.Copy(lValue.Label);
        }

        /// <summary>
        /// Returns a new one-item list on each call, so callers can add to it, as VertexGraphObject
        /// does.
        /// </summary>
        public override List<GraphObject> Labels
        {
            get
            {
                List<GraphObject> result = new List<GraphObject>();
                result.Add(Label);
                return result;
            }
        }

        protected override GraphObject NewInstance()
        {
            return new PointGraphObject();
        }

        /// <summary>
        /// Builds the label text as the name, plus " (x, y)" with both coordinates formatted when
        /// ShowCoordinates is on. For example, name "A" with coordinates hidden gives just "A".
        /// </summary>
        private void RebuildLabelText()
        {
            string sz = Name;
            if (ShowCoordinates)
            {
                sz += " ("
                    + FormatterUtil.formatCoordinate(X) + ", " + FormatterUtil.formatCoordinate(Y)
                    + ")";
            }
            Label.Text = sz;
        }
    }
}
