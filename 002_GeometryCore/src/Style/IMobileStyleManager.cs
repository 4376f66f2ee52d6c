/*
 * Style lookup by category and name under a theme. The number and color getters default to 0.
 */
using System;

namespace Geometry.Core.Style {
    public interface IMobileStyleManager {

        string ThemeId { get; set; }
        
        object GetStyle(String asCategory, String asName);

        Double GetNumberStyle(String asCategory, String asName, Double adDefault = 0);

        UInt32 GetColorStyle(String asCategory, String asName, UInt32 anDefault = 0);

        IMobileStyleCategory GetCategory(String asCategory);
    }
}
