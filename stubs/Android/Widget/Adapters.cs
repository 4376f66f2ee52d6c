// Stand-in for Android.Widget's adapters and adapter views of Mono.Android (BaseAdapter,
// ArrayAdapter, ListView, GridView, Spinner): the views ask their adapter for a view a row,
// pass back the old row view, scroll when dragged and report taps as item clicks.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Host;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public enum ChoiceMode { None = 0, Single = 1, Multiple = 2 }

	public interface IAdapter
	{
		int Count { get; }
		Java.Lang.Object GetItem(int position);
		long GetItemId(int position);
		View GetView(int position, View convertView, ViewGroup parent);
		int GetItemViewType(int position);
		int ViewTypeCount { get; }
	}

	public interface IListAdapter : IAdapter { }

	public interface ISpinnerAdapter : IAdapter
	{
		View GetDropDownView(int position, View convertView, ViewGroup parent);
	}

	public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
	{
		internal event EventHandler DataSetChanged;

		public abstract int Count { get; }
		public abstract Java.Lang.Object GetItem(int position);
		public abstract long GetItemId(int position);
		public abstract View GetView(int position, View convertView, ViewGroup parent);
		public virtual int GetItemViewType(int position) { return 0; }
		public virtual int ViewTypeCount { get { return 1; } }
		public virtual bool IsEnabled(int position) { return true; }
		public virtual View GetDropDownView(int position, View convertView, ViewGroup parent) { return GetView(position, convertView, parent); }
		public void NotifyDataSetChanged() { if (DataSetChanged != null) DataSetChanged(this, EventArgs.Empty); }
	}

	public abstract class BaseAdapter<T> : BaseAdapter
	{
		public abstract T this[int position] { get; }
		public override Java.Lang.Object GetItem(int position) { return this[position] as Java.Lang.Object; }
	}

	public class ArrayAdapter<T> : BaseAdapter<T>
	{
		readonly Context _context;
		readonly int _resource, _textViewId;
		readonly List<T> _items;

		public ArrayAdapter(Context context, int resource, T[] objects) : this(context, resource, 0, objects) { }
		public ArrayAdapter(Context context, int resource, int textViewResourceId, T[] objects) : this(context, resource, textViewResourceId, (IList<T>)objects) { }
		public ArrayAdapter(Context context, int resource, IList<T> objects) : this(context, resource, 0, objects) { }
		public ArrayAdapter(Context context, int resource, int textViewResourceId, IList<T> objects)
		{
			_context = context; _resource = resource; _textViewId = textViewResourceId;
			_items = new List<T>(objects);
		}

		public Context Context { get { return _context; } }
		public override int Count { get { return _items.Count; } }
		public override T this[int position] { get { return _items[position]; } }
		public override long GetItemId(int position) { return position; }
		public void Add(T item) { _items.Add(item); NotifyDataSetChanged(); }
		public void Clear() { _items.Clear(); NotifyDataSetChanged(); }

		public override View GetView(int position, View convertView, ViewGroup parent) { return Make(_resource, position, convertView, parent); }
		/// <summary>
		/// Drop-down rows use the same layout as the shown row, and there is no
		/// SetDropDownViewResource; Android's ArrayAdapter has that method to choose a separate
		/// layout for the drop-down list.
		/// </summary>
		public override View GetDropDownView(int position, View convertView, ViewGroup parent) { return Make(_resource, position, convertView, parent); }

		View Make(int resource, int position, View convertView, ViewGroup parent)
		{
			var view = convertView ?? LayoutInflater.From(_context).Inflate(resource, parent, false);
			// A row that is neither a TextView nor holds the given TextView id is returned without
			// text; Android's ArrayAdapter throws an IllegalStateException for such a resource.
			var text = _textViewId != 0 ? view.FindViewById<TextView>(_textViewId) : view as TextView;
			if (text != null) text.Text = _items[position] == null ? string.Empty : _items[position].ToString();
			return view;
		}
	}

	public abstract class AdapterView : ViewGroup
	{
		protected AdapterView(Context context) : base(context) { }

		public class ItemClickEventArgs : EventArgs
		{
			public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
			public AdapterView Parent { get; private set; }
			public View View { get; private set; }
			public int Position { get; private set; }
			public long Id { get; private set; }
		}

		public class ItemSelectedEventArgs : EventArgs
		{
			public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
			public AdapterView Parent { get; private set; }
			public View View { get; private set; }
			public int Position { get; private set; }
			public long Id { get; private set; }
		}

		public event EventHandler<ItemClickEventArgs> ItemClick;
		public event EventHandler<ItemSelectedEventArgs> ItemSelected;

		internal abstract IAdapter RawAdapter { get; }

		public int Count { get { return RawAdapter == null ? 0 : RawAdapter.Count; } }

		public virtual bool PerformItemClick(View view, int position, long id)
		{
			if (ItemClick == null) return false;
			ItemClick(this, new ItemClickEventArgs(this, view, position, id));
			return true;
		}

		internal void OnItemSelected(View view, int position)
		{
			if (ItemSelected != null) ItemSelected(this, new ItemSelectedEventArgs(this, view, position, RawAdapter == null || position < 0 ? -1 : RawAdapter.GetItemId(position)));
		}
	}

	public abstract class AdapterView<T> : AdapterView where T : class, IAdapter
	{
		T _adapter;

		protected AdapterView(Context context) : base(context) { }

		public virtual T Adapter
		{
			get { return _adapter; }
			set
			{
				var old = _adapter as BaseAdapter;
				if (old != null) old.DataSetChanged -= OnDataSetChanged;
				_adapter = value;
				var b = _adapter as BaseAdapter;
				if (b != null) b.DataSetChanged += OnDataSetChanged;
				OnAdapterChanged();
			}
		}

		internal override IAdapter RawAdapter { get { return _adapter; } }

		void OnDataSetChanged(object sender, EventArgs e) { OnAdapterChanged(); }
		internal virtual void OnAdapterChanged() { RequestLayout(); Invalidate(); }
	}

	/// <summary>A scrolling column (or grid) of adapter rows, all made at once.</summary>
	public abstract class AbsListView : AdapterView<IListAdapter>
	{
		readonly Dictionary<int, List<View>> _scrap = new Dictionary<int, List<View>>();
		readonly SparseBooleanArray _checked = new SparseBooleanArray();
		bool _stale = true;
		int _scrollY, _contentHeight;
		float _downY, _downScroll;
		bool _scrolling;

		protected AbsListView(Context context) : base(context) { }

		public ChoiceMode ChoiceMode { get; set; }
		public Color CacheColorHint { get; set; }

		internal override void ApplyAttributes(AttributeSet a)
		{
			base.ApplyAttributes(a);
			switch (a.GetAttributeValue("choiceMode"))
			{
				case "singleChoice": ChoiceMode = ChoiceMode.Single; break;
				case "multipleChoice": ChoiceMode = ChoiceMode.Multiple; break;
			}
		}

		internal override void OnAdapterChanged() { _stale = true; base.OnAdapterChanged(); }

		public void SetItemChecked(int position, bool value)
		{
			if (ChoiceMode == ChoiceMode.None) return;
			if (ChoiceMode == ChoiceMode.Single && value)
				for (int i = 0; i < _checked.Size(); i++) _checked.Put(_checked.KeyAt(i), false);
			_checked.Put(position, value);
			UpdateCheckables();
		}

		public bool IsItemChecked(int position) { return _checked.Get(position); }

		public int CheckedItemPosition
		{
			get
			{
				if (ChoiceMode != ChoiceMode.Single) return -1;
				for (int i = 0; i < _checked.Size(); i++) if (_checked.ValueAt(i)) return _checked.KeyAt(i);
				return -1;
			}
		}

		public SparseBooleanArray CheckedItemPositions
		{
			get
			{
				if (ChoiceMode == ChoiceMode.None) return null;
				// A new copy is returned on each read, so changing it does not change the list's
				// checks; Android returns the list's own SparseBooleanArray.
				var copy = new SparseBooleanArray();
				for (int i = 0; i < _checked.Size(); i++) copy.Put(_checked.KeyAt(i), _checked.ValueAt(i));
				return copy;
			}
		}

		void UpdateCheckables()
		{
			for (int i = 0; i < ChildCount; i++)
			{
				var checkable = GetChildAt(i) as ICheckable;
				if (checkable != null && ChoiceMode != ChoiceMode.None) checkable.Checked = _checked.Get(i);
			}
			Invalidate();
		}

		public override bool PerformItemClick(View view, int position, long id)
		{
			if (ChoiceMode == ChoiceMode.Multiple) SetItemChecked(position, !IsItemChecked(position));
			else if (ChoiceMode == ChoiceMode.Single) SetItemChecked(position, true);
			return base.PerformItemClick(view, position, id) || ChoiceMode != ChoiceMode.None;
		}

		/// <summary>Asks the adapter again for every row, handing back the old row views.</summary>
		void Populate()
		{
			_stale = false;
			var old = Children.ToList();
			_scrap.Clear();
			for (int i = 0; i < old.Count; i++)
			{
				var type = old[i].ViewType;
				List<View> list;
				if (!_scrap.TryGetValue(type, out list)) _scrap[type] = list = new List<View>();
				list.Add(old[i]);
			}
			RemoveAllViews();
			var adapter = Adapter;
			if (adapter == null) return;
			for (int i = 0; i < adapter.Count; i++)
			{
				int type = adapter.GetItemViewType(i);
				List<View> list;
				View convert = null;
				if (_scrap.TryGetValue(type, out list) && list.Count > 0) { convert = list[0]; list.RemoveAt(0); }
				var v = adapter.GetView(i, convert, this);
				if (v.Parent != null) ((ViewGroup)v.Parent).RemoveView(v);
				v.ViewType = type;
				AddView(v, v.LayoutParameters ?? new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));
				var checkable = v as ICheckable;
				if (checkable != null && ChoiceMode != ChoiceMode.None) checkable.Checked = _checked.Get(i);
			}
		}

		internal abstract int Columns(int width);
		internal virtual int Spacing { get { return 0; } }

		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			if (_stale) Populate();
			int width = MeasureSpec.GetMode(widthMeasureSpec) == MeasureSpecMode.Unspecified ? 0 : MeasureSpec.GetSize(widthMeasureSpec) - PaddingLeft - PaddingRight;
			int cols = Columns(width);
			int colWidth = cols > 1 && width > 0 ? width / cols : width;
			int content = 0, rowHeight = 0, widest = 0;
			for (int i = 0; i < ChildCount; i++)
			{
				var c = GetChildAt(i);
				var lp = c.LayoutParameters;
				var ws = colWidth > 0 ? (lp.Width >= 0 ? MeasureSpec.MakeMeasureSpec(lp.Width, MeasureSpecMode.Exactly) : MeasureSpec.MakeMeasureSpec(colWidth, cols > 1 || lp.Width == ViewGroup.LayoutParams.MatchParent ? MeasureSpecMode.Exactly : MeasureSpecMode.AtMost)) : MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified);
				var hs = lp.Height >= 0 ? MeasureSpec.MakeMeasureSpec(lp.Height, MeasureSpecMode.Exactly) : MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified);
				c.Measure(ws, hs);
				widest = Math.Max(widest, c.MeasuredWidth);
				rowHeight = Math.Max(rowHeight, c.MeasuredHeight);
				if ((i + 1) % cols == 0 || i == ChildCount - 1) { content += rowHeight + Spacing; rowHeight = 0; }
			}
			_contentHeight = content;
			SetContentSize(widest * cols, content, widthMeasureSpec, heightMeasureSpec);
		}

		protected override void OnLayout(bool changed, int l, int t, int r, int b)
		{
			int width = Width - PaddingLeft - PaddingRight;
			int cols = Columns(width);
			int colWidth = cols > 0 ? width / cols : width;
			_scrollY = Math.Max(0, Math.Min(_scrollY, _contentHeight - (Height - PaddingTop - PaddingBottom)));
			int y = PaddingTop - _scrollY, rowHeight = 0;
			for (int i = 0; i < ChildCount; i++)
			{
				var c = GetChildAt(i);
				int col = i % cols;
				int x = PaddingLeft + col * colWidth;
				c.Layout(x, y, x + c.MeasuredWidth, y + c.MeasuredHeight);
				rowHeight = Math.Max(rowHeight, c.MeasuredHeight);
				if (col == cols - 1 || i == ChildCount - 1) { y += rowHeight + Spacing; rowHeight = 0; }
			}
		}

		public override bool DispatchTouchEvent(MotionEvent e)
		{
			// A drag scrolls the list; a tap goes to the row, and is an item click there.
			switch (e.ActionMasked)
			{
				case MotionEventActions.Down:
					_downY = e.GetY(); _downScroll = _scrollY; _scrolling = false;
					base.DispatchTouchEvent(e);
					return true;
				case MotionEventActions.Move:
					if (!_scrolling && Math.Abs(e.GetY() - _downY) > 8 * Resources.DisplayMetrics.Density && _contentHeight > Height)
					{
						_scrolling = true;
						base.DispatchTouchEvent(e.WithAction(MotionEventActions.Cancel));
					}
					if (_scrolling)
					{
						// The list follows the finger only while it is down; no fling continues
						// after Up, unlike Android's lists.
						_scrollY = (int)(_downScroll - (e.GetY() - _downY));
						RequestLayout();
						Invalidate();
						return true;
					}
					return base.DispatchTouchEvent(e);
				case MotionEventActions.Up:
					if (_scrolling) return true;
					var row = RowAt(e.GetX(), e.GetY());
					bool handled = base.DispatchTouchEvent(e);
					if (row >= 0 && !ChildTookClick(e) && (Adapter as BaseAdapter == null || ((BaseAdapter)Adapter).IsEnabled(row)))
						PerformItemClick(GetChildAt(row), row, Adapter.GetItemId(row));
					return true;
				default:
					return base.DispatchTouchEvent(e);
			}
		}

		/// <summary>Whether the tap landed on a clickable view inside the row (a button), which takes it.</summary>
		bool ChildTookClick(MotionEvent e)
		{
			var row = RowAt(e.GetX(), e.GetY());
			if (row < 0) return false;
			var c = GetChildAt(row);
			return Device.ClickableAt(c, e.GetX() - c.Left, e.GetY() - c.Top) != null;
		}

		int RowAt(float x, float y)
		{
			for (int i = 0; i < ChildCount; i++)
			{
				var c = GetChildAt(i);
				if (x >= c.Left && x < c.Right && y >= c.Top && y < c.Bottom) return i;
			}
			return -1;
		}

		/// <summary>Scrolls so that a row is in view (the host uses it to reach a row by its text).</summary>
		internal void ScrollToChild(View child)
		{
			int visible = Height - PaddingTop - PaddingBottom;
			if (child.Top < PaddingTop) _scrollY += child.Top - PaddingTop;
			else if (child.Bottom > PaddingTop + visible) _scrollY += child.Bottom - PaddingTop - visible;
			RequestLayout();
		}
	}

	public class ListView : AbsListView
	{
		public ListView(Context context) : base(context) { }
		public ListView(Context context, IAttributeSet attrs) : this(context) { }
		public ListView(Context context, IAttributeSet attrs, int defStyle) : this(context) { }

		/// <summary>
		/// Setting Divider does not change DividerHeight here, so a divider shows only when a
		/// height is set too; Android's SetDivider takes the height from the drawable's intrinsic
		/// height.
		/// </summary>
		public Drawable Divider { get; set; }
		public int DividerHeight { get; set; }
		internal override int Columns(int width) { return 1; }
		internal override int Spacing { get { return Divider != null ? DividerHeight : 0; } }

		protected override void DispatchDraw(Canvas canvas)
		{
			base.DispatchDraw(canvas);
			if (Divider == null || DividerHeight <= 0) return;
			for (int i = 0; i < ChildCount - 1; i++)
			{
				var c = GetChildAt(i);
				Divider.SetBounds(PaddingLeft, c.Bottom, Width - PaddingRight, c.Bottom + DividerHeight);
				Divider.Draw(canvas);
			}
		}
	}

	public class GridView : AbsListView
	{
		int _numColumns = 1, _columnWidth;

		public GridView(Context context) : base(context) { }
		public GridView(Context context, IAttributeSet attrs) : this(context) { }


		internal override void ApplyAttributes(AttributeSet a)
		{
			base.ApplyAttributes(a);
			var n = a.GetAttributeValue("numColumns");
			if (n == "auto_fit") _numColumns = -1;
			else if (a.Int("numColumns") != null) _numColumns = a.Int("numColumns").Value;
			// This stub reads no horizontalSpacing or verticalSpacing, so grid rows and columns
			// have no gap; Android's GridView has both.
			if (a.Has("columnWidth")) _columnWidth = (int)a.Dimension("columnWidth").Value;
		}

		internal override int Columns(int width)
		{
			if (_numColumns > 0) return _numColumns;
			// With auto_fit and no column width, this stub assumes columns 120 dp wide; Android's
			// GridView falls back to two columns.
			var cw = _columnWidth > 0 ? _columnWidth : (int)(120 * Resources.DisplayMetrics.Density);
			return width > 0 ? Math.Max(1, width / cw) : 1;
		}
	}

	/// <summary>Shows the chosen row; a tap opens the list of rows to choose from.</summary>
	public class Spinner : AdapterView<ISpinnerAdapter>
	{
		int _selected = -1, _notified = -1;

		public Spinner(Context context) : base(context)
		{
			Background = new FrameDrawable(Theme.Field, Theme.Border);
			Clickable = true;
		}

		public Spinner(Context context, IAttributeSet attrs) : this(context) { }

		public int SelectedItemPosition { get { return _selected; } }

		public void SetSelection(int position)
		{
			_selected = position;
			Rebuild();
			if (_notified != _selected)
			{
				_notified = _selected;
				var pos = _selected;
				Android.OS.Looper.Main.Post(() => OnItemSelected(GetChildAt(0), pos), 0);
			}
		}

		internal override void OnAdapterChanged()
		{
			_selected = Adapter != null && Adapter.Count > 0 ? Math.Max(0, Math.Min(_selected, Adapter.Count - 1)) : -1;
			SetSelection(_selected);
		}

		void Rebuild()
		{
			RemoveAllViews();
			if (Adapter != null && _selected >= 0 && _selected < Adapter.Count)
			{
				var v = Adapter.GetView(_selected, null, this);
				AddView(v, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));
			}
			RequestLayout();
		}

		public override bool DispatchTouchEvent(MotionEvent e) { return OnTouchEvent(e); }

		/// <summary>
		/// Choosing a row raises ItemSelected and never ItemClick. Subscribing to ItemClick is
		/// allowed here, whereas Android's Spinner throws a RuntimeException from
		/// SetOnItemClickListener.
		/// </summary>
		internal override void OnClicked()
		{
			if (Adapter == null) return;
			var items = new List<View>();
			for (int i = 0; i < Adapter.Count; i++) items.Add(Adapter.GetDropDownView(i, null, this));
			Device.ShowChoice(this, items, position => SetSelection(position));
		}
	}
}
