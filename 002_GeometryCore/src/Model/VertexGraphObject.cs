/*
 * A polygon corner point with a second label for its angle. Each commit moves that label onto the
 * vertex. It fills the label with the formatted angle, in degrees, only when the owner is a
 * polygon and ShowAngleValue is on; otherwise it clears the text. The angle label is part of Parts
 * and is reported by Labels after the name label.
 */
using Geometry.Core.Calc;
using Geometry.Core.Formatters;
using System;
using System.Collections.Generic;

namespace Geometry.Core.Model
{
    public class VertexGraphObject : PointGraphObject
    {
        private readonly LabelGraphObject mAngleLabel;
        private bool mbShowAngleValue;
        private int miAngleMarksCount;
        
        public VertexGraphObject()
        {
            // Vertices are not printed by default, and their name label uses axis angle 0 instead
            // of the point default of 270.
            IsPrinted = false;
            Label.AxisAngle = 0;
            // The angle label is owned by the vertex and listed in Parts, so stroked-style changes
            // on the vertex can reach it.
            mAngleLabel = new LabelGraphObject();
            mAngleLabel.Owner = this;
            Parts.Add(mAngleLabel);
        }

        public int AngleMarksCount
        {
            get { return miAngleMarksCount; }
            set { miAngleMarksCount = value; }
        }

        public bool ShowAngleValue
        {
            get { return mbShowAngleValue; }
            set { mbShowAngleValue = value; }
        }

        public LabelGraphObject AngleLabel
        {
            get { return mAngleLabel; }
        }

        public override GraphObjectType Type
        {
            get { return GraphObjectType.Vertex; }
        }

        public override void Copy(GraphObject aSource)
        {
            base.Copy(aSource);
            // Only the mark count and the flag are copied; the angle text is rebuilt by the next
            // commit.
            VertexGraphObject lValue = (aSource is VertexGraphObject) ? (VertexGraphObject)aSource : null;
            AngleMarksCount = lValue.AngleMarksCount;
            ShowAngleValue = lValue.ShowAngleValue;
        }

        public override void CommitChanges()
        {
            base.CommitChanges();
            // The angle label is committed before its position and text are updated here.
            mAngleLabel.CommitChanges();
            mAngleLabel.X = X;
            mAngleLabel.Y = Y;
            if (Owner is PolygonGraphObject)
            {
                // The angle is computed for every polygon owner, even when the value is not shown.
                double lfAngle = GeometryTools.toDegree(GeometryTools.calcVertexAngle(this));
                if (ShowAngleValue)
                {
                    mAngleLabel.Text = FormatterUtil.formatAngle(lfAngle);
                }
                else
                {
                    mAngleLabel.Text = string.Empty;
                }
            }
            else
            {
                mAngleLabel.Text = string.Empty;
            }
        }

        public override List<GraphObject> Labels
        {
            get
            {
                // Relies on the base returning a new list, so adding the angle label does not
                // change any shared list.
                var result = base.Labels;
                result.Add(mAngleLabel);
                return result;
            }
        }

        protected override GraphObject NewInstance()
        {
            return new VertexGraphObject();
        }
    }
}
