#pragma warning disable 1591

namespace EVMETRO
{
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "12.1.0.11")]
	public partial class Resource
	{
		static Resource()
		{
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
		
		public partial class Array
		{
			public const int servicios_array = 2130968576;
			
			static Array()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Array()
			{
			}
		}
		
		public partial class Id
		{
			public const int btn_ingresar = 2131099648;
			public const int mainList = 2131099649;
			public const int btnRegEv = 2131099650;
			public const int spinner1 = 2131099651;
			public const int btn_registrar = 2131099652;
			public const int Lista = 2131099653;
			public const int textView_ev = 2131099654;
			public const int textView_resultados = 2131099655;
			public const int btnCamera = 2131099656;
			public const int imageView3 = 2131099657;
			public const int btnRegPhoto = 2131099658;
			
			static Id()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id()
			{
			}
		}
		
		public partial class Layout
		{
			public const int activity_main = 2130837504;
			public const int EvidencesLayaout = 2130837505;
			public const int InitLayout = 2130837506;
			public const int PhotoLayout = 2130837507;
			
			static Layout()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout()
			{
			}
		}
		
		public partial class String
		{
			public const int app_name = 2130903040;
			public const int resl1 = 2130903041;
			public const int resl2 = 2130903042;
			public const int resl3 = 2130903043;
			public const int resl4 = 2130903044;
			public const int resl5 = 2130903045;
			public const int resl6 = 2130903046;
			public const int resl7 = 2130903047;
			public const int resl8 = 2130903048;
			public const int resl9 = 2130903049;
			public const int resl10 = 2130903050;
			public const int resl11 = 2130903051;
			
			static String()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String()
			{
			}
		}
		
		public partial class Style
		{
			public const int AppTheme = 2131034112;
			
			static Style()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Style()
			{
			}
		}
	}
}
#pragma warning restore 1591
