/*
 * One piece of a parsed template: literal TEXT, or a PARAM placeholder name held in _value.
 */
namespace Geometry.Core.Formatters
{
	public class StringToken
	{
		public const int TEXT = 0;
		public const int PARAM = 1;

		public int type;
		public string _value = string.Empty;

		public StringToken (int aiType, string asValue)
		{
			type = aiType;
			_value = asValue;
		}
	}
}
