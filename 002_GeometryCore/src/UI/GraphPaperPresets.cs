/*
 * Keeps named options as strings in one dictionary and raises Change after every write. The typed
 * getters fetch the string through getOption, passing the default's own string form as the
 * fallback, and then parse it. A missing key and an unparsable value both return the default. The
 * typed setters convert with ToString and pass the result to the string setOption, so every write
 * goes through the single method that fires the event.
 */
using System;
using System.Collections.Generic;

namespace Geometry.Core.UI
{
    public class GraphPaperPresets
    {
        public event EventHandler Change;

        private readonly Dictionary<string, string> maValues = new Dictionary<string, string>();

        /// <summary>
        /// Returns aDefault only when asName is absent; a key that is present returns its stored
        /// string even if that string is empty.
        /// </summary>
        public string getOption(string asName, string aDefault = "")
        {
            string val;
            if (!maValues.TryGetValue(asName, out val))
                val = aDefault;
            return val;
        }

        public int getOptionInt(string name, int defaultValue = 0)
        {
            string stringVal = getOption(name, defaultValue.ToString());
            int output;
            // Example: a stored "12px" fails to parse, so the caller's default is returned instead
            // of an error.
            if (!Int32.TryParse(stringVal, out output))
                output = defaultValue;
            return output;
        }

        public UInt32 getOptionUint(string name, UInt32 defaultValue = 0)
        {
            string stringVal = getOption(name, defaultValue.ToString());
            UInt32 output;
            if (!UInt32.TryParse(stringVal, out output))
                output = defaultValue;
            return output;
        }

        public double getOptionFloat(string name, double defaultValue = 0)
        {
            string stringVal = getOption(name, defaultValue.ToString());
            double output;
            if (!double.TryParse(stringVal, out output))
                output = defaultValue;
            return output;
        }

        public bool getOptionBool(string name, bool defaultValue = false)
        {
            // bool.ToString gives "True" or "False", which bool.TryParse accepts, so a default
            // that falls back through getOption round-trips.
            string stringVal = getOption(name, defaultValue.ToString());
            bool output;
            if (!bool.TryParse(stringVal, out output))
                output = defaultValue;
            return output;
        }

        public void setOption(string asName, string aValue)
        {
            // Overwrites any earlier value for the key, and Change is raised even when the new
            // value equals the old one.
            maValues[asName] = aValue;
            raiseChange();
        }

        public void setOption(string name, int value)
        {
            setOption(name, value.ToString());
        }

        public void setOption(string name, bool value)
        {
            setOption(name, value.ToString());
        }

        /// <summary>
        /// This is the dictionary's live key view, so it reflects later setOption calls without
        /// being fetched again.
        /// </summary>
        public Dictionary<string, string>.KeyCollection getKeys()
        {
            return maValues.Keys;
        }

        private void raiseChange() {
            // Change is null when nothing has subscribed, so the handler is only invoked when one
            // is attached.
            if (Change != null) {
                Change(this, EventArgs.Empty);
            }
        }
    }
}
