// Stand-in for Android.App.Fragment, FragmentManager and FragmentTransaction of Mono.Android:
// fragments put their view in a container of the activity's window; transactions run at once.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content.Res;
using Android.OS;
using Android.Views;

namespace Android.App
{
	public enum FragmentTransit { None = 0, FragmentOpen = 4097, FragmentClose = 8194, FragmentFade = 4099 }

	public class Fragment : Java.Lang.Object
	{
		public Activity Activity { get; internal set; }
		public View View { get; internal set; }
		public Resources Resources { get { return Activity.Resources; } }
		public bool RetainInstance { get; set; }
		public FragmentManager FragmentManager { get { return Activity == null ? null : Activity.FragmentManager; } }
		internal int ContainerId { get; set; }
		internal bool Started { get; set; }

		public virtual void OnCreate(Bundle savedInstanceState) { }
		public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) { return null; }
		public virtual void OnStart() { }
		public virtual void OnResume() { }
		public virtual void OnPause() { }
		public virtual void OnStop() { }
		public virtual void OnDestroyView() { }
		public virtual void OnDestroy() { }
	}

	public class FragmentManager : Java.Lang.Object
	{
		readonly Activity _activity;
		readonly List<Fragment> _added = new List<Fragment>();
		readonly List<FragmentTransaction> _backStack = new List<FragmentTransaction>();

		internal FragmentManager(Activity activity) { _activity = activity; }

		public FragmentTransaction BeginTransaction() { return new FragmentTransaction(this); }
		public Fragment FindFragmentById(int id) { return _added.LastOrDefault(f => f.ContainerId == id); }

		public void PopBackStack() { PopBackStackImmediate(); }

		public bool PopBackStackImmediate()
		{
			if (_backStack.Count == 0) return false;
			var t = _backStack[_backStack.Count - 1];
			_backStack.RemoveAt(_backStack.Count - 1);
			t.Reverse();
			return true;
		}

		internal void Run(FragmentTransaction t)
		{
			t.Execute();
			if (t.OnBackStack) _backStack.Add(t);
		}

		internal void Add(Fragment f, int containerId)
		{
			if (_added.Contains(f)) return;
			f.Activity = _activity;
			f.ContainerId = containerId;
			_added.Add(f);
			f.OnCreate(null);
			var container = _activity.FindViewById(containerId) as ViewGroup;
			var view = f.OnCreateView(_activity.LayoutInflater, container, null);
			f.View = view;
			if (view != null && container != null && view.Parent == null)
				container.AddView(view, view.LayoutParameters ?? new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
			if (_activity.Window != null && _activity.Window.Started)
			{
				f.Started = true;
				f.OnStart();
				f.OnResume();
			}
		}

		internal void Remove(Fragment f)
		{
			if (!_added.Remove(f)) return;
			if (f.Started)
			{
				f.OnPause();
				f.OnStop();
				f.Started = false;
			}
			if (f.View != null && f.View.Parent is ViewGroup)
				((ViewGroup)f.View.Parent).RemoveView(f.View);
			f.OnDestroyView();
			f.View = null;
			f.OnDestroy();
			f.Activity = null;
		}

		/// <summary>
		/// Fragments get OnResume right after OnStart here; Android resumes them only when the
		/// activity resumes.
		/// </summary>
		internal void DispatchStart()
		{
			foreach (var f in _added.ToArray())
				if (!f.Started) { f.Started = true; f.OnStart(); f.OnResume(); }
		}

		internal void DispatchStop()
		{
			foreach (var f in _added.ToArray())
				if (f.Started) { f.OnPause(); f.OnStop(); f.Started = false; }
		}

		internal void DispatchDestroy()
		{
			foreach (var f in _added.ToArray()) Remove(f);
		}
	}

	public class FragmentTransaction : Java.Lang.Object
	{
		readonly FragmentManager _manager;
		readonly List<Tuple<bool, Fragment, int>> _ops = new List<Tuple<bool, Fragment, int>>();

		internal FragmentTransaction(FragmentManager manager) { _manager = manager; }
		internal bool OnBackStack { get; private set; }

		public FragmentTransaction Add(int containerViewId, Fragment fragment) { _ops.Add(Tuple.Create(true, fragment, containerViewId)); return this; }
		public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag) { return Add(containerViewId, fragment); }

		/// <summary>
		/// Only the last fragment added to the container, found when Replace is called, is removed;
		/// Android removes every fragment in it when the transaction runs.
		/// </summary>
		public FragmentTransaction Replace(int containerViewId, Fragment fragment)
		{
			var old = _manager.FindFragmentById(containerViewId);
			if (old != null) Remove(old);
			return Add(containerViewId, fragment);
		}

		public FragmentTransaction Remove(Fragment fragment) { _ops.Add(Tuple.Create(false, fragment, fragment.ContainerId)); return this; }
		public FragmentTransaction AddToBackStack(string name) { OnBackStack = true; return this; }
		/// <summary>
		/// The transit is ignored, so nothing animates, unlike Android.
		/// </summary>
		public FragmentTransaction SetTransition(FragmentTransit transit) { return this; }

		/// <summary>
		/// Runs the operations at once and returns 0; Android schedules them for the main thread
		/// and returns the back stack id, or a negative number without AddToBackStack.
		/// </summary>
		public int Commit() { _manager.Run(this); return 0; }

		internal void Execute()
		{
			foreach (var op in _ops)
				if (op.Item1) _manager.Add(op.Item2, op.Item3); else _manager.Remove(op.Item2);
		}

		internal void Reverse()
		{
			for (int i = _ops.Count - 1; i >= 0; i--)
				if (_ops[i].Item1) _manager.Remove(_ops[i].Item2); else _manager.Add(_ops[i].Item2, _ops[i].Item3);
		}
	}
}
