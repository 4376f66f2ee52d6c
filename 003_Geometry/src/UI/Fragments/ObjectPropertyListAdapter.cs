using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;

using Common.Core;
using Geometry.Core.Model;

namespace Geometry.UI.Fragments
{
	/// <summary>
	/// Adapts a list of ObjectPropertyItem rows for a ListView and acts as the editor for each
	/// row's view holder. ResetItems must run before AddItem, Count or any row lookup, because
	/// _items is created there. ApplyValue and FormatValue are overridden by subclasses to save and
	/// display values.
	/// </summary>
	public class ObjectPropertyListAdapter: BaseAdapter<ObjectPropertyItem>, IPropertyItemEditor
	{
		protected Activity _context;
		private List<ObjectPropertyItem> _items;
		
		public ObjectPropertyListAdapter(Activity context) {
			_context = context;
		}

		public void ResetItems() {
			_items = new List<ObjectPropertyItem>();
		}

		public void AddItem(ObjectPropertyItem item) {
			_items.Add(item);
		}
		
		public override int Count {
			get { return _items.Count; }
		}

		public override ObjectPropertyItem this[int position] {
			get { return _items[position]; }
		}
		
		/// <summary>
		/// Android requires every returned value to fall between 0 and ViewTypeCount - 1, so each
		/// PropertyViewType cast to int must be in the range 0 to 3.
		/// </summary>
		public override int GetItemViewType (int position) {
			return (int) _items[position].ViewType;
		}

		public override int ViewTypeCount {
			get {
				return 4;
			}
		}
		
		public override long GetItemId(int position) {
			return position;
		}

		public override View GetView(int position, View convertView, ViewGroup parent) {
			var item = _items[position];
			
			ObjectPropertyViewHolder holder = null;
			// A recycled view's old holder is detached before a new holder takes the view over, so
			// two holders never act on the same view.
			if (convertView != null) {
				holder = convertView.Tag as ObjectPropertyViewHolder;
				if (holder != null) {
					holder.Detach();
				}
			}
			// A new holder is made for every call. It receives this adapter as its editor, and it
			// is stored in Tag for the next time the view is recycled.
			holder = new ObjectPropertyViewHolder(_context, this);
			convertView = holder.GetView(item, convertView, parent);
			convertView.Tag = holder;
			return convertView;
		}
		
		public virtual void ApplyValue(ObjectPropertyItem item) {
			// noop
		}

		public virtual String FormatValue(ObjectPropertyItem item) {
			return item.Parameter.ValueLabel;
		}
	}
}
