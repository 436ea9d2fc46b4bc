/*
 * When enabled, finds an RCCCarCamera in the scene and copies this object's distance, height and
 * smoothing flag onto it, plus distance and heightKoef onto any RCCCameraOrbit on the same camera
 * object; nothing happens without that component and a Camera.
 */
using UnityEngine;

public class RCCCarCameraConfig : MonoBehaviour
{
    public float distance = 10f;
    public float height = 5f;

    public float heightKoef = 2f;
    public bool useSmoothRotation = true;

    void OnEnable()
    {
        RCCCarCamera carCamera = FindObjectOfType<RCCCarCamera>();

        if (!carCamera)
            return;

        Camera cam = carCamera.GetComponent<Camera>();

        if (!cam)
            return;

        if (cam.GetComponent<RCCCarCamera>())
        {
            cam.GetComponent<RCCCarCamera>().distance = distance;
            cam.GetComponent<RCCCarCamera>().height = height;
            cam.GetComponent<RCCCarCamera>().useSmoothRotation = useSmoothRotation;
        }

        if (cam.GetComponent<RCCCameraOrbit>())
        {
            cam.GetComponent<RCCCameraOrbit>().distance = distance;
            cam.GetComponent<RCCCameraOrbit>().heightKoef = heightKoef;
        }
    }
}
