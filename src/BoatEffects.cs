/*
 * Once a 25-second delay has passed, shows the glow effect each frame for the lane with the
 * highest rower stroke rate and the water effect for the lane with the lowest pace value. Both
 * arrays come from the WS_Client found on the "WebsocketCom" object in Start.
 */
using UnityEngine;

public class BoatEffects : MonoBehaviour
{
    private WS_Client ws;

    [SerializeField]
    private GameObject[] glowFx;
    [SerializeField]
    private GameObject[] waterFx;

    private float timer;
    private float offsetDuration = 25;

    void Start()
    {
        ws = GameObject.Find("WebsocketCom").GetComponent<WS_Client>();
    }

    void Update()
    {
        timer += Time.deltaTime;

        // timer is never reset, so once it passes offsetDuration the effects update on every
        // frame.
        if(timer < offsetDuration)
            return;

        int rowerSpmInt = MaxIndex(ws.rowerSpm);
        int rowerPaceInt = MaxIndex(ws.rowerPace, true);

        for(int i = 0; i < glowFx.Length; i++)
        {
            glowFx[i].SetActive(i == rowerSpmInt);
            // waterFx uses the same index, so it needs at least glowFx.Length entries.
            waterFx[i].SetActive(i == rowerPaceInt);
        }
    }

    /// <summary>
    /// Returns the index of the largest value, or with min the smallest, and ties keep the earliest
    /// index. The max search starts from 0, so [3, 7, 7] gives 1 and an array with no positive
    /// value, such as [-2, -1], gives 0.
    /// </summary>
    int MaxIndex(int[] array, bool min = false)
    {
        int idx = 0;
        int check = min? int.MaxValue: 0;

        for(int i = 0; i < array.Length; i++)
        {
            if((min && array[i] < check) || (!min && array[i] > check))
            {
                idx = i;
                check = array[i];
            }
        }

        return idx;
    }
}
