/*
 * Base for property-sheet handlers. It turns a graph object into categories of ParameterMetaData
 * rows and writes edited rows back with an undo record. A subclass's buildParameters must call
 * startPropertyList, then startCategory, then addParameter, because addParameter appends to the
 * current category and records the property name each row id edits. When a row is edited,
 * commitParameter looks its id up, climbs to the outermost owner and calls commitProperty.
 * commitProperty reads the old value, sets the new one by reflection and asks that owner to
 * commit.
 */
using System;
using System.Collections.Generic;
using Common.Core;
using Common.Core.Resources;
using Common.Core.UndoRedo;
using Geometry.Core.Model;
using Geometry.Core.Resources;
using Geometry.Core.UI;
using Geometry.Core.Undo;
using Geometry.Core.Calc;

namespace Geometry.Core.Edit
{
    public class ObjectPropertiesHandler
    {
        /// <summary>
        /// Maps row id to property name. addParameter fills it and nothing clears it, so
        /// registering an id again replaces its name and entries from earlier builds remain.
        /// </summary>
        private Dictionary<int, String> mFieldMap = new Dictionary<int, String>();
        private GraphPaper mPaper;
        private GraphObjectType mType;
        private List<CategoryMetaData> mCategoryList;
        /// <summary>
        /// addParameter appends here. It stays null until startCategory runs, so calling
        /// addParameter before then throws.
        /// </summary>
        private CategoryMetaData mCurrentCategory;

        public ObjectPropertiesHandler(GraphPaper aPaper, GraphObjectType aType)
        {
            mPaper = aPaper;
            mType = aType;
        }

        public virtual GraphObjectType getObjectType()
        {
            return mType;
        }

        /// <summary>
        /// This is an exact type match. Handlers that share a type with others, such as PlaneCurve,
        /// override it.
        /// </summary>
        public virtual bool handlesObject(GraphObject aObject)
        {
            return aObject.Type == getObjectType();
        }

        public virtual List<CategoryMetaData> buildParameters(GraphObject aObject)
        {
            return null;
        }

        public virtual List<IUndoRedoAtom> commitParameter(GraphObject aObject, ParameterMetaData aParam)
        {
            String fld;
            // Ids not in the map return null, meaning no change list, rather than an empty list.
            if (mFieldMap.TryGetValue(aParam.getId(), out fld))
            {
                GraphObject obj = aObject;
                // Walk the Owner chain to the outermost object. It receives the undo atom and the
                // commit, while the property itself is set on the edited object.
                while (obj.Owner != null)
                {
                    obj = obj.Owner;
                }
                List<IUndoRedoAtom> changes = new List<IUndoRedoAtom>();
                var change = commitProperty(obj, aObject, fld, aParam.value);
                // commitProperty may return null, as the regular-polygon vertex count does; the
                // list is then returned empty.
                if (change != null) changes.Add(change);
                return changes;
            }
            return null;
        }

        public virtual string getPropertiesTitle(GraphObject aObject)
        {
            return null;
        }

        protected virtual CategoryMetaData createPropertiesCategory()
        {
            return new CategoryMetaData(getTextResource(PropertyResourceId.CategoryProperties));
        }

        protected virtual CategoryMetaData createMetricsCategory()
        {
            return new CategoryMetaData(getTextResource(PropertyResourceId.CategoryMetrics));
        }

        protected virtual String getTextResource(String asId, params string[] aParams)
        {
            return ResourceManager.Instance.getString(PropertiesBundle.Text, asId, aParams);
        }

        protected virtual IUndoRedoAtom commitProperty(GraphObject aObject, Object aTarget, String asProperty, Object aValue)
        {
            // The old value is read before SetProperty runs so the atom holds the value to
            // restore. Swapping the two calls would record the new value as the old one.
            IUndoRedoAtom change = new ChangeGraphPropertyAtom(mPaper, aObject, aTarget, asProperty, ReflectionTools.GetProperty(aTarget, asProperty), aValue);
            ReflectionTools.SetProperty(aTarget, asProperty, aValue);
            // aObject is the outermost owner passed in by commitParameter, not the property's
            // target.
            aObject.CommitChanges();
            return change;
        }

        protected Geometry.Core.Calc.ICoordinateConverter Converter
        {
            get { return mPaper.Converter; }
        }

        protected virtual List<CategoryMetaData> startPropertyList()
        {
            // Each build starts a new list. The returned reference is the same list startCategory
            // appends to, so later categories show up in it.
            mCategoryList = new List<CategoryMetaData>();
            return mCategoryList;
        }

        protected virtual void startCategory(CategoryMetaData aCat)
        {
            mCurrentCategory = aCat;
            mCategoryList.Add(mCurrentCategory);
        }

        protected virtual void startNamedCategory(String asNameId)
        {
            startCategory(new CategoryMetaData(getTextResource(asNameId)));
        }

        protected virtual ParameterMetaData addParameter(ParameterType asType, int aiId, String asDataField, String asLabel, Object aValue, bool abEditable = true, ParameterMetaData.FormatFunction aLabelFunction = null, bool abPremiumParameter = false)
        {
            mFieldMap[aiId] = asDataField;
            bool isPremiumParameter = true;
            var p = new ParameterMetaData(asType, aiId, asLabel, aValue, abEditable, aLabelFunction, isPremiumParameter );
            mCurrentCategory.getParameters().Add(p);
            // Every LINE_WIDTH row gets a range of 1 to 10 in steps of 1 and displays its value
            // through formatWidth, so callers need not set these.
            if (asType == ParameterType.LINE_WIDTH)
            {
                p.setMinimum(1);
                p.setStep(1);
                p.setMaximum(10);
                p.setValueLabelFunction(formatWidth);
            }
            return p;
        }

        protected ParameterMetaData addAlphaParameter(EnclosedGraphObject obj, int id)
        {
            // A fill opacity row from 0 to 1 in tenths, labelled by formatAlpha and flagged Alpha.
            var param = addParameter(ParameterType.NUMBER_BOUND, id, "FillAlpha", getTextResource(PropertyResourceId.PropFill), obj.FillAlpha);
            param.setMinimum(0.0);
            param.setStep(0.1);
            param.setMaximum(1.0);
            param.setValueLabelFunction(formatAlpha);
            param.Flags = ParameterFlag.Alpha;
            return param;
        }

        protected string formatAlpha(ParameterMetaData param)
        {
            // The value must be a boxed double. 0.0 shows the LbNone text; otherwise the fraction
            // is truncated to a percent, e.g. 0.5 gives 50% and 0.999 gives 99%.
            double alpha = (double)param.value;
            if (alpha == 0.0) return getTextResource(PropertyResourceId.LbNone);
            return ((int)(alpha * 100.0)).ToString() + "%";
        }

        protected string FormatFontSize(ParameterMetaData param)
        {
            // e.g. 2.0 becomes x2.0, using the current culture's decimal separator.
            return "x" + ((double)param.value).ToString("F1");
        }

        protected string formatWidth(ParameterMetaData param)
        {
            return Geometry.Core.Formatters.FormatterUtil.formatThickness((double)param.value);
        }

        protected virtual GraphPaper getPaper()
        {
            return mPaper;
        }
    }
}
