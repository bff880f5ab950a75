#pragma warning disable 1591

namespace TrackMeAndroid
{
	/// <summary>
	/// Maps resource names to integer IDs. Layouts, views and drawables are looked up through these
	/// constants, and each hex comment gives the same value as the decimal constant below it.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public class Resource
	{
		/// <summary>
		/// Calls ResourceIdManager before any constant in this class is read, so the IDs are in
		/// place before first use.
		/// </summary>
		static Resource()
		{
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}

		public static void UpdateIdValues()
		{
		}

		/// <summary>
		/// Custom attribute IDs. The Styleable arrays below refer to these same values.
		/// </summary>
		public class Attribute
		{

			// aapt resource value: 0x7f010003
			public const int buttonSize = 2130771971;

			// aapt resource value: 0x7f010002
			public const int circleCrop = 2130771970;

			// aapt resource value: 0x7f010004
			public const int colorScheme = 2130771972;

			// aapt resource value: 0x7f010001
			public const int imageAspectRatio = 2130771969;

			// aapt resource value: 0x7f010000
			public const int imageAspectRatioAdjust = 2130771968;

			// aapt resource value: 0x7f010005
			public const int scopeUris = 2130771973;

			static Attribute()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			/// <summary>
			/// Private constructors here and in the other nested classes stop instances; only the
			/// constants are meant to be used.
			/// </summary>
			private Attribute()
			{
			}
		}

		public class Color
		{

			// aapt resource value: 0x7f040008
			public const int common_google_signin_btn_text_dark = 2130968584;

			// aapt resource value: 0x7f040000
			public const int common_google_signin_btn_text_dark_default = 2130968576;

			// aapt resource value: 0x7f040001
			public const int common_google_signin_btn_text_dark_disabled = 2130968577;

			// aapt resource value: 0x7f040002
			public const int common_google_signin_btn_text_dark_focused = 2130968578;

			// aapt resource value: 0x7f040003
			public const int common_google_signin_btn_text_dark_pressed = 2130968579;

			// aapt resource value: 0x7f040009
			public const int common_google_signin_btn_text_light = 2130968585;

			// aapt resource value: 0x7f040004
			public const int common_google_signin_btn_text_light_default = 2130968580;

			// aapt resource value: 0x7f040005
			public const int common_google_signin_btn_text_light_disabled = 2130968581;

			// aapt resource value: 0x7f040006
			public const int common_google_signin_btn_text_light_focused = 2130968582;

			// aapt resource value: 0x7f040007
			public const int common_google_signin_btn_text_light_pressed = 2130968583;

			static Color()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Color()
			{
			}
		}

		/// <summary>
		/// Icon is the small icon in LocationService's notification.
		/// </summary>
		public class Drawable
		{

			// aapt resource value: 0x7f020000
			public const int common_full_open_on_phone = 2130837504;

			// aapt resource value: 0x7f020001
			public const int common_google_signin_btn_icon_dark = 2130837505;

			// aapt resource value: 0x7f020002
			public const int common_google_signin_btn_icon_dark_disabled = 2130837506;

			// aapt resource value: 0x7f020003
			public const int common_google_signin_btn_icon_dark_focused = 2130837507;

			// aapt resource value: 0x7f020004
			public const int common_google_signin_btn_icon_dark_normal = 2130837508;

			// aapt resource value: 0x7f020005
			public const int common_google_signin_btn_icon_dark_pressed = 2130837509;

			// aapt resource value: 0x7f020006
			public const int common_google_signin_btn_icon_light = 2130837510;

			// aapt resource value: 0x7f020007
			public const int common_google_signin_btn_icon_light_disabled = 2130837511;

			// aapt resource value: 0x7f020008
			public const int common_google_signin_btn_icon_light_focused = 2130837512;

			// aapt resource value: 0x7f020009
			public const int common_google_signin_btn_icon_light_normal = 2130837513;

			// aapt resource value: 0x7f02000a
			public const int common_google_signin_btn_icon_light_pressed = 2130837514;

			// aapt resource value: 0x7f02000b
			public const int common_google_signin_btn_text_dark = 2130837515;

			// aapt resource value: 0x7f02000c
			public const int common_google_signin_btn_text_dark_disabled = 2130837516;

			// aapt resource value: 0x7f02000d
			public const int common_google_signin_btn_text_dark_focused = 2130837517;

			// aapt resource value: 0x7f02000e
			public const int common_google_signin_btn_text_dark_normal = 2130837518;

			// aapt resource value: 0x7f02000f
			public const int common_google_signin_btn_text_dark_pressed = 2130837519;

			// aapt resource value: 0x7f020010
			public const int common_google_signin_btn_text_light = 2130837520;

			// aapt resource value: 0x7f020011
			public const int common_google_signin_btn_text_light_disabled = 2130837521;

			// aapt resource value: 0x7f020012
			public const int common_google_signin_btn_text_light_focused = 2130837522;

			// aapt resource value: 0x7f020013
			public const int common_google_signin_btn_text_light_normal = 2130837523;

			// aapt resource value: 0x7f020014
			public const int common_google_signin_btn_text_light_pressed = 2130837524;

			// aapt resource value: 0x7f020015
			public const int Icon = 2130837525;

			static Drawable()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Drawable()
			{
			}
		}

		/// <summary>
		/// These names must match the views in the Main layout. MainActivity passes them to
		/// FindViewById, which returns null for a view the layout lacks.
		/// </summary>
		public class Id
		{

			// aapt resource value: 0x7f070011
			public const int AccuracyTextView = 2131165201;

			// aapt resource value: 0x7f07000e
			public const int LastUpdatedTextView = 2131165198;

			// aapt resource value: 0x7f07000f
			public const int LatitudeTextView = 2131165199;

			// aapt resource value: 0x7f07000d
			public const int LocationStatsTable = 2131165197;

			// aapt resource value: 0x7f070010
			public const int LongitudeTextView = 2131165200;

			// aapt resource value: 0x7f070014
			public const int OpenUrlButton = 2131165204;

			// aapt resource value: 0x7f07000a
			public const int ResumeLastStreamButton = 2131165194;

			// aapt resource value: 0x7f070009
			public const int SendNewStreamButton = 2131165193;

			// aapt resource value: 0x7f070012
			public const int SendToButtons = 2131165202;

			// aapt resource value: 0x7f070013
			public const int ShareButton = 2131165203;

			// aapt resource value: 0x7f07000c
			public const int StatusTextView = 2131165196;

			// aapt resource value: 0x7f07000b
			public const int StopSendingButton = 2131165195;

			// aapt resource value: 0x7f070000
			public const int adjust_height = 2131165184;

			// aapt resource value: 0x7f070001
			public const int adjust_width = 2131165185;

			// aapt resource value: 0x7f070006
			public const int auto = 2131165190;

			// aapt resource value: 0x7f070007
			public const int dark = 2131165191;

			// aapt resource value: 0x7f070003
			public const int icon_only = 2131165187;

			// aapt resource value: 0x7f070008
			public const int light = 2131165192;

			// aapt resource value: 0x7f070002
			public const int none = 2131165186;

			// aapt resource value: 0x7f070004
			public const int standard = 2131165188;

			// aapt resource value: 0x7f070005
			public const int wide = 2131165189;

			static Id()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Id()
			{
			}
		}

		public class Integer
		{

			// aapt resource value: 0x7f060000
			public const int google_play_services_version = 2131099648;

			static Integer()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Integer()
			{
			}
		}

		/// <summary>
		/// MainActivity passes Main to SetContentView before looking up any view.
		/// </summary>
		public class Layout
		{

			// aapt resource value: 0x7f030000
			public const int Main = 2130903040;

			static Layout()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Layout()
			{
			}
		}

		public class String
		{

			// aapt resource value: 0x7f050011
			public const int ApplicationName = 2131034129;

			// aapt resource value: 0x7f050000
			public const int common_google_play_services_enable_button = 2131034112;

			// aapt resource value: 0x7f050001
			public const int common_google_play_services_enable_text = 2131034113;

			// aapt resource value: 0x7f050002
			public const int common_google_play_services_enable_title = 2131034114;

			// aapt resource value: 0x7f050003
			public const int common_google_play_services_install_button = 2131034115;

			// aapt resource value: 0x7f050004
			public const int common_google_play_services_install_text = 2131034116;

			// aapt resource value: 0x7f050005
			public const int common_google_play_services_install_title = 2131034117;

			// aapt resource value: 0x7f050006
			public const int common_google_play_services_notification_ticker = 2131034118;

			// aapt resource value: 0x7f050010
			public const int common_google_play_services_unknown_issue = 2131034128;

			// aapt resource value: 0x7f050007
			public const int common_google_play_services_unsupported_text = 2131034119;

			// aapt resource value: 0x7f050008
			public const int common_google_play_services_update_button = 2131034120;

			// aapt resource value: 0x7f050009
			public const int common_google_play_services_update_text = 2131034121;

			// aapt resource value: 0x7f05000a
			public const int common_google_play_services_update_title = 2131034122;

			// aapt resource value: 0x7f05000b
			public const int common_google_play_services_updating_text = 2131034123;

			// aapt resource value: 0x7f05000c
			public const int common_google_play_services_wear_update_text = 2131034124;

			// aapt resource value: 0x7f05000d
			public const int common_open_on_phone = 2131034125;

			// aapt resource value: 0x7f05000e
			public const int common_signin_button_text = 2131034126;

			// aapt resource value: 0x7f05000f
			public const int common_signin_button_text_long = 2131034127;

			static String()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private String()
			{
			}
		}

		/// <summary>
		/// Each array lists attribute IDs. The constant with its prefix is an index into that
		/// array.
		/// </summary>
		public class Styleable
		{
			public static int[] LoadingImageView = new int[] {
					2130771968,
					2130771969,
					2130771970};

			/// <summary>
			/// Index 2 selects 2130771970, which equals Attribute.circleCrop. Reordering the array
			/// without changing these indices would read the wrong attribute.
			/// </summary>
			public const int LoadingImageView_circleCrop = 2;

			public const int LoadingImageView_imageAspectRatio = 1;

			public const int LoadingImageView_imageAspectRatioAdjust = 0;

			public static int[] SignInButton = new int[] {
					2130771971,
					2130771972,
					2130771973};

			/// <summary>
			/// SignInButton follows the same rule: index 0 selects 2130771971, which is
			/// Attribute.buttonSize.
			/// </summary>
			public const int SignInButton_buttonSize = 0;

			public const int SignInButton_colorScheme = 1;

			public const int SignInButton_scopeUris = 2;

			static Styleable()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Styleable()
			{
			}
		}
	}
}
#pragma warning restore 1591
