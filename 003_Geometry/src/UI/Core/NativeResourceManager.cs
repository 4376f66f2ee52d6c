/*
 * Looks up the id as a field of the generated Resource.String class by reflection. It loads the
 * localized text from the context's resources and fills its {0}-style placeholders from values.
 */
using System;
using Common.Core.Resources;
using Android.Content;
using Android.App;
using Android.Content.Res;
using System.Reflection;

namespace Geometry.UI.Core
{
    public class NativeResourceManager : IResourceManager
    {
        public NativeResourceManager(Context context)
        {
            _context = context;
        }

        Context _context;

        public string getString(string bundleId, string id, params string[] values)
        {
            var type = typeof(Resource.String);
            var field = type.GetField(id);
            // An id with no matching field throws, instead of returning a fallback string.
            if (field == null)
                throw new Exception(string.Format("{0} is not localized", id));
            var idvalue = (int)field.GetValue(null);
            var str = _context.Resources.GetString(idvalue);
            return string.Format(str, values);
        }
    }
}
