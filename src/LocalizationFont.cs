/*
 * Holds per-language font overrides and applies the one matching the current localization language
 * to this object's Text, setting its font, size and RectTransform scale. ApplyTextFontByConfig
 * looks up the config by language code, and with no match or no Text nothing changes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[System.Serializable]
public class LangFontConfig
{
	public Font overrideFont;
	public int overrideFontSize;
	public float overrideScaleX;
	public float overrideScaleY;
	
	public LanguageCode language;
}

//用于多语言使用不同字体
public class LocalizationFont : MonoBehaviour
{
	[HideInInspector]
	public List<LangFontConfig> configList = new List<LangFontConfig>();
	
	public LangFontConfig GetConfig( LanguageCode code ){

		foreach (var config in configList)
		{
			if ( config.language == code )
				return config;
		}
		return null;
	}
	
	
	public void ApplyTextFontByConfig(Font fontByLanguage)
	{
		Text text = gameObject.GetComponent<Text>();
		RectTransform rect = gameObject.GetComponent<RectTransform>(); 
		
		var _langFontConfig = GetConfig( Language.GetLocalizationLangCode() );
		
		if ( _langFontConfig != null && text != null)
		{
			// A missing override font falls back to the font passed in by the caller.
			text.font = (_langFontConfig.overrideFont) ? _langFontConfig.overrideFont : fontByLanguage;
			
			if ( _langFontConfig.overrideFontSize > 0 )
				text.fontSize = _langFontConfig.overrideFontSize;
			
			Vector3 scale = rect.localScale;
			
			// Zero in a scale field keeps that axis, so X 0 and Y 1.5 change only Y.
			if (_langFontConfig.overrideScaleX != 0)
				scale.x = _langFontConfig.overrideScaleX;
			
			if (_langFontConfig.overrideScaleY != 0)
				scale.y = _langFontConfig.overrideScaleY;
			
			rect.localScale = scale;
		}
		
	}
}
