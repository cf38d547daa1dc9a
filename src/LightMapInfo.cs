/*
 * On Start, copies the stored lightmap index and scale-offset onto this object's Renderer when one
 * exists.
 */
using UnityEngine;

public class LightMapInfo : MonoBehaviour {
    public int lightMapIndex = -1;
    public Vector4 lightmapScaleOffset = Vector4.zero;
    // Use this for initialization
    void Start() {
        SetLightMapInfo();
    }
    void SetLightMapInfo(){
        Renderer _render = GetComponent<Renderer>();
        
        // The default -1 means unset and leaves the Renderer untouched.
        if (_render != null && lightMapIndex >= 0)
        {
            _render.lightmapIndex = lightMapIndex;
            _render.lightmapScaleOffset = lightmapScaleOffset;
        }
    }
	
}
