/*
 * Grid cell view for the folder browser. It inflates the item layout into itself and implements
 * checking by showing or hiding the check icon.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Geometry.UI.Activities
{
	public class FileItemLayout: LinearLayout, ICheckable
	{
		public FileItemLayout(Context context): base( context )
		{
			LayoutInflater.From(context).Inflate(Resource.Layout.FolderViewItem, this);
			Orientation = Orientation.Vertical;
		}
        
		public FileItemLayout(Context context, IAttributeSet attrs) : 
		base(context, attrs)
		{
		}

		public FileItemLayout(Context context, IAttributeSet attrs, int defStyle) : 
		base(context, attrs, defStyle)
		{
		}

		private bool _isChecked;

		public bool Checked
		{
			get {return _isChecked; }
			set
			{
				_isChecked = value;
				// Invisible rather than gone keeps the cell's layout unchanged whether or not it
				// is checked.
				FindViewById(Resource.Id.IconCheck).Visibility = value ? ViewStates.Visible : ViewStates.Invisible;
			}
		}

		public void Toggle()
		{
			Checked = !Checked;
		}
	}
}
