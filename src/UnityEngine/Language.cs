/*
 * Picks a LanguageCode from the device's system language and gets a code's string from the
 * DescriptionAttribute on its enum member; GetLocalizationLang chains the two.
 */
namespace UnityEngine{

	/// <summary>
	///  当前语言
	/// </summary>
	public static class Language{
		/// <summary>
		/// The code's Description, e.g. "en-US".
		/// </summary>
		public static string LangCodeToStr(LanguageCode code){
			// The member is looked up by the name ToString gives, so code must be a named member;
			// a cast number with no member gives no field.
			var field = typeof(LanguageCode).GetField(code.ToString());
			var attrs = field.GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);
			// Each LanguageCode member needs a Description; without one attrs is empty and
			// indexing it throws.
			return ((System.ComponentModel.DescriptionAttribute)attrs[0]).Description;
		}

		/// <summary>
		/// The device language; any language without its own strings is English.
		/// </summary>
		public static LanguageCode GetLocalizationLangCode(){
			switch(Application.systemLanguage){
			// Generic Chinese and Simplified Chinese both give zh_CN.
			case SystemLanguage.Chinese:
			case SystemLanguage.ChineseSimplified:
				return LanguageCode.zh_CN;
			case SystemLanguage.ChineseTraditional:
				return LanguageCode.zh_TW;
			case SystemLanguage.Japanese:
				return LanguageCode.ja_JP;
			case SystemLanguage.Korean:
				return LanguageCode.ko_KR;
			case SystemLanguage.French:
				return LanguageCode.fr_FR;
			case SystemLanguage.German:
				return LanguageCode.de_DE;
			case SystemLanguage.Spanish:
				return LanguageCode.es_ES;
			default:
				return LanguageCode.en_US;
			}
		}

		public static string GetLocalizationLang(){
			return LangCodeToStr(GetLocalizationLangCode());
		}
	}
}
