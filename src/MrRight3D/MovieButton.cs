/*
 * Button for one movie in a chapter. chapterId and movieId are serialized in the scene, and a
 * click passes both to every listener added with AddClickListener. The Init methods switch between
 * the normal look (no material, lock hidden) and a greyed, locked look, optionally with a star
 * count.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MrRight3D
{
    public class MovieButton : MonoBehaviour
    {
        public delegate void OnClicked(int chapterId, int movieId);

        public Material greyMaterial;
        public GameObject lockedObj;
        public Button button;
        public Text starTxt;
        public Image image;
        
        [SerializeField]
        private int _chapterId;
        public int chapterId
        {
            get { return _chapterId; }
        }

        [SerializeField]
        private int _movieId;
        public int movieId
        {
            get { return _movieId; }
        }

        OnClicked _callback;

        private void Awake()
        {
            button.onClick.AddListener(OnButtonClicked);
        }

        private void OnButtonClicked()
        {
            if (_callback != null)
            {
                _callback(_chapterId, _movieId);
            }
        }

        public void InitColorButton()
        {
            // A null material makes the Image fall back to its default material.
            image.material = null;
            lockedObj.SetActive(false);
        }

        public void InitGreyButton()
        {
            image.material = greyMaterial;
            lockedObj.SetActive(true);
        }

        public void InitGreyButton(int starNow, int starNeed)
        {
            image.material = greyMaterial;
            lockedObj.SetActive(true);
            // Shows progress as, for example, 3/10 when 3 stars are held and 10 are needed.
            starTxt.text = starNow + "/" + starNeed;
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

        public void RemoveAllClickListeners()
        {
            // Unlike RemoveClickListener, this drops every subscriber at once. The Button's own
            // listener from Awake stays, so clicks still reach OnButtonClicked and report nothing.
            _callback = null;
        }
    }
}
