/*
 * Base for form-driven shape builders. A subclass describes its input form as categories of
 * parameters, reacts to edits in CommitParameter, and turns the filled categories into a new graph
 * object in BuildObject. The base versions return null or do nothing. The helpers here create
 * metric fields and read them back by id.
 */
using Common.Core;
using Common.Core.Resources;
using System;
using System.Collections.Generic;
using Geometry.Core.Model;
using Geometry.Core.UI;
using Geometry.Core.Resources;

namespace Geometry.UI.Core.Builders
{
	public class GraphObjectBuilder
	{
        protected GraphPaper _paper;

		public GraphObjectBuilder(GraphPaper paper)
        {
            _paper = paper;
            // An empty id means no error message is configured; subclasses may set one.
            ErrorMessageId = string.Empty;
        }

        public string Title { get; set; }

        public string ErrorMessageId { get; set; }

        public event EventHandler Changed;

        public virtual List<CategoryMetaData> BuildCategories()
        {
            return null;
        }

        public virtual void CommitParameter(ParameterMetaData param)
        {	
		}

        public virtual GraphObject BuildObject(List<CategoryMetaData> categories)
        {
            return null;
        }

        protected void OnChanged()
        {
            if (Changed != null)
                Changed(this, EventArgs.Empty);
        }

        protected CategoryMetaData CreateParametersCategory()
        {
            return new CategoryMetaData(GetString("Parameters"));
        }

        protected ParameterMetaData CreateMetric(CategoryMetaData category, string name, double value, int id)
        {
            ParameterMetaData ret = new ParameterMetaData(ParameterType.METRIC, id, name, value, true, null, true);
            category.getParameters().Add(ret);
            return ret;
        }

        protected string GetString(string id)
        {
            return ResourceManager.Instance.getString(string.Empty, id);
        }

        protected double GetParameter(CategoryMetaData category, int id)
        {
            // Finds the value by a linear search on id. A missing id yields 0.0, which subclasses
            // rely on for fields that are absent in the current mode.
            foreach (var cat in category.getParameters())
                if (cat.getId() == id)
                    return (double)cat.value;
            return 0.0;
        }
	}
}
