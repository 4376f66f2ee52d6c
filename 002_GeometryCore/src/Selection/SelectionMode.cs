/*
 * Selection state: none, momentary or persistent, with None as zero.
 */
namespace Geometry.Core.Selection {
    public enum SelectionMode {
        None, Momentary, Persistent
    }
}
