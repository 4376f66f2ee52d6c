/*
 * Builds a hyperbola from typed coefficients in one of two equation forms. BuildCategories returns
 * an equation category with a type selector (0 for a/(x+b)+c, 1 for the quadratic form). It is
 * followed by a parameters category with a and b, plus c in the first form only. CommitParameter
 * switches the mode when the selector changes and raises Changed. BuildObject reads the
 * coefficients from the second category and calls the matching factory method.
 */
using System;
using System.Collections.Generic;
using Geometry.Core.UI;
using Geometry.Core.Model;
using Common.Core;
using Common.Core.Resources;

namespace Geometry.UI.Core.Builders
{
    public class HyperbolaObjectBuilder : GraphObjectBuilder
    {
        private enum HyperbolaParameter { Type, A, B, C }
        private enum HyperbolaMode { Default, Quadratic }
        private const string HyperbolaDefault = "y = a/(x + b) + c";
        private const string HyperbolaQuadratic = "x²/a² - y²/b² = 1";

        /// <summary>
        /// Starts as Default, the enum's first value, because the constructor leaves it unset.
        /// </summary>
        private HyperbolaMode _mode;

        public HyperbolaObjectBuilder(GraphPaper paper)
            : base(paper)
        {
            Title = GetString("MenuHyperbola");
        }

        public override GraphObject BuildObject(List<CategoryMetaData> categories)
        {
            // Index 1 is the parameters category as laid out by BuildCategories, so the list
            // passed in must keep that order.
            CategoryMetaData metric = categories[1];
            if (_mode == HyperbolaMode.Default)
                return GraphObjectFactory.CreatePlainHyperbola(_paper, GetParameter(metric, (int)HyperbolaParameter.A),
                                                                       GetParameter(metric, (int)HyperbolaParameter.B),
                                                                       GetParameter(metric, (int)HyperbolaParameter.C));

            // The quadratic form takes only a and b.
            return GraphObjectFactory.CreateHyperbola(_paper, GetParameter(metric, (int)HyperbolaParameter.A),
                                                              GetParameter(metric, (int)HyperbolaParameter.B));
        }

        public override List<CategoryMetaData> BuildCategories()
        {
            List<CategoryMetaData> categories = new List<CategoryMetaData>();

            CategoryMetaData category = new CategoryMetaData(GetString("PropEquation"));
            categories.Add(category);
            ParameterMetaData par = new ParameterMetaData(ParameterType.NUMBER, (int)HyperbolaParameter.Type, GetString("PropType"), _mode == HyperbolaMode.Default ? 0.0 : 1.0, true, null, true);
            par.getOptions().Add(new ParameterValueOption(HyperbolaDefault, 0.0));
            par.getOptions().Add(new ParameterValueOption(HyperbolaQuadratic, 1.0));
            category.getParameters().Add(par);

            category = CreateParametersCategory();
            categories.Add(category);
            CreateMetric(category, "a", 0, (int)HyperbolaParameter.A);
            CreateMetric(category, "b", 0, (int)HyperbolaParameter.B);
            if (_mode == HyperbolaMode.Default)
                CreateMetric(category, "c", 0, (int)HyperbolaParameter.C);
            
            return categories;
        }

        public override void CommitParameter(ParameterMetaData param)
        {
            base.CommitParameter(param);
            if (param.getId() == (int)HyperbolaParameter.Type)
            {
                HyperbolaMode mode = _mode;

                // Any non-zero selector value means the quadratic form.
                if ((double)param.value == 0.0)
                    mode = HyperbolaMode.Default;
                else
                    mode = HyperbolaMode.Quadratic;

                // Changed is raised only on a real switch; re-selecting the current form raises
                // nothing.
                if (mode != _mode)
                {
                    _mode = mode;
                    OnChanged();
                }
            }
        }
    }
}
