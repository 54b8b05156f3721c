namespace Teltanor
{
	public partial class Resource
	{
		public partial class Id
		{
			// aapt resource value: 0x7F040000
			public const int webViewForOffline = 2130968576;
		}
		public partial class Layout
		{
			// aapt resource value: 0x7F020000
			public const int activity_main = 2130837504;
		}
	}
}
