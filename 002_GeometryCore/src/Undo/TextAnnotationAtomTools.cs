/*
 * Records edits to text annotations and metric labels as undo steps by taking a snapshot and
 * comparing against it later. StartChanges must be called before editing to copy the current
 * values. CommitChanges is called afterwards: it adds a ChangeGraphPropertyAtom to cmd for each
 * property that differs from the snapshot, then adds cmd to the paper's undo manager.
 */
using Common.Core.UndoRedo;
using Geometry.Core.Model;
using Geometry.Core.UI;

namespace Geometry.Core.Undo
{
    public static class TextAnnotationAtomTools
    {
        public static Properties StartChanges (TextAnnotationGraphObject obj)
        {
            // Format is copied with Clone rather than stored as the live instance, so later edits
            // to the object's format do not change the snapshot.
            var props = new Properties () {
                Format = obj.Format.Clone (),
                BackgroundAlpha = obj.BackgroundAlpha,
                BackgroundColor = obj.BackgroundColor,
                TextColor = obj.TextColor,
                Text = obj.Text
            };
            return props;
        }

        public static Properties StartChanges (MetricLabelGraphObject obj)
        {
            // Metric labels store TemplateText in Text, and their background fields stay at
            // default values.
            var props = new Properties () {
                Format = obj.Format.Clone (),
                TextColor = obj.TextColor,
                Text = obj.TemplateText
            };
            return props;
        }

        public static void CommitChanges (GraphPaper paper, UndoRedoCommand cmd, TextAnnotationGraphObject obj, Properties original)
        {
            // Compare returns true when the formats match, so an atom is added only for a changed
            // format.
            if (!original.Format.Compare (obj.Format)) {
                cmd.addAtom (new ChangeGraphPropertyAtom (paper, obj, obj, "Format", original.Format, obj.Format));
            }
            if (original.TextColor != obj.TextColor) {
                cmd.addAtom (new ChangeGraphPropertyAtom (paper, obj, obj, "TextColor", original.TextColor, obj.TextColor));
            }
            if (original.Text != obj.Text) {
                cmd.addAtom (new ChangeGraphPropertyAtom (paper, obj, obj, "Text", original.Text, obj.Text));
            }
            if (original.BackgroundColor != obj.BackgroundColor) {
                cmd.addAtom (new ChangeGraphPropertyAtom (paper, obj, obj, "BackgroundColor", original.BackgroundColor, obj.BackgroundColor));
            }
            if (original.BackgroundAlpha != obj.BackgroundAlpha) {
                cmd.addAtom (new ChangeGraphPropertyAtom (paper, obj, obj, "BackgroundAlpha", original.BackgroundAlpha, obj.BackgroundAlpha));
            }
            // The command is added even when no property changed and it holds no atoms.
            paper.UndoRedoManager.addCommand (cmd);
        }

        public static void CommitChanges (GraphPaper paper, UndoRedoCommand cmd, MetricLabelGraphObject obj, Properties original)
        {
            if (!original.Format.Compare (obj.Format)) {
                cmd.addAtom (new ChangeGraphPropertyAtom (paper, obj, obj, "Format", original.Format, obj.Format));
            }
            if (original.TextColor != obj.TextColor) {
                cmd.addAtom (new ChangeGraphPropertyAtom (paper, obj, obj, "TextColor", original.TextColor, obj.TextColor));
            }
            if (original.Text != obj.TemplateText) {
                // The snapshot holds TemplateText, so the comparison and the recorded atom use
                // the TemplateText property.
                cmd.addAtom (new ChangeGraphPropertyAtom (paper, obj, obj, "TemplateText", original.Text, obj.TemplateText));
            }
            paper.UndoRedoManager.addCommand (cmd);
        }

        /// <summary>
        /// Holds the snapshot values. For metric labels, Text holds TemplateText and only Format,
        /// TextColor and Text are filled in.
        /// </summary>
        public class Properties
        {
            public GraphTextFormat Format;
            public uint TextColor;
            public uint BackgroundColor;
            public double BackgroundAlpha;
            public string Text;
        }
    }
}
