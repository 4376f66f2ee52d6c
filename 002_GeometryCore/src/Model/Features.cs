/*
 * A process-wide switch for premium features. It is off until setIsPremiumEnabled turns it on, and
 * every caller shares it.
 */
namespace Geometry.Core.Model
{
    public static class Features
    {
        private static bool mbPremium = false;

        public static bool getIsPremiumEnabled()
        {
            return mbPremium;
        }

        public static void setIsPremiumEnabled(bool abValue)
        {
            mbPremium = abValue;
        }
    }
}
