/*
 * Plays a story scene: preloads its resources behind a loading window, then types localized lines
 * one character at a time. Open parses the story's text-end indices, picks the StorySprite for the
 * movie id and pops the loading window. Update loads one resource per frame until none remain,
 * then builds the prefab, text and arrow and starts the first line. A tap either finishes the
 * current line or advances. After the last index, AllTextComplete records the movie as played and
 * opens the next screen according to enterType.
 */
using System;
using System.Collections.Generic;
using FensaTra;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace MrRight3D
{
    public class StoryUI : UIBase
    {
        public GameObject storyUITextObj;
        public GameObject storyUIArrowObj;

        Animator _storyAnimator;
        private int _movieId;
        /// <summary>
        /// Write-only, and must be set before Open, which uses it to pick sprites[movieId - 1] and
        /// to build localization keys.
        /// </summary>
        public int movieId
        {
            set { _movieId = value; }
        }

        private StoryEnterType _enterType;
        public StoryEnterType enterType
        {
            set { _enterType = value; }
        }

        /// <summary>
        /// Indexed by movieId - 1, so the first entry belongs to movie 1.
        /// </summary>
        public List<StorySprite> sprites;

        private int _remainLoad;
        private int _textIndex;
        private LoadingWindow _loadingWindow;
        private StorySprite _currentData;

        Text _storyText;
        GameObject _arrowObj;
        string _textStr;
        int _textLength;
        float _textTime;
        public float storyTextTick = 0.2f;

        /// <summary>
        /// Line indices at which a section ends, parsed from the story's txtend key. The last one
        /// is the final line, and the animator gets Next when a line follows one of them.
        /// </summary>
        List<int> _currentTxtEnd = new List<int>();
        #region MonoBehaviour
        private void Awake()
        {
            // A tap anywhere on this object drives the text through OnScreenTapped.
            CommonFunc.AddEventCallToGameObject(
                gameObject,
                EventTriggerType.PointerDown,
                eventData => OnScreenTapped()
            );
        }

        private void Update()
        {
            if (_loadingWindow != null)
            {
                // The <= 0 test also covers a story whose list is empty: the scene then starts on
                // the first Update after Open.
                if (_remainLoad <= 0)
                {
                    _remainLoad = 0;
                    // Setting _loadingWindow to null switches Update to the typing branch and lets
                    // taps through.
                    _loadingWindow.Close();
                    _loadingWindow = null;

                    // show first part
                    var sprite = Instantiate(_currentData.prefab);
                    sprite.name = _currentData.prefab.name;
                    sprite.transform.SetParent(transform, false);
                    _storyAnimator = sprite.GetComponent<Animator>();
                    // text
                    var storyTextObj = Instantiate(storyUITextObj);
                    storyTextObj.name = storyUITextObj.name;
                    storyTextObj.transform.SetParent(transform, false);
                    _storyText = storyTextObj.GetComponent<Text>();
                    _storyText.gameObject.SetActive(true);
                    var fontHelper = storyTextObj.GetComponent<LocalizationFont>();
                    fontHelper.ApplyTextFontByConfig(Singleton<UIManager>.Instance.currentFont);
                    // arrow
                    _arrowObj = Instantiate(storyUIArrowObj);
                    _arrowObj.name = storyUIArrowObj.name;
                    _arrowObj.transform.SetParent(transform, false);
                    _arrowObj.SetActive(false);

                    PlayNextText();
                }
                else
                {
                    var list = _currentData.list;
                    // Loads one path per frame, from the end of the list backwards. With three
                    // paths, successive frames load list[2], list[1] and list[0], and the next
                    // frame shows the scene.
                    var texture = Resources.Load<Texture>(list[_remainLoad - 1]);
                    _remainLoad--;
                }
            }
            else
            {
                // While the arrow is hidden, a line is still being typed and one more character is
                // revealed every storyTextTick seconds.
                if (!_arrowObj.activeSelf)
                {
                    _textTime -= Time.deltaTime;
                    if (_textTime <= 0)
                    {
                        _textLength ++;
                        // After the last character, the next tick shows the arrow, so a
                        // 3-character line needs 4 ticks before it waits for a tap.
                        if (_textLength <= _textStr.Length)
                        {
                            _storyText.text = _textStr.Substring(0, _textLength);
                            // Adding rather than setting carries over leftover time, though only
                            // one character is added per frame.
                            _textTime += storyTextTick;
                        }
                        else
                        {
                            _arrowObj.SetActive(true);
                            _textLength = 0;
                            _textTime = 0;
                        }
                    }
                }
            }
        }
        #endregion

        void OnScreenTapped()
        {
            if (_loadingWindow != null)
            {
                return;
            }
            // A visible arrow means the line is complete, so the tap moves on; otherwise the tap
            // reveals the whole line at once.
            if (_arrowObj.activeSelf)
            {
                PlayNextText();
            }
            else
            {
                _storyText.text = _textStr;
                _textLength = 0;
                _textTime = 0;
                _arrowObj.SetActive(true);
            }
        }

        void PlayNextText()
        {
            _textIndex ++;
            if (_textIndex > _currentTxtEnd[_currentTxtEnd.Count - 1])
            {
                AllTextComplete();
                return;
            }
            _storyText.text = string.Empty;
            // Lines come from keys of the form story_<movieId>_<index>, with the index starting at
            // 1.
            _textStr = HESingleton<Localizatron>.Instance.Translate("story_" + _movieId + "_" + _textIndex);
            _textLength = 0;
            _textTime = storyTextTick;
            _arrowObj.SetActive(false);
            foreach (var index in _currentTxtEnd)
            {
                if (index == _textIndex - 1)
                {
                    _storyAnimator.SetTrigger("Next");
                    break;
                }
            }
        }

        void AllTextComplete()
        {
            // Touch is off across the screen switch. The BeforeLevel and AfterLevel screens are
            // opened with it off, and only Movie enables it here.
            Singleton<UIManager>.Instance.DisableUITouch();
            Singleton<GameManager>.Instance.playerData.MoviePlayEnd(_movieId);
            if (Singleton<GameManager>.Instance.playerData.isSoundEnable)
            {
                // Sound paused in Open is resumed only when sound is enabled, mirroring the check
                // there.
                Singleton<SoundManager>.Instance.ResumeSound();
            }
            switch (_enterType)
            {
                case StoryEnterType.BeforeLevel:
                    Singleton<UIManager>.Instance.Open<InGameUI>();
                    break;
                case StoryEnterType.AfterLevel:
                    Singleton<UIManager>.Instance.Open<GameWinUI>();
                    break;
                case StoryEnterType.Movie:
                    Singleton<UIManager>.Instance.EnableUITouch();
                    break;
            }
            // Close runs last, so _movieId and _enterType are still set for the calls above.
            Close();
        }

        #region public function
        public override void Open()
        {
            base.Open();
            Singleton<UIManager>.Instance.DisableUITouch();
            if (Singleton<GameManager>.Instance.playerData.isSoundEnable)
            {
                Singleton<SoundManager>.Instance.PauseSound();
            }
            // Resetting the counters here lets the same instance play another story.
            _remainLoad = 0;
            _textIndex = 0;
            _currentTxtEnd.Clear();
            var textEnd = HESingleton<Localizatron>.Instance.Translate("story_" + _movieId + "_txtend");
            if (textEnd != null && !string.Empty.Equals(textEnd))
            {
                var strArr = textEnd.Split(',');
                int idIndex;
                foreach (var s in strArr)
                {
                    if (int.TryParse(s, out idIndex))
                    {
                        _currentTxtEnd.Add(idIndex);
                    }
                }
            }
            
            var index = _movieId - 1;
            // A movie id without a StorySprite skips straight to completion and still marks the
            // movie as played.
            if (index < 0 || index >= sprites.Count)
            {
                AllTextComplete();
                return;
            }
            _currentData = sprites[index];
            _loadingWindow = Singleton<UIManager>.Instance.PopWindow(UIWindow.Loading) as LoadingWindow;
            // Update counts this down by one resource per frame.
            _remainLoad = _currentData.list.Count;
        }

        public override void Close()
        {
            base.Close();
            var t = GetComponent<Transform>();
            var length = t.childCount;
            // Every child is destroyed, so the prefab, text and arrow built in Update do not pile
            // up across openings.
            for (var i = length - 1; i >= 0; --i)
            {
                GameObject.DestroyObject(t.GetChild(i).gameObject);
            }
            _movieId = 0;
            _enterType = StoryEnterType.None;
            _loadingWindow = null;
            _currentData = null;
            _storyAnimator = null;
            _currentTxtEnd.Clear();
        }

        public void SkipAll()
        {
            // Skipping is ignored during loading because the text and arrow do not exist yet.
            if (_loadingWindow == null)
            {
                AllTextComplete();
            }
        }
        #endregion
    }
}
