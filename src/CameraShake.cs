/*
 * Shake stores the current pose and sets the intensity to 0.2. Each frame while it is positive,
 * Update offsets from that pose and lowers it by 0.01, so a shake lasts about 20 frames.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour
{
	Vector3 originPosition;
	Quaternion originRotation;
	float shake_decay;
	float shake_intensity;

    void Update()
    {
		if (shake_intensity > 0){
			// A random offset within a sphere whose radius equals the current intensity.
			transform.position = originPosition + Random.insideUnitSphere * shake_intensity;
			// Each raw component is nudged by at most 0.2 times the intensity, ±0.04 at the start.
			transform.rotation = new Quaternion(
				originRotation.x + Random.Range (-shake_intensity,shake_intensity) * .2f,
				originRotation.y + Random.Range (-shake_intensity,shake_intensity) * .2f,
				originRotation.z + Random.Range (-shake_intensity,shake_intensity) * .2f,
				originRotation.w + Random.Range (-shake_intensity,shake_intensity) * .2f);
			shake_intensity -= shake_decay;
		}
    }

    public void Shake()
    {
		originPosition = transform.position;
		originRotation = transform.rotation;
		shake_intensity = 0.2f;
		shake_decay = 0.01f;
    }
}
