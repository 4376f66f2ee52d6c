/*
 * Builds the property sheet and title for metric labels, reusing the text handler's rows but
 * binding the text row to TemplateText. The title is the fixed MenuMetricLabel text with no object
 * name.
 */
using Common.Core;
using Common.Core.Resources;
using Geometry.Core.Model;
using Geometry.Core.Resources;
using Geometry.Core.UI;

namespace Geometry.Core.Edit
{
    public class MetricLabelPropertiesHandler : TextPropertiesHandler
    {
        public MetricLabelPropertiesHandler(GraphPaper paper)
            : base(paper, GraphObjectType.MetricLabel)
        {
        }

        /// <summary>
        /// Casts to MetricLabelGraphObject and binds the row under the given id to TemplateText,
        /// labelled with the MenuText resource.
        /// </summary>
        protected override ParameterMetaData RegisterTextParameter(StyledTextGraphObject text, int id)
        {
            var mltext = text as MetricLabelGraphObject;
            return addParameter(ParameterType.TEXT, id, "TemplateText", getTextResource("MenuText"), mltext.TemplateText);
        }

        public override string getPropertiesTitle(GraphObject aObject)
        {
            return ResourceManager.Instance.getString(PropertiesBundle.Text, "MenuMetricLabel");
        }

    }
}
