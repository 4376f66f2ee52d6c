/*
 * Wraps an inflated view that holds a number field and down and up buttons, and uses it as an
 * integer spinner whose value lives only in the field's text. The buttons step the parsed value
 * within MinValue and MaxValue and then raise ValueChanged. The child views are looked up from
 * Content on every access, so the layout must contain all three ids.
 */
using System;
using Android.Views;
using Android.Widget;

namespace Android.Extra
{
	public class NumberEditor
	{

		public NumberEditor (View content)
		{
			this.Content = content;
			Initialize ();
		}

		public View Content { get; private set; }

		private void Initialize ()
		{
			this.MinValue = int.MinValue;
			this.MaxValue = int.MaxValue;
			DownButton.Click += delegate {
				if (this.Value > this.MinValue)
					this.Value--;
				OnChanged ();
			};

			UpButton.Click += delegate {
				if (this.Value < this.MaxValue)
					this.Value++;
				OnChanged ();
			};
		}

		public int Value { 
			get {
				int value = 0;
				// Text that is empty or is not an integer leaves value at 0, so a cleared field
				// reads as 0.
				int.TryParse (NumberText.Text, out value);
				return value;
			}
			set {
				NumberText.Text = value.ToString ();
			}
		}

		public int MinValue { get; set; }

		public int MaxValue { get; set; }

		public event EventHandler ValueChanged;

		public static NumberEditor CreateFrom (Android.App.Activity context, int resourceId)
		{
			return new NumberEditor (context.LayoutInflater.Inflate (resourceId, null));
		}

		private TextView NumberText {
			get {
				return this.Content.FindViewById<TextView> (Resource.Id.number_editor);
			}
		}

		private Button DownButton {
			get {
				return this.Content.FindViewById<Button> (Resource.Id.number_editor_down);
			}
		}

		private Button UpButton {
			get {
				return this.Content.FindViewById<Button> (Resource.Id.number_editor_up);
			}
		}

		private void OnChanged ()
		{
			if (this.ValueChanged != null)
				ValueChanged (this, EventArgs.Empty);
		}
	}
}
