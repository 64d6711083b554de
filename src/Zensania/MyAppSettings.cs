using System;
using System.Configuration;

namespace Zensania
{
	/// <summary>
	/// The saved settings of the handheld, kept per user. Contract and loop start empty, so ON ROAD
	/// and BUILDING SCAN stay shut until CONFIGURATION sets them.
	/// </summary>
	public sealed class MyAppSettings : ApplicationSettingsBase
	{
		private static MyAppSettings defaultInstance =
			(MyAppSettings) ApplicationSettingsBase.Synchronized( new MyAppSettings() );

		public static MyAppSettings Default
		{
			get { return defaultInstance; }
		}

		/// <summary>
		/// Description of the connection destination used when GPRS is enabled.
		/// </summary>
		[UserScopedSetting]
		[DefaultSettingValue("")]
		public string Connection
		{
			get { return (string) this["Connection"]; }
			set { this["Connection"] = value; }
		}

		[UserScopedSetting]
		[DefaultSettingValue("CA")]
		public string CountryCode
		{
			get { return (string) this["CountryCode"]; }
			set { this["CountryCode"] = value; }
		}

		[UserScopedSetting]
		[DefaultSettingValue("ENGLISH")]
		public Global.LanguageCodes LanguageCode
		{
			get { return (Global.LanguageCodes) this["LanguageCode"]; }
			set { this["LanguageCode"] = value; }
		}

		[UserScopedSetting]
		[DefaultSettingValue("")]
		public string Contract
		{
			get { return (string) this["Contract"]; }
			set { this["Contract"] = value; }
		}

		[UserScopedSetting]
		[DefaultSettingValue("")]
		public string LoopId
		{
			get { return (string) this["LoopId"]; }
			set { this["LoopId"] = value; }
		}

		[UserScopedSetting]
		[DefaultSettingValue("CAD")]
		public string Currency
		{
			get { return (string) this["Currency"]; }
			set { this["Currency"] = value; }
		}

		/// <summary>
		/// The dispatch service; the default is the stand-in on this machine.
		/// </summary>
		[UserScopedSetting]
		[DefaultSettingValue("http://localhost:8080/GrandCentral.asmx")]
		public string URL
		{
			get { return (string) this["URL"]; }
			set { this["URL"] = value; }
		}

		/// <summary>
		/// Days a sent manifest is kept before Global.CleanUp removes it.
		/// </summary>
		[UserScopedSetting]
		[DefaultSettingValue("5")]
		public int Retention
		{
			get { return (int) this["Retention"]; }
			set { this["Retention"] = value; }
		}

		[UserScopedSetting]
		[DefaultSettingValue("False")]
		public bool GPRSEnabled
		{
			get { return (bool) this["GPRSEnabled"]; }
			set { this["GPRSEnabled"] = value; }
		}

		[UserScopedSetting]
		[DefaultSettingValue("CANADA")]
		public Global.PostalRegions PostalRegion
		{
			get { return (Global.PostalRegions) this["PostalRegion"]; }
			set { this["PostalRegion"] = value; }
		}

		[UserScopedSetting]
		[DefaultSettingValue("False")]
		public bool ProvRequired
		{
			get { return (bool) this["ProvRequired"]; }
			set { this["ProvRequired"] = value; }
		}

		[UserScopedSetting]
		[DefaultSettingValue("")]
		public string DefProvince
		{
			get { return (string) this["DefProvince"]; }
			set { this["DefProvince"] = value; }
		}

		/// <summary>
		/// The word that UNLOCK in CONFIGURATION asks for, in upper case. It is the program's
		/// setting, changed in its config file, and Save leaves it alone.
		/// </summary>
		[ApplicationScopedSetting]
		[DefaultSettingValue("GLOBAL")]
		public string UnlockPassword
		{
			get { return (string) this["UnlockPassword"]; }
		}

		[UserScopedSetting]
		[DefaultSettingValue("")]
		public string DefCity
		{
			get { return (string) this["DefCity"]; }
			set { this["DefCity"] = value; }
		}
	}
}
