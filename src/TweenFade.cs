/*
 * Fades the alpha of one colour property on a renderer's material. It can fade in once, fade out
 * once, or loop between two values forever. Start copies the shared material, sets the starting
 * alpha and starts a DOTween fade. When a one-shot fade finishes, it passes this component to the
 * registered callbacks. OnDestroy removes the copied material.
 */
using UnityEngine;
using DG.Tweening;

public class TweenFade : MonoBehaviour 
{
    public enum FadeMode
    {
        FadeIn,
        FadeOut,
        InOutLoop
    }
    public delegate void TweenFadeCallBack(TweenFade fade);
    public FadeMode fadeMode;
    /// <summary>
    /// Because the fade uses SetSpeedBased, this is alpha change per second, not a duration: fading
    /// from 0 to 0.5 at speed 1 takes half a second.
    /// </summary>
    public float speed = 1f;
    public float startDelay = 0f;
    public Ease ease = Ease.OutExpo;
    /// <summary>
    /// GetColor and the fade both act on this name, so the shader must have a colour property with
    /// this name.
    /// </summary>
    public string shaderColorProperty = "_TintColor";
    public float alphaMaxValue = 0.5f;
    public float alphaMinValue = 0f;
    private TweenFadeCallBack _callback;
    private Material _copyMaterial;

    void Start () 
    {
        var render = GetComponent<Renderer>();
        var material = render.sharedMaterial;
        // Works on a copy so the fade affects only this renderer; the copy goes with this object.
        var copyMaterial = new Material(material);
        _copyMaterial = copyMaterial;
        GetComponent<Renderer>().material = copyMaterial;
        var color = copyMaterial.GetColor(shaderColorProperty);
        switch (fadeMode)
        {
            case FadeMode.FadeIn:
                // Alpha is set to the start value first, so the fade does not depend on the alpha
                // stored in the material.
                color.a = alphaMinValue;
                copyMaterial.SetColor(shaderColorProperty, color);
                copyMaterial.DOFade(alphaMaxValue, shaderColorProperty, speed).SetEase(ease).SetDelay(startDelay).SetSpeedBased().OnComplete(() =>
                                                                      {
                                                                          CompleteCallBack();
                                                                      });
                break;

            case FadeMode.FadeOut:
                color.a = alphaMaxValue;
                copyMaterial.SetColor(shaderColorProperty, color);
                copyMaterial.DOFade(alphaMinValue, shaderColorProperty, speed).SetEase(ease).SetDelay(startDelay).SetSpeedBased().OnComplete(() =>
                                                                      {
                                                                          CompleteCallBack();
                                                                      });
                break;

            case FadeMode.InOutLoop:
                color.a = alphaMaxValue;
                copyMaterial.SetColor(shaderColorProperty, color);
                // This loops down to alphaMinValue and back with no end and never runs the
                // callbacks.
                copyMaterial.DOFade(alphaMinValue, shaderColorProperty, speed).SetEase(ease).SetDelay(startDelay).SetSpeedBased().SetLoops(-1, LoopType.Yoyo);
                break;
        }
    }
	
	void Update () {
	
	}

    void OnDestroy()
    {
        // The looping tween stops once its material is gone.
        Destroy(_copyMaterial);
    }

    private void CompleteCallBack()
    {
        if (_callback != null)
        {
            _callback(this);
        }
    }

    /// <summary>
    /// A callback added after a one-shot fade has completed is never called for that fade.
    /// </summary>
    public void AddCallBack(TweenFadeCallBack callback)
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

    public void RemoveCallBack(TweenFadeCallBack callback)
    {
        if (_callback != null)
        {
            _callback -= callback;
        }
    }

    private void DestroySelf()
    {
        DestroyObject(this.gameObject);
    }
}
