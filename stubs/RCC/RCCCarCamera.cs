// Replacement of the outside follow-camera package (not the original): own code written from its
// callers. Follows playerCar from behind at distance and height, looking at it; Shaking jolts it.
using UnityEngine;

public class RCCCarCamera : MonoBehaviour
{
    public Transform playerCar;
    public float distance = 6f;
    public float height = 2f;
    public float Shaking;

    void LateUpdate()
    {
        if (!playerCar) return;
        Vector3 back = playerCar.rotation * Vector3.back;
        back.y = 0;
        transform.position = playerCar.position + back.normalized * distance + Vector3.up * height
            + new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0) * Shaking;
        transform.LookAt(playerCar);
        Shaking = Mathf.MoveTowards(Shaking, 0, Time.deltaTime * 2f);
    }
}
