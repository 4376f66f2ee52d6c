/*
 * Numpad text holder with change and completion notifications.
 */
using System;

namespace Geometry.Core.View {
    public interface INumpadControl {
        String Text { get; set; }
        void OnChanged();
        void OnComplete();
    }
}
