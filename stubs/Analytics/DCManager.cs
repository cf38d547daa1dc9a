// Stand-in for the analytics plug-in's DCManager: each event the game sends is printed with its arguments.
using System;
using UnityEngine;

public class DCManager : MonoBehaviour
{
    private static DCManager _instance;

    public static DCManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = (DCManager)FindObjectOfType(typeof(DCManager));
                if (_instance == null)
                {
                    GameObject go = new GameObject("DCManager");
                    go.AddComponent<DCManager>();
                    DontDestroyOnLoad(go);
                }
            }
            return _instance;
        }
    }

    private void Awake()
    {
        _instance = this;
    }

    public void HitBeltedorMini() { Print("HitBeltedorMini"); }
    public void HitSettingsBtn() { Print("HitSettingsBtn"); }
    public void HitShareBtn() { Print("HitShareBtn"); }
    public void HitBannerAds() { Print("HitBannerAds"); }
    public void ShowBannerAds() { Print("ShowBannerAds"); }
    public void HitVideoAdsBtn() { Print("HitVideoAdsBtn"); }
    public void ShowVideoAdsBtn() { Print("ShowVideoAdsBtn"); }

    public void LevelClear(string levelName, int clearTime, int collection, int score, int livesUsed)
    {
        Print("LevelClear " + levelName + " " + clearTime + " " + collection + " " + score + " " + livesUsed);
    }

    private static void Print(string text)
    {
        Console.WriteLine("[analytics] " + text);
    }
}
