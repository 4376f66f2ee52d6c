/*
 * Builds a straight line from coefficients in either the slope form or the general form. The first
 * category carries the form selector. The second carries a and b, plus c for the general form
 * only. Changing the selector flips _mode and raises Changed. BuildObject passes all three
 * coefficients and a flag telling the factory which form they belong to.
 */
using System;
using System.Collections.Generic;
using Geometry.Core.UI;
using Geometry.Core.Model;
using Common.Core;
using Common.Core.Resources;

namespace Geometry.UI.Core.Builders
{
	public class LineObjectBuilder : GraphObjectBuilder
	{
        private enum LineParameter { Type, A, B, C }
        private enum LineMode { Simple, Full }
        private const string EquationSimple = "y = a * x + b";
        private const string EquationFull = "a * x + b * y + c = 0";
        
        private LineMode _mode;

        public LineObjectBuilder(GraphPaper paper) : base(paper)
        {
            // The slope form is the default, shown as selector value 0.0.
            _mode = LineMode.Simple;
            Title = GetString("MenuLine");
        }

        public override GraphObject BuildObject(List<CategoryMetaData> categories)
        {
            CategoryMetaData metric = categories[1];
            // In slope form there is no c field, so GetParameter supplies 0.0 for it.
            return GraphObjectFactory.CreateLine(_paper, GetParameter(metric, (int)LineParameter.A),
                                                         GetParameter(metric, (int)LineParameter.B),
                                                         GetParameter(metric, (int)LineParameter.C),
                                                         _mode == LineMode.Full);
        }

        public override List<CategoryMetaData> BuildCategories()
        {
            List<CategoryMetaData> categories = new List<CategoryMetaData>();

            CategoryMetaData category = new CategoryMetaData(GetString("PropType"));
            categories.Add(category);
            ParameterMetaData par = new ParameterMetaData(ParameterType.NUMBER, (int)LineParameter.Type, GetString("PropEquation"), _mode == LineMode.Simple ? 0.0 : 1.0, true, null, true);
            par.getOptions().Add(new ParameterValueOption(EquationSimple, 0.0));
            par.getOptions().Add(new ParameterValueOption(EquationFull, 1.0));
            category.getParameters().Add(par);

            category = CreateParametersCategory();
            categories.Add(category);
            CreateMetric(category, "a", 0, (int)LineParameter.A);
            CreateMetric(category, "b", 0, (int)LineParameter.B);
            if (_mode == LineMode.Full)
                CreateMetric(category, "c", 0, (int)LineParameter.C);

            return categories;
        }

        public override void CommitParameter(ParameterMetaData param)
        {	
            base.CommitParameter(param);
            if (param.getId() == (int)LineParameter.Type)
            {
                LineMode mode = _mode;

                // Selector 0.0 picks the slope form and any other value picks the general form.
                if ((double)param.value == 0.0)
                    mode = LineMode.Simple;
                else
                    mode = LineMode.Full;

                // Raises Changed only when the form actually differs.
                if (mode != _mode)
                {
                    _mode = mode;
                    OnChanged();
                }
            }
        }
    }
}
