/*
 * Builds and routes the game's UI. Awake picks a font for the current localization language and a
 * theme, Christmas inside a fixed calendar window and Normal otherwise, then instantiates that
 * theme's front, window and panel prefabs plus a background under the back canvas. Controllers on
 * those instances go into three lists that Open, Close, FindUI and PopWindow search by type.
 * OnBackTap maps the back action to the topmost active window or panel, and the default background
 * shows while a reference count stays above zero.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using FensaTra;

namespace MrRight3D 
{
	/// <summary>
	/// Prefab set for one theme, filled in the Inspector; UIManager indexes its array by the Theme
	/// enum value, so the array order must follow the enum.
	/// </summary>
	[System.Serializable]
	public class ThemeData
	{
		[SerializeField] private Theme _name;
		[SerializeField] private GameObject[] _frontPrefabs;
		[SerializeField] private GameObject[] _windowPrefabs;
		[SerializeField] private GameObject[] _panelPrefabs;
		[SerializeField] private GameObject _backPrefab;
		
		public Theme name
		{
			get{return _name;}
		}	
		public GameObject[] frontPrefabs
		{
			get{return _frontPrefabs;}
		}
		public GameObject[] windowPrefabs
		{
			get{return _windowPrefabs;}
		}
		public GameObject[] panelPrefabs
		{
			get{return _panelPrefabs;}
		}
		public GameObject backPrefab
		{
			get{return _backPrefab;}
		}
	}

	public class UIManager : Singleton<UIManager> 
	{
		[HeaderAttribute("Theme")]
		private Theme _theme;
		public Canvas frontCanvas;
		public Canvas midCanvas;
		public Canvas backCanvas;
		public Transform panelContainer;
		public Transform windowContainer;
		public Camera uiCamera;
		[SerializeField]
		private ThemeData[] _themeData;
		private Background _defaultBackground;
		[HeaderAttribute("Other")]
		public GameObject touchMask;
		public float colorPeriod = 0.5f;

		//languages for font initialize
		public static readonly List<string> FONT_LANG_ORDERS = new List<string> (new string[]{
			Language.LangCodeToStr (LanguageCode.en_US),
			Language.LangCodeToStr (LanguageCode.zh_CN),
			Language.LangCodeToStr (LanguageCode.ja_JP),
			Language.LangCodeToStr (LanguageCode.ko_KR),
			Language.LangCodeToStr (LanguageCode.fr_FR),
			Language.LangCodeToStr (LanguageCode.de_DE),
			Language.LangCodeToStr (LanguageCode.es_ES),
			Language.LangCodeToStr (LanguageCode.zh_TW)
		});

		/// <summary>
		/// Filled in the same order as FONT_LANG_ORDERS; Awake finds the current language in that
		/// list and uses the position as the index into fonts.
		/// </summary>
		[HideInInspector]
		public List<Font> fonts = new List<Font> (FONT_LANG_ORDERS.Count);
		[HideInInspector]
		public Font currentFont;

		private List<UIBase> _uiCtrlList; //non-window ui controllers
		/// <summary>
		/// Count of RemainDefaultBackground calls not yet matched by ReleaseUseDefaultBackground;
		/// the background shows only while it is above zero.
		/// </summary>
		private int _defaultBgCount = 0;
		private List<WindowBase> _windowList;
		private List<UIBase> _frontList;
		
		#region override function
		
		void Awake () 
		{
			// Chosen before InitializeUI because InitializeBaseUI applies currentFont to every
			// instance it creates.
			currentFont = fonts [FONT_LANG_ORDERS.IndexOf (Language.GetLocalizationLang ())];

			_theme = Theme.Normal;

			DateTime now = DateTime.Now;
			if( now > DateTime.Parse("2015-11-9")
			   && now < DateTime.Parse("2015-12-25"))
			{
				_theme = Theme.Christmas;
			}

			InitializeUI();
			// Touch stays blocked by the mask until something calls EnableUITouch.
			DisableUITouch();
		}
		
		void Update () {
			// play click sound when some button clicked
			if (Input.GetMouseButtonDown(0) 
			    || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began))
			{
				// The click sound plays only when the EventSystem's selected object at that moment
				// has a Button.
				GameObject selectedObject = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
				if(selectedObject != null && selectedObject.GetComponent<UnityEngine.UI.Button>())
				{
					SoundManager.Instance.PlaySound(SoundType.BtnClick);
				}
			}

		}
		#endregion
		
		#region callback
		public void OnBackTap() {
			UIBase currentUI = null;
			// Windows are searched first, from the end of the list backwards, and the first active
			// one found counts as topmost; panels are searched only when no window is active.
			for (int i = _windowList.Count - 1; i >= 0; i--) {
				if (_windowList [i].gameObject.activeSelf) {
					currentUI = _windowList [i];
					break;
				}
			}
			if (currentUI == null) {
				for (int i = _uiCtrlList.Count - 1; i >= 0; i--) {
					if (_uiCtrlList [i].gameObject.activeSelf) {
						currentUI = _uiCtrlList [i];
						break;
					}
				}
			}
			
			if (currentUI == null) {
				return;
			}
			
			LoadingWindow loadingWindow = currentUI as LoadingWindow;
			
			// Back is ignored while the loading window is on top.
			if (loadingWindow != null) {
				return;
			}
			
			WindowBase window = currentUI as WindowBase;
			if(window != null && window.closeWhenBackTapped)
			{
				// Every active window that allows back-closing is closed, not only the topmost
				// one.
				foreach (var item in _windowList) 
				{
					if(item.closeWhenBackTapped && item.gameObject.activeSelf)
					{
						item.Close();
					}
				}
				return;
			}
			
			StoryUI storyUI = currentUI as StoryUI;
			if (storyUI != null) {
				storyUI.SkipAll ();
				return;
			}
			
			TutorialWindow tutorialWindow = currentUI as TutorialWindow;
			if (tutorialWindow != null) {
				tutorialWindow.SkipAll();
				return;
			}
			
			InGameUI inGameUI = currentUI as InGameUI;
			
			if (inGameUI != null) {
				inGameUI.DoBack ();
				return;
			}
			
			GameWinUI gameWinUI = currentUI as GameWinUI;
			if (gameWinUI != null) {
				// After a win or a loss, back returns to level selection showing the current
				// level's chapter.
				SelectLevelUI levelPanel = Singleton<UIManager>.Instance.FindUI<SelectLevelUI> ();
				levelPanel.UseLevelChapter (Singleton<GameManager>.Instance.curLvIndex);
				gameWinUI.Close ();
				this.Open<SelectLevelUI> ();
				return;
			}
			
			GameOverUI gameOverUI = currentUI as GameOverUI;
			if (gameOverUI != null) {
				SelectLevelUI levelPanel = Singleton<UIManager>.Instance.FindUI<SelectLevelUI> ();
				levelPanel.UseLevelChapter (Singleton<GameManager>.Instance.curLvIndex);
				gameOverUI.Close ();
				this.Open<SelectLevelUI> ();
				return;
			}
			
			HomeUI homeUI = currentUI as HomeUI;
			if (homeUI != null) {
				// On the home screen back asks to quit, and OnQuitCallback quits only when the
				// dialog reports 1.
				HEPlatform.ShowDialog (OnQuitCallback,
				                       string.Empty,
				                        HESingleton<Localizatron>.Instance.Translate ("dialog_message_quitconfirm"), 
				                       HESingleton<Localizatron>.Instance.Translate ("common_cancel"), 
				                       HESingleton<Localizatron>.Instance.Translate ("common_yes"),
				                       string.Empty);
				return;
			}
			// For any other active panel, while the game waits to start, every active window and
			// panel is closed and the home screen opened.
			if (Singleton<GameManager>.Instance.IsGameStatus (GameStatusType.WAITING_FOR_START)) {
				
				foreach (WindowBase windowItem in _windowList) {
					if (windowItem.gameObject.activeSelf) {
						windowItem.Close ();
					}
				}
				
				foreach (UIBase ui in _uiCtrlList) {
					if (ui.gameObject.activeSelf) {
						ui.Close ();
					}
				}
				Open<HomeUI> ();
				return;
			}
		}

		public void OnQuitCallback(int value)
		{
			if (value == 1)
			{
				Application.Quit();	
			}
		}
		#endregion
		
		#region public function
		public void Open<T>() where T : UIBase
		{
			// Only the first matching panel opens, and the front and window lists are not
			// searched.
			foreach (UIBase ui in _uiCtrlList) 
			{
				if(ui is T)
				{
					ui.Open();
					break;
				}
			}

		}
		
		public void Close<T>()where T : UIBase
		{
			// Closes every match in both the panel and the front lists.
			foreach (UIBase ui in _uiCtrlList) 
			{
				if(ui is T)
				{
					ui.Close();
				}
			}

			foreach (UIBase ui in _frontList) 
			{
				if(ui is T)
				{
					ui.Close();
				}
			}
		}
		
		public T FindUI<T> () where T : UIBase
		{
			foreach (UIBase ui in _uiCtrlList) 
			{
				if(ui is T) 
				{
					return ui as T;
				}
			}
			foreach (UIBase ui in _frontList) 
			{
				if(ui is T) 
				{
					return ui as T;
				}
			}
			// Returns null when neither list holds a T; windows are not searched.
			return default (T);
		}

		public void RemainDefaultBackground(BackType backType = BackType.Default)
		{
			// Each call must be paired with ReleaseUseDefaultBackground; the count also resets to
			// zero whenever the background is rebuilt.
			_defaultBgCount ++;
			RefreshDefaultBackground();
			if(_defaultBackground && _defaultBackground.gameObject.activeSelf)
			{
				// BackColorByType returns the background color first and the icon color second,
				// and they are passed to ChangeColor icon first.
				Color[] colors = BackColorByType(backType);
				_defaultBackground.ChangeColor (colors[1], colors[0], colorPeriod);
			}
		}

		public void ReleaseUseDefaultBackground()
		{
			_defaultBgCount --;
			RefreshDefaultBackground ();
		}

		public void DisableUITouch()
		{
			if(touchMask && !touchMask.activeSelf)
			{
				touchMask.SetActive(true);
			}
		}
		
		public void EnableUITouch()
		{
			if(touchMask && touchMask.activeSelf)
			{
				touchMask.SetActive(false);
			}
		}

		/// <summary>
		/// Opens the first window of the given type. Returns null for Empty, or if the windows have
		/// not been built.
		/// </summary>
		public WindowBase PopWindow(UIWindow window)
		{
			if(_windowList == null || window == UIWindow.Empty)
				return null;

			for (int i=0;i<_windowList.Count;i++)
			{
				if(_windowList[i].windowType == window)
				{
					_windowList[i].Open();
					return _windowList[i];
				}
			}
			return null;
		}
		#endregion
		
		#region private function
		private void RefreshDefaultBackground()
		{
			if(_defaultBgCount > 0)
			{
				DisplayDefaultBackground();
			}
			else 
			{
				HideDefaultBackground();
			}
		}

		private void DisplayDefaultBackground()
		{			
			if(_defaultBackground && !_defaultBackground.gameObject.activeSelf)
			{
				_defaultBackground.gameObject.SetActive (true);
			}			
		}
		
		private void HideDefaultBackground()
		{	
			if(_defaultBackground && _defaultBackground.gameObject.activeSelf)
			{
				_defaultBackground.gameObject.SetActive (false);
			}
		}

		private void ReplaceUIFont(UIBase ui, Font font)
		{
			LocalizationFont[] localFonts = ui.GetComponentsInChildren<LocalizationFont>(true);
			foreach(LocalizationFont localFont in localFonts){
				localFont.ApplyTextFontByConfig(font);
			}
		}
		
		void InitializeUI () 
		{
			int themeInt = (int)_theme;
			ThemeData selected = null;
			// A theme value outside the array falls back to the first entry.
			if( themeInt>=0 && themeInt<_themeData.Length )
			{
				selected = _themeData[themeInt];
			}
			else 
			{
				selected = _themeData[0];
			}
			
			// Each step replaces whatever its container already held.
			InitializeFront(selected);
			InitializeWindows(selected);
			InitializePanels (selected);
			InitializeBackground(selected);
		}
		
		void InitializeFront (ThemeData td)
		{
			if(_frontList == null)
			{
				_frontList = new List<UIBase>();
			}
			InitializeBaseUI(frontCanvas.transform,td.frontPrefabs,_frontList);
		}
		
		void InitializeWindows (ThemeData td)
		{
			if(_windowList == null)
			{
				_windowList = new List<WindowBase>();
			}
			InitializeBaseUI(windowContainer,td.windowPrefabs,_windowList);
		}
		
		void InitializePanels(ThemeData td)
		{		
			if(_uiCtrlList == null)
			{
				_uiCtrlList = new List<UIBase>();
			}
			InitializeBaseUI(panelContainer,td.panelPrefabs,_uiCtrlList);
		}
		
		void InitializeBackground(ThemeData td)
		{
			if(_defaultBackground != null)
			{
				// The earlier background is destroyed so repeated initialization keeps a single
				// instance.
				DestroyObject(_defaultBackground.gameObject);
				_defaultBackground = null;
			}
			
			if(td.backPrefab == null)
			{
				return;
			}
			
			GameObject backgroundObject = (GameObject)GameObject.Instantiate(td.backPrefab);
			backgroundObject.transform.SetParent(backCanvas.transform,false);
			backgroundObject.name = td.backPrefab.name;
			_defaultBackground = backgroundObject.GetComponent<Background>();
			Color[] color = BackColorByType(BackType.Default);
			// The main camera's clear color takes the default background color.
			Camera.main.backgroundColor = color[0];
			_defaultBackground.ChangeColor(color[1],color[0],0.0f);
			HideDefaultBackground();
			_defaultBgCount = 0;
		}
		
		void InitializeBaseUI<T>(Transform container,GameObject[] prefabs,List<T> handler)
		{
			if(container == null)
			{
				return;
			}
			int childCount = container.childCount;
			// Children are destroyed from the last index down; DestroyObject is deferred to the
			// end of the frame, so the old children still exist while new instances are added.
			for( int i=childCount-1; i>=0; --i )
			{
				DestroyObject(container.GetChild(i).gameObject);
			}
			if(prefabs == null)
			{
				return;
			}
			GameObject prefabInstance = null;
			RectTransform rectTransform = null;
			T uiHandler = default(T);
			UIBase baseUI = null;
			for (int i=0;i<prefabs.Length;i++)
			{
				if(prefabs[i] == null)
					continue;

				prefabInstance = (GameObject)GameObject.Instantiate(prefabs[i]);
				if(prefabInstance == null)
					continue;

				// Instances start inactive and take the prefab's name, without the (Clone) suffix
				// that Instantiate adds.
				prefabInstance.SetActive(false);
				prefabInstance.name = prefabs[i].name;
				rectTransform = prefabInstance.GetComponent<RectTransform>();
				
				if(rectTransform != null)
				{
					// Only instances with a RectTransform are parented to the container; others
					// stay at the scene root.
					rectTransform.SetParent(container,false);
				}

				// Instances without a T component are still created but not registered, so lookups
				// by type cannot reach them.
				uiHandler = prefabInstance.GetComponent<T>();
				if(uiHandler != null && handler != null)
				{
					handler.Add(uiHandler);
				}

				baseUI = uiHandler as UIBase;
				if( baseUI != null )
				{
					ReplaceUIFont(baseUI, currentFont);
				}
			}
		}

		private Color[] BackColorByType(BackType backType = BackType.Default)
		{
			// Starts from the default colors, which are also the result for any theme or back type
			// that the switches do not cover. Example: Christmas with Cloth returns the Christmas
			// cloth background and icon colors.
			Color[] ret = new Color[]{Const.DefaultTemplet_BgColor, Const.DefaultTemplet_IconColor};
			if(_theme == Theme.Normal)
			{
				switch(backType)
				{
				case BackType.Default:
					ret[0] = Const.DefaultTemplet_BgColor;
					ret[1] = Const.DefaultTemplet_IconColor;
					break;
				case BackType.Cloth:
					ret[0] = Const.ClothTemplet_BgColor;
					ret[1] = Const.ClothTemplet_IconColor;
					break;
				}
				return ret;
			}
			if(_theme == Theme.Christmas)
			{
				switch(backType)
				{
				case BackType.Default:
					ret[0] = Const.DefaultTemplet_BgColor_XMas;
					ret[1] = Const.DefaultTemplet_IconColor_XMas;
					break;
				case BackType.Cloth:
					ret[0] = Const.ClothTemplet_BgColor_XMas;
					ret[1] = Const.ClothTemplet_IconColor_XMas;
					break;
				}
				return ret;
			}
			return ret;
		}
		#endregion
	}
}
