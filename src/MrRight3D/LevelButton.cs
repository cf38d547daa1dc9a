/*
 * Shows one level slot in one of three looks and reports clicks with the level's id. InitButton
 * turns on the object group and the text that match the LevelType, sets the stars for a passed
 * level, and for a waiting or passed level hooks the Button to OnButtonClicked. Listeners added
 * through AddClickListener then receive the stored id.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MrRight3D
{
    public class LevelButton : MonoBehaviour
    {
        public delegate void OnClicked(int levelId);

        public GameObject[] disableObjs;
        public GameObject[] waitObjs;
        public GameObject[] passedObjs;
        public Text[] levelTxts;
        public GameObject[] stars;
        public Button btn;

        private int _levelId;
        public int levelId
        {
            get { return _levelId; }
        }

        OnClicked _callback;

        public void InitButton(LevelType type, int realId, int star = 0)
        {
            if (type == LevelType.Disable)
            {
                for (var i = 0; i < disableObjs.Length; ++i)
                {
                    disableObjs[i].SetActive(true);
                }
                for (var i = 0; i < levelTxts.Length; ++i)
                {
                    // levelTxts index 0 is the disabled text, 1 the waiting text and 2 the passed
                    // text; only the one for the given type stays active.
                    levelTxts[i].gameObject.SetActive(i == 0);
                }
            }
            else if (type == LevelType.Wait)
            {
                for (var i = 0; i < waitObjs.Length; ++i)
                {
                    waitObjs[i].SetActive(true);
                }
                for (var i = 0; i < levelTxts.Length; ++i)
                {
                    levelTxts[i].gameObject.SetActive(i == 1);
                }
                // Disabled buttons get no click listener, so clicking them reports nothing.
                btn.onClick.AddListener(OnButtonClicked);
            }
            else if (type == LevelType.Passed)
            {
                for (var i = 0; i < passedObjs.Length; ++i)
                {
                    passedObjs[i].SetActive(true);
                }
                for (var i = 0; i < stars.Length; i += 2)
                {
                    // stars holds pairs: index i is the earned image and i + 1 the empty one, so
                    // pair i/2 is lit when it is below star. With star 2 and six entries, pairs 0
                    // and 1 show earned and pair 2 shows empty. stars needs an even length.
                    var gotStar = Mathf.FloorToInt(i*0.5f) < star;
                    stars[i].SetActive(gotStar);
                    stars[i + 1].SetActive(!gotStar);
                }
                for (var i = 0; i < levelTxts.Length; ++i)
                {
                    levelTxts[i].gameObject.SetActive(i == 2);
                }
                btn.onClick.AddListener(OnButtonClicked);
            }

            // The click handler reads _levelId only when it fires, so it sees realId even though
            // the id is set after the listener is added.
            _levelId = realId;
        }

        public void AddClickListener(OnClicked callback)
        {
            if (_callback == null)
            {
                _callback = callback;
            }
            else
            {
                _callback += callback;
            }
        }

        public void RemoveClickListener(OnClicked callback)
        {
            if (_callback != null)
            {
                _callback -= callback;
            }
        }
        private void OnButtonClicked()
        {
            if (_callback != null)
            {
                _callback(_levelId);
            }
        }
    }
}
