// Stand-in for the framework's resource ids (Android.Resource of Mono.Android).
namespace Android
{
	public partial class Resource
	{
		public class Attribute
		{
			public const int ActionBarSize = 16843499;
		}

		public class Drawable
		{
			public const int DialogFrame = 17301504;
			public const int DialogHoloLightFrame = 17301683;
		}

		public class Id
		{
			public const int Text1 = 16908308;
			public const int Home = 16908332;
		}

		public class Layout
		{
			public const int SimpleListItem1 = 17367043;
			public const int SimpleSpinnerDropDownItem = 17367049;
			public const int SimpleDropDownItem1Line = 17367050;
			public const int SimpleListItemSingleChoice = 17367055;
			public const int SimpleListItemMultipleChoice = 17367059;
		}

		public class String
		{
			public const int Cancel = 17039360;
			public const int Ok = 17039370;
		}
	}
}
