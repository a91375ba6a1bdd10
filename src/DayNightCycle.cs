/*
 * Drives the sky from GameManager's clock. The object rotates once per game day, and from hour 16
 * the ambient light, the sun and moon lights and two skydome fades are blended by hour.
 */
using UnityEngine;
using ProGrids2;

public class DayNightCycle : MonoBehaviour
{
    public Light sunLight;
    public Light moonLight;
    public Transform sunsetSkydome;
    public Transform nightSkydome;

    public Color dayAmbient = new Color(0.67f, 0.67f, 0.67f);
    public Color sunsetAmbient = new Color(0.588f, 0.431f, 0.184f);
    public Color nightAmbient = new Color(0.066f, 0.074f, 0.125f);

    private Quaternion baseQuaternion;
    private float baseMoonLightIntensity;
    // Use this for initialization
    void Start()
    {
        // Pitch -90 with the existing yaw becomes the base that the daily rotation is applied on
        // top of; the moon intensity set in the scene is kept as the fade-in target.
        transform.rotation = Quaternion.Euler(-90, transform.eulerAngles.y, 0);

        baseQuaternion = transform.rotation;
        baseMoonLightIntensity = moonLight.intensity;
    }

    // Update is called once per frame
    void Update()
    {
        // timer counts game minutes, so dividing by 60 gives fractional hours; before hour 16 only
        // the rotation changes.
        float gameTimeHr = GameManager.instance.timer / 60;
        float curveRotateSun = Mathf.Lerp(0, 360, GameManager.instance.time_day);
        transform.rotation = baseQuaternion * Quaternion.Euler(new Vector3(curveRotateSun, 0, 0));

        if (gameTimeHr >= 16)
        {
            // Each percent grows past 1 after its window ends (16.75 gives 0.5, 19 gives 2). Lerp
            // clamps it, so values hold at their targets.
            float percent = (gameTimeHr - 16f) / 1.5f;
            RenderSettings.ambientLight = Color.Lerp(dayAmbient, sunsetAmbient, percent);
            Material material = sunsetSkydome.renderer.material;
            material.color = new Color(1, 1, 1, Mathf.Lerp(0, 1, percent));
            sunsetSkydome.renderer.material = material;
            if (gameTimeHr >= 17.5f)
            {
                percent = (gameTimeHr - 17.5f) / 1.5f;
                RenderSettings.ambientLight = Color.Lerp(sunsetAmbient, nightAmbient, percent);
            }
            if (gameTimeHr >= 17.5f)
            {
                percent = (gameTimeHr - 17.5f) / 0.5f;
                // Lerping from the current intensity instead of a stored start makes the dimming
                // compound across frames, reaching 0 by hour 18.
                sunLight.intensity = Mathf.Lerp(sunLight.intensity, 0, percent);
            }
            if (gameTimeHr >= 18)
            {
                percent = (gameTimeHr - 18) / 1f;
                sunLight.enabled = false;
                moonLight.enabled = true;
                moonLight.intensity = Mathf.Lerp(0, baseMoonLightIntensity, percent);
                material = nightSkydome.renderer.material;
                material.color = new Color(1, 1, 1, Mathf.Lerp(0, 1, percent));
                nightSkydome.renderer.material = material;
            }
        }
    }
}
