/*
 * Builds a parabola either from the coefficients a, b and c or from a leading factor and a vertex
 * (x0, y0). Both forms use the same parameter ids A, B and C and only the labels change, so b and
 * c are relabelled x0 and y0 in vertex form. BuildObject passes those three values to whichever
 * factory method matches _mode. A change of the type selector switches _mode and raises Changed.
 */
using System;
using System.Collections.Generic;
using Geometry.Core.UI;
using Geometry.Core.Model;
using Common.Core;
using Common.Core.Resources;

namespace Geometry.UI.Core.Builders
{
    public class ParabolaObjectBuilder : GraphObjectBuilder
    {
        private enum ParabolaParameter { Type, A, B, C }
        private enum ParabolaMode { Default, Center }
        private const string ParabolaDefault = "y = a*x² + b*x + c";
        private const string ParabolaCenter = "y = a(x - x0)² + y0";

        /// <summary>
        /// Defaults to the coefficient form, the enum's first value, since the constructor leaves
        /// it unset.
        /// </summary>
        private ParabolaMode _mode;

        public ParabolaObjectBuilder(GraphPaper paper) : base(paper)
        {
            Title = GetString("MenuParabola");
        }

        public override GraphObject BuildObject(List<CategoryMetaData> categories)
        {
            CategoryMetaData metric = categories[1];
            if (_mode == ParabolaMode.Default)
                return GraphObjectFactory.CreateParabola(_paper, GetParameter(metric, (int)ParabolaParameter.A),
                                                                 GetParameter(metric, (int)ParabolaParameter.B),
                                                                 GetParameter(metric, (int)ParabolaParameter.C));

            // In this form B and C hold the vertex coordinates x0 and y0.
            return GraphObjectFactory.CreateParabolaWithVertex(_paper, GetParameter(metric, (int)ParabolaParameter.A),
                                                                       GetParameter(metric, (int)ParabolaParameter.B),
                                                                       GetParameter(metric, (int)ParabolaParameter.C));
        }

        public override List<CategoryMetaData> BuildCategories()
        {
            List<CategoryMetaData> categories = new List<CategoryMetaData>();

            CategoryMetaData category = new CategoryMetaData(GetString("PropEquation"));
            categories.Add(category);
            ParameterMetaData par = new ParameterMetaData(ParameterType.NUMBER, (int)ParabolaParameter.Type, GetString("PropType"), _mode == ParabolaMode.Default ? 0.0 : 1.0, true, null, true);
            par.getOptions().Add(new ParameterValueOption(ParabolaDefault, 0.0));
            par.getOptions().Add(new ParameterValueOption(ParabolaCenter, 1.0));
            category.getParameters().Add(par);

            category = CreateParametersCategory();
            categories.Add(category);
            // Chooses labels only; the ids stay A, B and C in both modes.
            bool defauil = _mode == ParabolaMode.Default;
            CreateMetric(category, "a", 0.0, (int)ParabolaParameter.A);
            CreateMetric(category, defauil ? "b" : "x0", 0.0, (int)ParabolaParameter.B);
            CreateMetric(category, defauil ? "c" : "y0", 0.0, (int)ParabolaParameter.C);

            return categories;
        }

        public override void CommitParameter(ParameterMetaData param)
        {
            base.CommitParameter(param);
            if (param.getId() == (int)ParabolaParameter.Type)
            {
                ParabolaMode mode = _mode;

                // 0.0 selects the coefficient form and any other value selects the vertex form.
                if ((double)param.value == 0.0)
                    mode = ParabolaMode.Default;
                else
                    mode = ParabolaMode.Center;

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
