/*
 * Shifts the assigned RectTransform's anchored position by the given amount along x or y, adding
 * to where it already is.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class MoveUIElement : MonoBehaviour
{
    [SerializeField]
    private RectTransform tr;
    
    public void MoveX(float value)
    {
        tr.anchoredPosition += value * Vector2.right;
    }

    public void MoveY(float value)
    {
        tr.anchoredPosition += value * Vector2.up;
    }
}
