/*
 * Holds one row of the property list: its view type, the object it belongs to, its parameter,
 * title and value text, a metric flag and a checked state. Section rows carry a null Parameter.
 * Checked and Toggle let the row act as an ICheckable list item.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Common.Core;

namespace Geometry.UI.Fragments
{
	public class ObjectPropertyItem: Java.Lang.Object, ICheckable
	{
		public ObjectPropertyItem(PropertyViewType viewType, object obj, ParameterMetaData param, string title, string value = null) {
			this.ViewType = viewType;
			this.Object = obj;
			this.Parameter = param;
			this.Title = title;
			this.Value = value;
			this.Checked = false;
			this.IsMetric = false;
		}
		
		public PropertyViewType ViewType { get; set; }
		public object Object { get; set; }
		public ParameterMetaData Parameter { get; set; }
		public string Title { get; set; }
		public string Value  { get; set; }
		public bool IsMetric { get; set; }

		public bool Checked  { get; set; }
		public void Toggle() {
			Checked = !Checked;
		}
	}
}
