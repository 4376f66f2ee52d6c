/*
 * Receiver of touch sequences from a native view: down, move, end or cancel.
 */
using Common.Core;

namespace Geometry.Core.UI {
    public interface ITouchClient {
        void OnTouchDown(CommonTouchSequence e);
        void OnTouchMove(CommonTouchSequence e);
        void OnTouchEnd(CommonTouchSequence e);
        void OnTouchCancel(CommonTouchSequence e);
    }
}
