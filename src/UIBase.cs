using DG.Tweening;
using UnityEngine;

/// <summary>
/// A page that shrinks away before it is hidden.
/// </summary>
public class UIBase : MonoBehaviour
{
    public void TweenOutAllElements()
    {
        transform.DOScale(Vector3.zero, 0.2f).OnComplete(() =>
        {
            gameObject.SetActive(false);
            transform.localScale = Vector3.one;
        });
    }
}
