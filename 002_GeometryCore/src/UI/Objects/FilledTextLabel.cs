/*
 * Shows a text label over a painted background box. On each draw the wrapped label commits its
 * properties against the current graphics and converter, then the LabelPainter fills a box at the
 * label's position and size, and the label draws its text over that box.
 */
using Geometry.Core.Calc;
using Geometry.Core.Painters;
using Geometry.Core.Selection;
using Geometry.Core.Style;
using Common.Core;


namespace Geometry.Core.UI.Objects
{
    public class FilledTextLabel : GraphLayerObjectBase
    {
        private readonly GraphTextLabel mLabel;
        private readonly LabelPainter mLabelPainter;

        public FilledTextLabel(IMobileStyleManager aStyles, IFactory<GraphTextLabel> aLabelFactory)
        {
            mLabel = aLabelFactory.newInstance();
            mLabel.Visible = true;
            mLabelPainter = new LabelPainter(aStyles);
            // Alpha 1 makes the background fully opaque.
            mLabelPainter.setAlpha(1);
        }

        public GraphTextLabel getBaseLabel()
        {
            return mLabel;
        }

        #region IGraphLayerObject

        public override int ZOrder
        {
            get
            {
                return 100;
            }
        }

        public override void AddedToLayer(IGraphLayer aLayer)
        {
            base.AddedToLayer(aLayer);
        }

        public override void RemovedFromLayer(IGraphLayer aLayer)
        {
            base.RemovedFromLayer(aLayer);
        }

        #endregion

        public override void Draw(IGraphics aGraphics, ICoordinateConverter aConverter)
        {
            // CommitProperties runs first, so the X, Y and Size used for the box are current for
            // this frame; the label text is drawn after the box so it stays visible.
            mLabel.CommitProperties(aGraphics, aConverter);
            mLabelPainter.draw(aGraphics, mLabel.X, mLabel.Y, mLabel.Size.Width, mLabel.Size.Height);
            mLabel.Draw(aGraphics, aConverter);
        }
    }
}
