/*
 * Exports the graph paper view in one of several forms and writes the result to a file in the
 * app's private storage under the given name. It then opens the system share chooser for that
 * file. The native document bytes and the SVG text go through ShareData, while the PDF and the PNG
 * are written by their own methods; every path ends in ShareFile. Errors inside the try blocks are
 * only written to the console, so a failed export shows the user nothing.
 */
using System;
using Android.Content;
using Android.App;
using Android.Views;
using Android.Net;
using Android.Support.V4.Content;
using Common.Core;
using Android.Graphics;
using System.Text;

namespace Geometry.UI.Core
{
    /// <summary>
    /// Инструменты для экспорта и отправки файла внутренним сервисам.
    /// </summary>
    public class ShareTools
    {
        public static void ShareDocument(GraphPaperView view, ShareFormat format)
        {
        }

        public static void ShareAsDocument(Activity activity, GraphPaperView view, string fileName)
        {
            // Serialisation runs outside any try block, so an exception from it reaches the
            // caller. Only writing and sharing are guarded, inside ShareData.
            byte[] data = DocumentTools.SaveDocumentToBytes(view.Paper);
            ShareData(activity, data, fileName, "application/x-geom", activity.Resources.GetString(Resource.String.shareTitle));
        }

        public static void ShareAsPDF(Activity activity, GraphPaperView view, string fileName)
        {
            try
            {
                var doc = new Android.Graphics.Pdf.PdfDocument();
                // Creates one page sized to the view in pixels and numbered 1; view.DrawTo paints
                // the paper onto the page canvas.
                var info = new Android.Graphics.Pdf.PdfDocument.PageInfo.Builder(view.Width, view.Height, 1).Create();
                var page = doc.StartPage(info);
                view.DrawTo(page.Canvas);
                doc.FinishPage(page);

                // The file stays private; the app picked from the chooser reads it through the
                // content URI that ShareFile grants it.
                var fout = activity.OpenFileOutput(fileName, FileCreationMode.Private);
                doc.WriteTo(fout);
                doc.Close();

                ShareFile(activity, fileName, "application/pdf", activity.Resources.GetString(Resource.String.shareTitle));
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        public static void ShareAsSVG(Activity activity, GraphPaperView view, string fileName)
        {
            try
            {
                // The SVG string is encoded as UTF-8 before writing. The chooser title is the
                // equationImageShareTitle string.
                var svgdata = view.RenderToSVG();
                ShareData(activity, Encoding.UTF8.GetBytes(svgdata), fileName, "image/svg+xml", activity.Resources.GetString(Resource.String.equationImageShareTitle));
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        public static void ShareAsImage(Activity activity, GraphPaperView view, string fileName) 
        {
            // The drawing cache is built just for this export and destroyed afterwards.
            view.BuildDrawingCache();
            Bitmap bitmap = view.DrawingCache;
            try
            {
                var stream = activity.OpenFileOutput(fileName, FileCreationMode.Private);
                // PNG is lossless, so the quality value 100 does not change the output.
                bitmap.Compress(Bitmap.CompressFormat.Png, 100, stream);
                stream.Flush();
                stream.Close();
                ShareFile(activity, fileName, "image/png", activity.Resources.GetString(Resource.String.shareAsImageShareTitle));
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            // This runs even when writing fails, because the catch above swallows the exception.
            view.DestroyDrawingCache();
        }

        static void ShareData(Activity activity, byte[]data, string fileName, string mimeType, string title)
        {
            try
            {
                // Private mode replaces any earlier file with the same name, so repeated shares
                // reuse that name.
                var stream = activity.OpenFileOutput(fileName, FileCreationMode.Private);
                stream.Write(data, 0, data.Length);
                stream.Flush();
                stream.Close();
                ShareFile(activity, fileName, mimeType, title);
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Expects a FileProvider registered under the package name plus ".fileprovider" that
        /// covers the app's files directory. Otherwise GetUriForFile throws, and the callers' catch
        /// blocks log it.
        /// </summary>
        static void ShareFile(Activity activity, string fileName, string mimeType, string title)
        {
            // Builds a content URI for the saved file; the receiving app is granted reading it.
            Android.Net.Uri uri = FileProvider.GetUriForFile(activity, activity.PackageName + ".fileprovider", activity.GetFileStreamPath(fileName));

            Intent share = new Intent();
            share.SetAction(Intent.ActionSend);
            share.PutExtra(Intent.ExtraStream, uri);
            share.SetType(mimeType);
            // Without this flag the app chosen in the chooser could not open the content URI.
            share.AddFlags(ActivityFlags.GrantReadUriPermission);
            activity.StartActivity(Intent.CreateChooser(share, title));
        }
    }
}
