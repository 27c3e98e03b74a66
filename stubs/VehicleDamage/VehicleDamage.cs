// Plain stand-in of the outside visual mesh-damage script (not the original): nothing is drawn here,
// so there is no mesh to dent or repair.
using UnityEngine;

public class VehicleDamage : MonoBehaviour
{
    public void Repair() { }
}
