/*
 * Forwards UI input events to CourseParameters: relay and custom-distance text as typed, and the
 * RameEn5e toggle state.
 */
using UnityEngine;

public class SendValueToCourseParameters : MonoBehaviour
{
    public void SendRelais(string s){
        CourseParameters.Instance.SetRelais(s);
    }

    public void SendCustomDistance(string s){
        CourseParameters.Instance.SetDistance(s);
    }

    public void SendRameEn5eMode(bool value)
    {
        CourseParameters.Instance.SetRameEn5e(value);
    }
}
