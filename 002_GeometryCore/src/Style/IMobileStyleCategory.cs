/*
 * A named group of styles. It lists its names and looks values up as objects, numbers or uint
 * colors, with optional fallbacks.
 */
using System;
using System.Collections.Generic;

namespace Geometry.Core.Style {

    public interface IMobileStyleCategory {
        
        IEnumerable<String> StyleNames { get; }

        object GetStyle(String asName);
        
        Double GetNumberStyle(String asName, Double adDefault);
        Double GetNumberStyle(String asName);
        
        UInt32 GetColorStyle(String asName, UInt32 anDefault);
        UInt32 GetColorStyle(String asName);

    }
}
