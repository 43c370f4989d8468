// Stand-in for the unity-webview plugin's WebViewObject (a native web view, not rebuilt):
// each call prints one line.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
    public void Init(Action<string> cb = null, bool transparent = false, string ua = "") { Engine.Log("WebView initialized"); }
    public void SetMargins(int left, int top, int right, int bottom) { Engine.Log(string.Format("WebView margins {0} {1} {2} {3}", left, top, right, bottom)); }
    public void SetVisibility(bool visibility) { Engine.Log("WebView " + (visibility ? "shown" : "hidden")); }
    public void LoadURL(string url) { Engine.Log("WebView loads " + url); }
}
