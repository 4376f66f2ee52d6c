/*
 * Platform view that hosts layers, controls, timers and touch clients for the core. It creates and
 * removes layers and controls, loads built-in images, saves a region as an image, animates
 * scrolling and runs callbacks on the UI thread.
 */
using System;
using Common.Core;
using Common.Core.UI;

namespace Geometry.Core.UI {

    public interface INativeView {

        Size Bounds { get; }
        IFactory<ITextLabel> LabelFactory { get; }

        void AddLayer(INativeLayer layer);
        void RemoveLayer(INativeLayer layer);
        INativeLayer CreateLayer();
        void InvalidateProperties();
        void Invalidate();
        void AddTouchClient(ITouchClient client);
        void RemoveTouchClient(ITouchClient client);
        void AnimateScrollTo(float x, float y);

        INativeImage SaveToImage(float x, float y, float width, float height);

        void InvokeOnUIThread(EmptyMethodCall method);
        INativeControl CreateControl(NativeControlKind kind);
        void RemoveControl(INativeControl ctrl);
        INativeImage LoadImage(NativeImageKind kind);
        INativeTimer CreateTimer(Double timeout);
    }
}
