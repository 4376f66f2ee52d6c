/*
 * Lists a builder's categories as section headers, each followed by one text row per parameter,
 * and rebuilds the whole list whenever the builder raises Changed. Edits are sent to the builder
 * one parameter at a time through ApplyValue, and CreateObject passes the categories from the last
 * Build back to the builder.
 */
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;
using Common.Core;
using Geometry.UI.Fragments;
using Geometry.Core.Model;
using Geometry.UI.Core.Builders;

namespace Geometry.UI.Fragments
{
	public class CustomObjectPropertyListAdapter : ObjectPropertyListAdapter
	{
        private GraphObjectBuilder _builder;
		private List<CategoryMetaData> _categories;

        public CustomObjectPropertyListAdapter(Activity context, GraphObjectBuilder builder) : base(context)
		{
            _builder = builder;
            _builder.Changed += (sender, e) =>
            {
                Build();
                NotifyDataSetChanged();
            };
            Build();
		}
		
		public GraphObject CreateObject()
		{
            return _builder.BuildObject(_categories);
		}

        private void Build()
        {
            ResetItems();
            var cats = _builder.BuildCategories();

            foreach (var cat in cats)
            {
                AddItem(new ObjectPropertyItem(PropertyViewType.Section, null, null, cat.getLabel(), null));
                foreach (var p in cat.getParameters())
                    AddItem(new ObjectPropertyItem(PropertyViewType.TextValue, null, p, p.getLabel(), null));
            }
            // Stored after the rows are built, so CreateObject uses the same categories the list
            // shows.
            _categories = cats;
        }

		public override void ApplyValue(ObjectPropertyItem item)
		{
            _builder.CommitParameter(item.Parameter);
		}
	}
}
