// Stand-in for Android.Views menus of Mono.Android (IMenu, IMenuItem, MenuInflater): menus are
// built from the app's menu XML and shown by the host (action bar, popup menus, action modes).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Host;

namespace Android.Views
{
	public interface IMenuItem
	{
		int ItemId { get; }
		int GroupId { get; }
		int Order { get; }
		bool IsVisible { get; }
		bool IsEnabled { get; }
		View ActionView { get; }
		IMenuItem SetVisible(bool visible);
		IMenuItem SetTitle(string title);
	}

	public interface IMenu
	{
		int Size();
		IMenuItem GetItem(int index);
		IMenuItem FindItem(int id);
		IMenuItem Add(int groupId, int itemId, int order, string title);
		IMenuItem Add(string title);
		void RemoveItem(int id);
		void Clear();
	}

	public enum ShowAsAction { Never = 0, IfRoom = 1, Always = 2, WithText = 4, CollapseActionView = 8 }

	public class MenuItem : Java.Lang.Object, IMenuItem
	{
		internal MenuItem(Menu owner, int groupId, int itemId, int order, string title)
		{
			Owner = owner; GroupId = groupId; ItemId = itemId; Order = order; Title = title;
			IsVisible = true; IsEnabled = true;
		}

		internal Menu Owner { get; private set; }
		public int ItemId { get; private set; }
		public int GroupId { get; private set; }
		public int Order { get; private set; }
		public string Title { get; private set; }
		public bool IsVisible { get; private set; }
		public bool IsEnabled { get; private set; }
		public ShowAsAction ShowAsAction { get; internal set; }
		public int ActionLayout { get; internal set; }
		View _actionView;
		public View ActionView
		{
			get
			{
				if (_actionView == null && ActionLayout != 0)
					_actionView = LayoutInflater.From(Owner.Context).Inflate(ActionLayout, null);
				return _actionView;
			}
		}

		public IMenuItem SetVisible(bool visible) { IsVisible = visible; Owner.Changed(); return this; }
		public IMenuItem SetTitle(string title) { Title = title; Owner.Changed(); return this; }
		public override string ToString() { return Title; }
	}

	public class Menu : Java.Lang.Object, IMenu
	{
		readonly List<MenuItem> _items = new List<MenuItem>();

		public Menu(Context context) { Context = context; }

		internal Context Context { get; private set; }
		internal event EventHandler ItemsChanged;
		internal void Changed() { if (ItemsChanged != null) ItemsChanged(this, EventArgs.Empty); }

		internal IEnumerable<MenuItem> Items { get { return _items.OrderBy(i => i.Order); } }

		public int Size() { return _items.Count; }
		public IMenuItem GetItem(int index) { return Items.ElementAt(index); }
		public IMenuItem FindItem(int id) { return _items.FirstOrDefault(i => i.ItemId == id); }

		public IMenuItem Add(int groupId, int itemId, int order, string title)
		{
			var item = new MenuItem(this, groupId, itemId, order, title);
			_items.Add(item);
			Changed();
			return item;
		}

		public IMenuItem Add(string title) { return Add(0, 0, 0, title); }
		/// <summary>
		/// Every item with the id is removed here; Android removes only the first one it finds.
		/// </summary>
		public void RemoveItem(int id) { _items.RemoveAll(i => i.ItemId == id); Changed(); }
		public void Clear() { _items.Clear(); Changed(); }
	}

	public class MenuInflater : Java.Lang.Object
	{
		readonly Context _context;

		public MenuInflater(Context context) { _context = context; }

		public void Inflate(int menuRes, IMenu menu)
		{
			var table = _context.Resources.Table;
			var ns = ResourceTable.AndroidNs;
			int order = menu.Size();
			foreach (var e in table.Load(menuRes).Descendants("item"))
			{
				var title = (string)e.Attribute(ns + "title");
				if (title != null && title.StartsWith("@"))
					title = _context.Resources.GetString(table.IdOf(title));
				int o;
				var orderText = (string)e.Attribute(ns + "orderInCategory");
				// Group id is always 0 here, where Android uses an enclosing group tag's id; items
				// without orderInCategory get running numbers, where Android gives them 0, sorting
				// them ahead of any positive order.
				var item = (MenuItem)menu.Add(0, table.IdOf((string)e.Attribute(ns + "id")), orderText != null && int.TryParse(orderText, out o) ? o : order++, title);
				item.ActionLayout = table.IdOf((string)e.Attribute(ns + "actionLayout"));
				var show = (string)e.Attribute(ns + "showAsAction") ?? (string)e.Attributes().FirstOrDefault(a => a.Name.LocalName == "showAsAction");
				if (show != null)
					foreach (var part in show.Split('|'))
						switch (part.Trim())
						{
							case "always": item.ShowAsAction |= ShowAsAction.Always; break;
							case "ifRoom": item.ShowAsAction |= ShowAsAction.IfRoom; break;
							case "withText": item.ShowAsAction |= ShowAsAction.WithText; break;
						}
				// The enabled attribute is not read here, so every inflated item stays enabled,
				// unlike Android.
				if ((string)e.Attribute(ns + "visible") == "false")
					item.SetVisible(false);
			}
		}
	}

	/// <summary>A contextual action bar that replaces the activity's action bar items.</summary>
	public abstract class ActionMode : Java.Lang.Object
	{
		public interface ICallback
		{
			bool OnActionItemClicked(ActionMode mode, IMenuItem item);
			bool OnCreateActionMode(ActionMode mode, IMenu menu);
			void OnDestroyActionMode(ActionMode mode);
			bool OnPrepareActionMode(ActionMode mode, IMenu menu);
		}

		public abstract IMenu Menu { get; }
		public abstract MenuInflater MenuInflater { get; }
		public abstract string Title { get; set; }
		public abstract void Finish();
		public abstract void Invalidate();
	}
}
