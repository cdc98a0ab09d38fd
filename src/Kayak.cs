using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Kayak : MonoBehaviour
{
    public float minSpeed = 1f;
    public float maxSpeed = 5f;
    
    float speed;
    float currentSpeed;
    // Start is called before the first frame update
    void Start()
    {
        // Speed lies between minSpeed and maxSpeed and is fixed for the whole run.
        speed = Random.Range(minSpeed, maxSpeed);
        StartCoroutine(Row());
    }

    // Update is called once per frame
    void Update()
    {
    }

    IEnumerator Row()
    {
        yield return new WaitForSeconds(2f);
        
        while (true)
        {
            currentSpeed = speed;
            // Each stroke lasts 1.8 to 2.2 s. Deceleration is 2·speed/currentSpeed per second, so
            // the boat stops after speed/4 seconds, e.g. 1.25 s at speed 5, before the stroke
            // ends.
            float timer = Random.Range(1.8f, 2.2f);
            while (timer > 0)
            {
                timer -= Time.deltaTime;
                // The kayak glides to a stop and waits there for the next stroke.
                currentSpeed = Mathf.Max(0, currentSpeed - Time.deltaTime * (speed / currentSpeed) * 2);
                transform.position += new Vector3(0, 0, currentSpeed * Time.deltaTime);
                yield return new WaitForEndOfFrame();
            }
        }
    }
    
    
}
