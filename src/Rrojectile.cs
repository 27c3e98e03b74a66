/*
 * Moves a launched rocket forward each physics step and steers it toward an optional target. It
 * explodes on the first hit within 2 units ahead or after lifeTime seconds. Destroy hides the mesh
 * and trail, shows the explosion, plays the sound and removes the object a second later, and its
 * dest flag makes it run once and stops movement.
 */
using UnityEngine;

public class Rrojectile : MonoBehaviour {

    public float lifeTime = 2.5f;
    public float start_speed_rocket;
    [HideInInspector]
    public int id_car_launched;
    [HideInInspector]
    public Transform target;

    public GameObject rocket_mesh;
    public GameObject Explosion;
    public GameObject trail;
    Vector3 dir;
    bool dest;

    public AudioClip clip_explode;
    AudioSource my_audio;

    void Awake () {
        my_audio = GetComponent<AudioSource>();
        // Invoke calls the private Destroy method below by name, so the rocket explodes after
        // lifeTime even if it hits nothing.
        Invoke("Destroy", lifeTime);
        // The ray direction is taken again each step as the rocket turns, so collisions are
        // tested along its heading.
        dir = transform.TransformDirection(Vector3.forward);
    }

    void FixedUpdate()
    {
        if (!dest)
        {
            // Speed is 30 units per second plus a quarter of start_speed_rocket; a value of 40
            // gives 40 units per second.
            transform.Translate(Vector3.forward * (Time.fixedDeltaTime * (30f + (start_speed_rocket / 4f))));

            #region rotating to target
            if (target != null)
            {
                Vector3 localTarget = transform.InverseTransformPoint(target.position);
                // Turns a fixed one degree per axis each physics step, by the sign of the target's
                // position in the rocket's local space.
                if (localTarget.x > 0f) transform.Rotate(0, 1, 0);
                else transform.Rotate(0, -1, 0);

                if (localTarget.y > -0.5f) transform.Rotate(-1, 0, 0);
                else transform.Rotate(1, 0, 0);
            }
            #endregion

            #region checking collisions
            RaycastHit hit;
            dir = transform.TransformDirection(Vector3.forward);
            if (Physics.Raycast(transform.position, dir, out hit, 2f))
            {
                transform.position = hit.point;
                Destroy();
                if (hit.transform.GetComponent<Rigidbody>() != null)
                {
                    Rigidbody hit_rigidbody = hit.transform.GetComponent<Rigidbody>();
                    // dir has unit length, so the push equals the hit body's mass squared; a mass
                    // of 1000 gives 1,000,000. A hit tagged car also takes 10 damage and records
                    // the launcher's id.
                    hit_rigidbody.AddForceAtPosition(dir * (hit_rigidbody.mass * hit_rigidbody.mass), hit.point);
                    if (hit.collider.tag == "car")
                    {
                        hit.transform.SendMessage("ApplyDamage", 10);
                        hit.transform.GetComponent<weaponry>().id_car_clash = id_car_launched;
                    }
                }
            }
            #endregion
        }
    }

    void Destroy()
    {
        if (dest) return;
        dest = true;
        rocket_mesh.SetActive(false);
        trail.SetActive(false);
        Explosion.SetActive(true);
        my_audio.clip = clip_explode;
        my_audio.Play();
        Destroy(gameObject, 1f);
    }
}
