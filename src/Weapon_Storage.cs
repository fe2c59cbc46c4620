/*
 * StoreWeapon parents this weapon to the transform registered in Smart_Locations for
 * storedLocation. It then applies the configured local offset and rotation and disables the listed
 * behaviours; TurnOnBehaviors enables them again.
 */
using UnityEngine;

public class Weapon_Storage : MonoBehaviour
{
    public Vector3 offsetOnBodyLocation;
    public Vector3 offsetOnBodyRotations;

    [SerializeField] Smart_Locations.BodyLocations storedLocation;

    [SerializeField] MonoBehaviour[] behaviorsToDisable;

    public void StoreWeapon(Smart_Locations locations)
    {
        // Throws KeyNotFoundException if Smart_Locations has no entry for storedLocation.
        Transform newOreantation = locations.bodyLocations[storedLocation];
        gameObject.transform.position = newOreantation.position;
        gameObject.transform.parent = newOreantation;
        gameObject.transform.localPosition = offsetOnBodyLocation;
        transform.localRotation = Quaternion.Euler(offsetOnBodyRotations);
        TurnOffBehaviors();
    }

    public void TurnOnBehaviors()
     {
         foreach (var item in behaviorsToDisable)
         {
             item.enabled = true;
         }
     }

    public void TurnOffBehaviors()
    {
        foreach (var item in behaviorsToDisable)
        {
            item.enabled = false;
        }
    }


}
