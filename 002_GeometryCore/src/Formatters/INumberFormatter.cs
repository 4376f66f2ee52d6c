/*
 * Turns a double into text at a given precision.
 */
using System;

namespace Geometry.Core.Formatters {
    public interface INumberFormatter {
        String Format(double num, int precision);
    }
}
