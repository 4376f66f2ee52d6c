// Stand-in for Android.Views.LayoutInflater of Mono.Android: builds views from the app's layout
// files, each tag made into its class (Android widgets by simple name, others by full name).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Host;
using Android.Widget;

namespace Android.Views
{
	public class LayoutInflater : Java.Lang.Object
	{
		static readonly Dictionary<string, Type> Types = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);

		public LayoutInflater(Context context) { Context = context; }

		public Context Context { get; private set; }

		public static LayoutInflater From(Context context) { return new LayoutInflater(context); }

		public View Inflate(int resource, ViewGroup root) { return Inflate(resource, root, root != null); }

		public View Inflate(int resource, ViewGroup root, bool attachToRoot)
		{
			View view;
			XElement xml = null;
			AttributeSet attrs = null;
			if ((resource >> 24) == 1)
				view = FrameworkLayout(resource);
			else
			{
				xml = Context.Resources.Table.Load(resource);
				if (xml.Name.LocalName == "merge")
				{
					if (root == null || !attachToRoot)
						throw new InflateException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
					InflateChildren(root, xml);
					return root;
				}
				attrs = new AttributeSet(xml, Context);
				view = CreateView(xml, attrs);
				if (view is ViewGroup)
					InflateChildren((ViewGroup)view, xml);
			}
			if (root != null)
			{
				var lp = attrs != null ? root.GenerateLayoutParams(attrs) : root.GenerateLayoutParams(new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));
				if (attachToRoot)
				{
					root.AddView(view, lp);
					return root;
				}
				view.LayoutParameters = lp;
			}
			else if (attrs != null)
			{
				// With no root this stub gives the view wrap-content params with the tag's
				// margins, where Android leaves its layout params null.
				var lp = new ViewGroup.MarginLayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
				Attributes.ApplyMargins(lp, attrs, Context);
				view.LayoutParameters = lp;
			}
			return view;
		}

		void InflateChildren(ViewGroup parent, XElement xml)
		{
			foreach (var e in xml.Elements())
			{
				if (e.Name.LocalName == "requestFocus") continue;
				if (e.Name.LocalName == "include")
				{
					// Only the include tag's layout attribute is used here; Android also applies
					// the tag's id and layout_* attributes to the included view.
					Inflate(Context.Resources.Table.IdOf((string)e.Attribute("layout")), parent, true);
					continue;
				}
				var attrs = new AttributeSet(e, Context);
				var child = CreateView(e, attrs);
				var lp = parent.GenerateLayoutParams(attrs);
				if (child is ViewGroup)
					InflateChildren((ViewGroup)child, e);
				parent.AddView(child, lp);
			}
		}

		View CreateView(XElement e, AttributeSet attrs)
		{
			var name = e.Name.LocalName;
			if (name == "view") name = (string)e.Attribute("class");
			var type = FindType(name);
			if (type == null)
				throw new InflateException("Binary XML file: Error inflating class " + name);
			View view;
			var ctor = type.GetConstructor(new[] { typeof(Context), typeof(Android.Util.IAttributeSet) });
			// A class without a (Context, IAttributeSet) constructor is still made here, where
			// Android fails to inflate it.
			if (ctor != null)
				view = (View)ctor.Invoke(new object[] { Context, attrs });
			else
				view = (View)Activator.CreateInstance(type, Context);
			view.ApplyAttributes(attrs);
			return view;
		}

		internal static Type FindType(string name)
		{
			lock (Types)
			{
				Type type;
				if (Types.TryGetValue(name, out type)) return type;
				// Names match in any case here, unlike Android's case-sensitive class lookup.
				var candidates = name.Contains(".") ? new[] { name } : new[] { "Android.Widget." + name, "Android.Views." + name };
				foreach (var full in candidates)
				{
					type = typeof(View).Assembly.GetType(full, false, true);
					if (type == null)
						foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
						{
							type = asm.GetType(full, false, true);
							if (type != null) break;
						}
					if (type != null) break;
				}
				if (type != null) Types[name] = type;
				return type;
			}
		}

		View FrameworkLayout(int resource)
		{
			TextView text;
			switch (resource)
			{
				case Android.Resource.Layout.SimpleListItemSingleChoice:
				case Android.Resource.Layout.SimpleListItemMultipleChoice:
					text = new CheckedTextView(Context) { CheckMark = resource == Android.Resource.Layout.SimpleListItemSingleChoice ? CheckedTextView.Mark.Radio : CheckedTextView.Mark.Box };
					break;
				default:
					text = new TextView(Context);
					break;
			}
			text.Id = Android.Resource.Id.Text1;
			int pad = (int)(8 * Context.Resources.DisplayMetrics.Density);
			text.SetPadding(2 * pad, pad, 2 * pad, pad);
			text.Gravity = GravityFlags.CenterVertical;
			return text;
		}
	}

	public class InflateException : Java.Lang.RuntimeException
	{
		public InflateException(string message) : base(message) { }
	}
}
