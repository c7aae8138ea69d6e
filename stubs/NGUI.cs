// Stand-in for NGUI, the UI widget plug-in: the widgets keep what they would draw, and TweenScale
// really scales its object. Only the members that the HUD's scripts use.
using System;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public float alpha = 1;
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UISprite : UIWidget
{
    public string spriteName = "";
    public float fillAmount = 1;
}

public class UIPanel : MonoBehaviour
{
    public float alpha = 1;
}

// Scales from "from" to "to" over duration while enabled: once, then it switches itself off, or
// back and forth when pingPong is set.
public class TweenScale : MonoBehaviour
{
    public Vector3 from = Vector3.one, to = new Vector3(1.2f, 1.2f, 1.2f);
    public float duration = 1;
    public bool pingPong;
    float factor;

    void Update()
    {
        factor += Time.deltaTime / duration;
        if (!pingPong && factor >= 1)
        {
            transform.localScale = to;
            enabled = false;
            return;
        }
        float t = factor % 2;
        transform.localScale = Vector3.Lerp(from, to, t < 1 ? t : 2 - t);
    }

    public void ResetToBeginning()
    {
        factor = 0;
        transform.localScale = from;
    }
}
