namespace UnityEngine{

	/// <summary>
	///  语言
	/// </summary>
	public enum LanguageCode{
		/// <summary>
		/// 英语
		/// </summary>
		[System.ComponentModel.Description("en-US")]en_US,
		/// <summary>
		/// 中文
		/// </summary>
		[System.ComponentModel.Description("zh-CN")]zh_CN,
		/// <summary>
		/// 日语
		/// </summary>
		[System.ComponentModel.Description("ja-JP")]ja_JP,
		/// <summary>
		/// 韩语
		/// </summary>
		[System.ComponentModel.Description("ko-KR")]ko_KR,
		/// <summary>
		/// 法语
		/// </summary>
		[System.ComponentModel.Description("fr-FR")]fr_FR,
		/// <summary>
		/// 德语
		/// </summary>
		[System.ComponentModel.Description("de-DE")]de_DE,
		/// <summary>
		/// 西班牙
		/// </summary>
		[System.ComponentModel.Description("es-ES")]es_ES,
		/// <summary>
		/// 繁体
		/// </summary>
		[System.ComponentModel.Description("zh-TW")]zh_TW,
	}
}
