/*
 * Builds a triangle from three sides, from three angles plus one side, or from two sides and an
 * angle. The selector's value is an index into _modeList, not the enum value, and the same index
 * picks the row of field labels in _parameterNames. Both arrays and the option labels must
 * therefore stay in the same order. The fields always use ids A, B and C, with an extra Side field
 * only in angle mode. BuildObject hands the fields to the factory method for the current mode, and
 * the constructor sets a triangle-specific ErrorMessageId.
 */
using System;
using System.Collections.Generic;
using Geometry.Core.UI;
using Geometry.Core.Model;
using Common.Core;
using Common.Core.Resources;

namespace Geometry.UI.Core.Builders
{
    public class TriangleObjectBuilder : GraphObjectBuilder
    {
        private enum TriangleParameter { Type, A, B, C, Side }
        private enum TriangleMode { BySides, ByAngles, ByTwoSidesAngle }

        private TriangleMode _mode;
        /// <summary>
        /// Selector order is 0 = ByAngles, 1 = BySides, 2 = ByTwoSidesAngle, matching the option
        /// labels added in BuildCategories.
        /// </summary>
        private readonly TriangleMode[] _modeList = new TriangleMode[] { TriangleMode.ByAngles, TriangleMode.BySides, TriangleMode.ByTwoSidesAngle };
        /// <summary>
        /// Rows follow _modeList order, not enum order. For example, BySides is enum value 0 but
        /// uses row 1, giving the labels AB, BC and AC.
        /// </summary>
        private readonly string[,] _parameterNames = new string[,]
                                {
                                    { "∠A", "∠B", "∠C" },
                                    { "AB", "BC", "AC" },
                                    { "AB", "AC", "∠A" },
                                };

        public TriangleObjectBuilder(GraphPaper paper) : base(paper)
        {
            Title = GetString("MenuTriangle");
            _mode = TriangleMode.BySides;
            ErrorMessageId = "MsgInvalidTriangle";
        }

        public override GraphObject BuildObject(List<CategoryMetaData> categories)
        {
            CategoryMetaData metric = categories[1];
            // Angle mode passes a fourth value, the AC side from the Side field, since three
            // angles alone do not fix the triangle's size.
            if (_mode == TriangleMode.ByAngles)
                return GraphObjectFactory.CreateTriangleByAngles(_paper, GetParameter(metric, (int)TriangleParameter.A),
                                                                         GetParameter(metric, (int)TriangleParameter.B),
                                                                         GetParameter(metric, (int)TriangleParameter.C),
                                                                         GetParameter(metric, (int)TriangleParameter.Side));

            if (_mode == TriangleMode.BySides)
                return GraphObjectFactory.CreateTriangleBySides(_paper, GetParameter(metric, (int)TriangleParameter.A),
                                                                        GetParameter(metric, (int)TriangleParameter.B),
                                                                        GetParameter(metric, (int)TriangleParameter.C));

            if (_mode == TriangleMode.ByTwoSidesAngle)
                return GraphObjectFactory.CreateTriangleBySidesAndAngle(_paper, GetParameter(metric, (int)TriangleParameter.A),
                                                                                GetParameter(metric, (int)TriangleParameter.B),
                                                                                GetParameter(metric, (int)TriangleParameter.C));

            // Reached only for a mode outside the three handled above.
            return null;
        }

        public override List<CategoryMetaData> BuildCategories()
        {
            List<CategoryMetaData> categories = new List<CategoryMetaData>();

            CategoryMetaData category = new CategoryMetaData(GetString("PropType"));
            categories.Add(category);
            // The current mode is shown as its _modeList index, so BySides displays as 1.0.
            ParameterMetaData par = new ParameterMetaData(ParameterType.NUMBER, (int)TriangleParameter.Type, GetString("PropType"), (double)Array.IndexOf(_modeList, _mode), true, null, true);
            par.getOptions().Add(new ParameterValueOption(GetString("LbByAngles"), 0.0));
            par.getOptions().Add(new ParameterValueOption(GetString("LbBySides"), 1.0));
            par.getOptions().Add(new ParameterValueOption(GetString("LbBySidesAndAngle"), 2.0));
            category.getParameters().Add(par);

            category = CreateParametersCategory();
            categories.Add(category);
            int mode = Array.IndexOf(_modeList, _mode);
            CreateMetric(category, _parameterNames[mode, 0], 0.0, (int)TriangleParameter.A);
            CreateMetric(category, _parameterNames[mode, 1], 0.0, (int)TriangleParameter.B);
            CreateMetric(category, _parameterNames[mode, 2], 0.0, (int)TriangleParameter.C);
            // Only angle mode gets the extra side field; in the other modes GetParameter returns
            // 0.0 for Side.
            if (_mode == TriangleMode.ByAngles)
                CreateMetric(category, "AC", 0, (int)TriangleParameter.Side);

            return categories;
        }

        public override void CommitParameter(ParameterMetaData param)
        {
            base.CommitParameter(param);
            if (param.getId() == (int)TriangleParameter.Type)
            {
                // The selector value is truncated to an int and used as a _modeList index; for
                // example, 2.0 selects ByTwoSidesAngle.
                TriangleMode mode = _modeList[(int)(double)param.value];
                if (mode != _mode)
                {
                    _mode = mode;
                    OnChanged();
                }
            }
        }
    }
}
