using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class TextMeshUGUIFadeAnimation : MonoBehaviour
{

    public TextMeshProUGUI rect;

    // Start is called before the first frame update
    void Start()
    {
        FadeAnimation();
    }


    // Update is called once per frame
    void Update()
    {

    }

    private void FadeAnimation()
    {
        // A loop count of -1 repeats forever: alpha falls linearly to 0.25 over one second, then
        // Yoyo brings it back. The link kills the tween when this object is destroyed.
        DOTween.ToAlpha(
            () => rect.color,
            color => rect.color = color,
            0.25f,
            1.0f
        )
        .SetEase(Ease.Linear)
        .SetLoops(-1, LoopType.Yoyo)
        .SetLink(gameObject);
    }
}
