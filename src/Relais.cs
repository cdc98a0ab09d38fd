/*
 * In Temps mode, shows this object's relay markers while its half z position lies within 10 of a
 * multiple of the Relais interval. Each time they appear, it animates the laser's _Clip property
 * from 0 to 1 over 5 seconds. The first and last 15 units of the course are ignored.
 */
using UnityEngine;

public class Relais : MonoBehaviour
{
    [SerializeField]
    private GameObject thisRelais;
    [SerializeField]
    private GameObject thisRelaisOffscreen;

    /// <summary>
    /// endShowRelais and startShowRelais make show and hide run once per transition instead of
    /// every frame.
    /// </summary>
    private bool endShowRelais = true;
    /// <summary>
    /// Starting above the 5-second limit keeps the clip animation idle until the first show.
    /// </summary>
    private float timer = 11;

    private bool relais = false;
    private bool startShowRelais = false;

    [SerializeField]
    private MeshRenderer relaisLaser;
    private MaterialPropertyBlock mpb;

    private void Start()
    {
        thisRelais.SetActive(false);
        thisRelaisOffscreen.SetActive(false);

        mpb = new MaterialPropertyBlock();
    }

    void Update()
    {
        if(CourseParameters.Instance.Mode != CourseMode.Temps ||
            transform.position.z / 2 < 15 ||
            transform.position.z / 2 > CourseParameters.Instance.Distance - 15)
            return;

        // A zero interval is skipped because the modulo below would divide by zero.
        if(CourseParameters.Instance.Relais == 0)
            return;

        // The integer cast drops the fraction before the remainder. With Relais 250, half z 245
        // gives 245, above 240, so markers show; 255 gives 5, shown; 300 gives 50, hidden.
        int distMod = (int)(transform.position.z / 2) % CourseParameters.Instance.Relais;
        relais = distMod < 10 || distMod > CourseParameters.Instance.Relais - 10;

        if(relais && !startShowRelais)
        {
            thisRelais.SetActive(true);
            thisRelaisOffscreen.SetActive(true);

            timer = 0;

            startShowRelais = true;
            endShowRelais = false;
        }

        if(!relais && !endShowRelais)
        {
            thisRelais.SetActive(false);
            thisRelaisOffscreen.SetActive(false);

            // Setting _Clip back to 0 on hide makes the next show start the laser from 0.
            mpb.SetFloat("_Clip", 0);
            relaisLaser.SetPropertyBlock(mpb);

            startShowRelais = false;
            endShowRelais = true;

            timer = 11;
        }

        
        // After a show, timer climbs from 0 and _Clip follows timer / 5 until timer reaches 5. At
        // 2.5 seconds, for example, the clip is 0.5.
        if(timer < 5f)
        {
            mpb.SetFloat("_Clip", timer / 5f);
            relaisLaser.SetPropertyBlock(mpb);
            timer += Time.deltaTime;
        }
    }
}
