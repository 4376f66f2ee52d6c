/*
 * Builds the property-editor fields for a styled text object and writes edits back with undo
 * support. buildParameters opens one category with the text, its color, bold, italic and a bounded
 * size factor. Each field carries a property name string that later reaches commitProperty as
 * prop. commitProperty sends formatting names to the object's Format, records the old and new
 * values and commits the object.
 */
using System;
using System.Collections.Generic;

using Common.Core;
using Common.Core.Resources;
using Common.Core.UndoRedo;
using Geometry.Core.Edit;
using Geometry.Core.Model;
using Geometry.Core.Resources;
using Geometry.Core.UI;
using Geometry.Core.Undo;

namespace Geometry.Core.Edit
{
	public class TextPropertiesHandler : ObjectPropertiesHandler
	{
		private enum PropertyId
		{
			Text,
			TextColor,

			IsBold,
			IsItalic,
			IsUnderlined,

			FontSize
		}
		public TextPropertiesHandler(GraphPaper aPaper, GraphObjectType type)
			: base(aPaper, type)
		{
		}

		public override List<CategoryMetaData> buildParameters(GraphObject obj)
		{
			StyledTextGraphObject text = obj as StyledTextGraphObject;
			List<CategoryMetaData> resultList = startPropertyList();

			// formatting settings
			startCategory(createPropertiesCategory());

			// text content
			RegisterTextParameter(text, (int)PropertyId.Text);
			addParameter(ParameterType.COLOR,
				(int)PropertyId.TextColor, "TextColor", getTextResource(PropertyResourceId.PropColor),
				text.TextColor);

			addParameter(ParameterType.SWITCH,
				(int)PropertyId.IsBold, "Bold", getTextResource("LbBold"),
				text.Format.Bold);

			addParameter(ParameterType.SWITCH, (int)PropertyId.IsItalic,
				"Italic", getTextResource("LbItalic"),
				text.Format.Italic);

			ParameterMetaData sizeField = addParameter(ParameterType.NUMBER_BOUND, (int)PropertyId.FontSize,
				"SizeFactor", getTextResource("LbFontSize"),
				text.Format.SizeFactor);
			// The size factor runs from 0.5 to 5.0 in steps of 0.1, for example 1.0, 1.1, 1.2. The
			// label that is shown comes from FormatFontSize.
			sizeField.setMinimum(0.5);
			sizeField.setStep(0.1);
			sizeField.setMaximum(5.0);
			sizeField.Flags = ParameterFlag.Scale;
			sizeField.setValueLabelFunction(FormatFontSize);

			return resultList;
		}

		/// <summary>
		/// Virtual so that a subclass can change how the text field is registered. It is called
		/// with PropertyId.Text and must keep the property name "Text".
		/// </summary>
		protected virtual ParameterMetaData RegisterTextParameter(StyledTextGraphObject text, int id)
		{
			return addParameter(ParameterType.TEXT_MULTYLINE,
				id, "Text", getTextResource("MenuText"), text.Text);
		}

		protected override IUndoRedoAtom commitProperty(GraphObject aObject, Object target, String prop, Object val)
		{
			StyledTextGraphObject text = aObject as StyledTextGraphObject;
			// These names must match the ones given in buildParameters. The properties live on
			// text.Format rather than on the passed target, so the target is swapped before
			// reflection.
			if (prop == "Bold" || prop == "Italic" || prop == "SizeFactor")
			{
				target = text.Format;
			}
			// The old value is read before SetProperty, so the undo atom holds the value to
			// restore.
			IUndoRedoAtom undoRedo = new ChangeGraphPropertyAtom(
				getPaper(), aObject, target, prop,
				ReflectionTools.GetProperty(target, prop), val);
			ReflectionTools.SetProperty(target, prop, val);
			aObject.CommitChanges();
			return undoRedo;
		}
	}
}
