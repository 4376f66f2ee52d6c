/*
 * Drawing layer that holds layer objects and is backed by a native layer. Invalidate calls are
 * kept apart from the work they lead to: invalidateDisplayList pairs with updateDisplayList, and
 * invalidateProperties with commitProperties. The layer can also render into another surface.
 */
using System;
using Geometry.Core.Calc;
using Geometry.Core.Painters;
using Geometry.Core.Style;


namespace Geometry.Core.UI {
    
    public interface IGraphLayer {
        
        INativeLayer NativeLayer { get; }

        void addObject(IGraphLayerObject aObj);
        void removeObject(IGraphLayerObject aObj);

        void invalidateDisplayList();
        void updateDisplayList(IGraphics g);

        void invalidateProperties();
        void commitProperties();

        IMobileStyleManager getStyles();
        GraphPaper getPaper();

        void moveToTop(IGraphLayerObject aObject);

        void renderTo(IGraphics aGraphics, ICoordinateConverter aConverter, Boolean abInvalidate);

        void remove();
    }
}
