/*
 * Adapts a fixed array of file metadata to grid cells for the folder browser. It reuses
 * FileItemLayout cells and fills in each cell's name, date and icon.
 */
using Android.Graphics.Drawables;
using Android.Content;
using Android.Widget;
using Android.Views;

using Geometry.Core.FileSystem;

namespace Geometry.UI.Activities
{
	public class FolderViewGridAdapter : BaseAdapter<FileMetaData>
	{
		private Context _context;
		private FileMetaData[] _files;

		public FolderViewGridAdapter(Context context, FileMetaData[] files) 
		{
			_context = context;
			_files = files;
		}

		public override int Count
		{
			get { return _files.Length; }
		}

		public override FileMetaData this [int position] 
		{
			get { return _files [position]; }
		}

		/// <summary>
		/// Ids are just positions, so they change whenever the array is rebuilt.
		/// </summary>
		public override long GetItemId (int position)
		{
			return position;
		}

		/// <summary>
		/// With a single view type, the grid can recycle any cell for any position.
		/// </summary>
		public override int ViewTypeCount
		{
			get
			{
				return 1;
			}
		}

		public override int GetItemViewType (int position)
		{
			return 0;
		}

		public override View GetView (int position, View convertView, ViewGroup parent) 
		{
			View v = null;

			// This was done to optimize rendering for "soft" lists like this one
			if (convertView == null) {
				v = new FileItemLayout (_context);
			} else {
				v = convertView;
			}

			// Every field of a recycled cell is overwritten here, because the cell still shows its
			// previous position's data.
			var file = _files[position];
			((TextView)v.FindViewById (Resource.Id.FileName)).Text = file.Name;
			((TextView)v.FindViewById (Resource.Id.FileDate)).Text = file.ModificationDate.ToString();

			int fileImageId = 0;			
			// The ".." name is checked before the folder test, so the parent entry gets the up
			// icon instead of the folder icon.
			if (file.Name == "..")
				fileImageId = Resource.Drawable.ic_up;
			else
				fileImageId = file.IsFolder ? Resource.Drawable.FolderFolderShaped : Resource.Drawable.geom_file;
			((ImageView)v.FindViewById (Resource.Id.FileIcon)).SetImageResource (fileImageId);
			((ImageView)v.FindViewById (Resource.Id.IconCheck)).SetImageResource (Resource.Drawable.ic_check);
			v.SetBackgroundResource (17301606);
			return v;
		}

	}
}
