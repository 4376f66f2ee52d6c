using System;

namespace Geometry.UI.Core.InApp
{
    /// <summary>
    /// Data transport object for products sold in-app
    /// </summary>
    public class Product
    {
        /// <summary>
        /// Fields default to empty strings, so unset values are never null.
        /// </summary>
        public string ProductId = string.Empty;
        public string Description = string.Empty;
        public string Title = string.Empty;
        public string Price = string.Empty;
        public string Type = string.Empty;
    }
}
