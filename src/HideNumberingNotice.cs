/*
 * Hides this notice at start whenever at least one erg is connected.
 */
using UnityEngine;

public class HideNumberingNotice : MonoBehaviour
{
    private void Start()
    {
        if (CourseParameters.Instance.ErgsConnected > 0)
        {
            gameObject.SetActive(false);
        }
    }
}
