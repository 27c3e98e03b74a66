using UnityEngine;

/// <summary>
/// Keeps the arrow pointing toward the main camera, turning only around the vertical axis.
/// </summary>
public class bomb_arrow_look_at : MonoBehaviour
{

    public Transform arrow;
    private Transform my_transform;
    private Transform my_cam;
    // Use this for initialization
    void Start()
    {
        my_transform = transform;
        // Cached once; if no camera is tagged MainCamera at Start this throws, and Update depends
        // on it.
        my_cam = Camera.main.transform;
    }

    // Update is called once per frame
    void Update()
    {
        if (my_cam != null)
            arrow.rotation = Quaternion.Euler(0, Quaternion.LookRotation(my_cam.position - arrow.position).eulerAngles.y, 0);
    }
}
