/*
 * Loading window whose fill is driven through the _Fill value of the image material, and whose
 * closing waits for an animation. Open resets the material, and UpdatePercent tweens _Fill over a
 * quarter second. Close only sets the animator's close flag; the real WindowBase close happens in
 * OnOutComplete when the LoadingOut clip ends.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace MrRight3D
{
    public class LoadingWindow : WindowBase
    {
        public Image percentImage;
        private Material _percentMat;
        private Animator _animator;

        public override void Open()
        {
            base.Open();
            if (percentImage != null)
            {
                _percentMat = percentImage.material;
                _percentMat.SetFloat("_Fill", 1);
                _percentMat.SetFloat("_Cutoff", 0);
            }
            else
            {
                _percentMat = null;
            }
        }

        public override void Close()
        {
            _animator.SetBool("close", true);
        }

        public void UpdatePercent(float percent)
        {
            if (_percentMat != null)
            {
                _percentMat.DOFloat(percent, "_Fill", 0.25f);
            }
        }

        public void UpdatePercent(int current, int max)
        {
            // The cast avoids integer division, so 3 of 4 gives 0.75. A max of 0 yields infinity
            // or NaN rather than an exception.
            UpdatePercent((float)current / max);
        }

        #region MonoBehaviour
        private void Awake()
        {
            _animator = GetComponent<Animator>();
            _animator.AddCompleteEvent("LoadingOut", "OnOutComplete");
        }

        #endregion

        private void OnOutComplete()
        {
            base.Close();
        }
    }
}
