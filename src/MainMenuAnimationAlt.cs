/*
 * Pulses the light between minIntensity and maxIntensity, starting from initialIntensity; with the
 * defaults it climbs from 0.2 to 1 over 8 seconds of scaled time, then falls back.
 */
using UnityEngine;

public class MainMenuAnimationAlt : MonoBehaviour 
{
    public Light mainLight;
    float t;
    public float minIntensity = 0.2f;
    public float maxIntensity = 1.0f;
    public float initialIntensity = 0.2f;
    public float lightSpeed = 0.1f;

    void Update()
    {
        if (mainLight != null)
        {
            mainLight.intensity = minIntensity + Mathf.PingPong(initialIntensity - minIntensity + t, (maxIntensity - minIntensity));

            t += Time.deltaTime * lightSpeed;
        }
    }

}
