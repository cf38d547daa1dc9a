// Stand-in for the billing plug-in's PaymentManager: prints each request and answers it as unpaid ("Error").
using System;
using UnityEngine;

public class PaymentManager : MonoBehaviour
{
    /// <summary>The answer every request gets. Only tests change it.</summary>
    public static string answer = "Error";

    private static PaymentManager _instance;

    public static PaymentManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = (PaymentManager)FindObjectOfType(typeof(PaymentManager));
                if (_instance == null)
                {
                    GameObject go = new GameObject("PaymentManager");
                    go.AddComponent<PaymentManager>();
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

    public void RequestPayment(string key, Action<string, string> callback)
    {
        Console.WriteLine("[payment] request " + key);
        callback(key, answer);
    }

    public void RestoreIAP(Action<string, string> callback)
    {
        Console.WriteLine("[payment] restore");
        callback(string.Empty, answer);
    }
}
