/*
 * Creates GraphTextLabel instances; each one asks the ITextLabel factory given here for its own
 * native label.
 */
using Common.Core;
using Common.Core.UI;

namespace Geometry.Core.UI
{
    public class GraphTextLabelFactory : IFactory<GraphTextLabel>
    {

        private readonly IFactory<ITextLabel> labelFactory;

        public GraphTextLabelFactory(IFactory<ITextLabel> labelFactory)
        {
            this.labelFactory = labelFactory;
        }

        public GraphTextLabel newInstance()
        {
            return new GraphTextLabel(labelFactory);
        }
    }
}
