using Geometry.Core.Model;

namespace Geometry.Core.Calc
{
    public static class ConverterUtils
    {
        /// <summary>
        /// Конвертация уравнения параболы, заданных в логических единицах, в экранные координаты
        /// </summary>
        /// <param name="equation">Исходное уравнение параболы в локальных единицах</param>
        /// <param name="aConverter">Конвертер координат, содержащий текущее состояние экранной области</param>
        public static ParabolaEquation convertParabola(ParabolaEquation equation, CoordinateConverter aConverter)
        {
            // The vertical offset comes from GetOffsetY, so it always matches the screen's
            // vertical direction.
            return convertParabolaTo(equation, aConverter.PixelScale, aConverter.OffsetX, GetOffsetY(aConverter), aConverter.ScreenVerticalDirection, aConverter.ScreenHeight);
        }

        /// <summary>
        /// Конвертация уравнения параболы, заданных в логических единицах, в экранные координаты
        /// </summary>
        /// <param name="equation">Исходное уравнение параболы в локальных единицах</param>
        /// <param name="scale">mesh scale, in pixels per unit</param>
        /// <param name="offsetX">horizontal distance from left border to point y=0</param>
        /// <param name="offsetY">vertical distance from bottom border to point x=0</param>
        /// <param name="aiDirection">vertical direction (+1 up, -1 down)</param>
        private static ParabolaEquation convertParabolaTo(ParabolaEquation equation, double scale, double offsetX, double offsetY, int aiDirection, double screenHeight)
        {
            var equationScreen = new ParabolaEquation();

            // A unit of x covers `scale` pixels, so the quadratic coefficient shrinks by 1/scale
            // while y stretches by `scale`.
            equationScreen.a = equation.a / scale;

            // в текущем варианте работают вертикальные параболы, направленные вниз
            if (aiDirection < 0)
                equationScreen.a = -equationScreen.a;

            // This expands a·(X − offsetX)² around the screen origin. The linear term keeps the
            // logical b, flipped when the screen y axis points down.
            equationScreen.b = -2 * equationScreen.a * offsetX + aiDirection * equation.b;
            // Constant term, for example: a=1, b=0, c=0, scale=1, offsetX=10, offsetY=100, upward
            // direction gives c = 1·100 + 100 = 200.
            equationScreen.c = equationScreen.a * offsetX * offsetX - aiDirection * (equation.b * offsetX - equation.c * scale) + offsetY;
            return equationScreen;
        }

        /// <summary>
        /// Конвертация уравнения гиперболы, заданных в логических единицах, в экранные координаты
        /// </summary>
        /// <param name="equation">Исходное уравнение гиперболы в локальных единицах</param>
        /// <param name="aConverter">Конвертер координат, содержащий текущее состояние экранной области</param>
        public static HyperbolaGenericEquation convertHyperbola(HyperbolaEquation equation, CoordinateConverter aConverter)
        {
            // The hyperbola result uses the generic form (xa·X² + xb·X + ya·Y² + yb·Y + c) instead
            // of the input's form.
            return convertHyperbolaTo(equation, aConverter.PixelScale, aConverter.OffsetX, GetOffsetY(aConverter), aConverter.ScreenVerticalDirection);
        }

        /// <summary>
        /// Converts the stored offset to a distance from the top edge. With an upward direction,
        /// OffsetY counts from the bottom, so it is subtracted from ScreenHeight.
        /// </summary>
        public static double GetOffsetY(CoordinateConverter converter)
        {
            return converter.ScreenVerticalDirection < 0 ? converter.OffsetY : converter.ScreenHeight - converter.OffsetY;
        }

        private static HyperbolaGenericEquation convertHyperbolaTo(HyperbolaEquation equation, double scale, double offsetX, double offsetY, int aiDirection)
        {
            var equationScreen = new HyperbolaGenericEquation();

            // Squared semi-axes are reused by every coefficient below. A zero axis gives infinite
            // coefficients.
            double a2 = equation.a * equation.a;
            double b2 = equation.b * equation.b;

            equationScreen.xa = 1 / a2;
            equationScreen.xb = -2 * offsetX / a2;

            equationScreen.ya = -1 / b2;
            equationScreen.yb = 2 * offsetY / b2;

            // The right-hand side of the canonical form is moved to the left so the whole equation
            // equals zero.
            equationScreen.c = offsetX * offsetX / a2 - offsetY * offsetY / b2 - scale * scale;

            return equationScreen;
        }

        /// <summary>
        /// Конвертация уравнения гиперболы в канонической форме в логических единицах, в уравнение в экранные координаты
        /// </summary>
        /// <param name="equation">Исходное уравнение гиперболы в локальных единицах</param>
        /// <param name="aConverter">Конвертер координат, содержащий текущее состояние экранной области</param>
        public static PlainHyperbolaEquation convertPlainHyperbola(PlainHyperbolaEquation equation, CoordinateConverter aConverter)
        {
            return convertPlainHyperbolaTo(equation, aConverter.PixelScale, aConverter.OffsetX, GetOffsetY(aConverter), aConverter.ScreenVerticalDirection);
        }

        /// <summary>
        /// The direction flips the signs of a and c, so the curve mirrors when the screen y axis
        /// points down.
        /// </summary>
        private static PlainHyperbolaEquation convertPlainHyperbolaTo(PlainHyperbolaEquation equation, double scale, double offsetX, double offsetY, int aiDirection)
        {
            return new PlainHyperbolaEquation
                       {
                           a = aiDirection * equation.a * scale * scale,
                           b = equation.b * scale - offsetX,
                           c = aiDirection* equation.c * scale + offsetY,
                       };
        }
    }
}
