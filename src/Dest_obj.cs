/*
 * Removes its object after timer_dest seconds: destroys it when dest is true, otherwise
 * deactivates it on each enable, so the delay repeats whenever it is re-enabled.
 */
using UnityEngine;
using System.Collections;

public class Dest_obj : MonoBehaviour
{
 public   float timer_dest = 1;
    public bool dest=true;
	void Start ()
    {
        if (dest) { Destroy(this.gameObject, timer_dest); }
    }

   void OnEnable()
    {
        if (dest == false)
        {
            StartCoroutine(on_disable_obj());
        }
    }

    IEnumerator on_disable_obj()
    {
        yield return new WaitForSeconds(timer_dest);
        this.gameObject.SetActive(false);
    }
}
