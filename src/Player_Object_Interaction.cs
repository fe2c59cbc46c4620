/*
 * When the E-key event fires, casts a ray forward up to interactDistance and opens a Door found on
 * the hit object's parent.
 */
using UnityEngine;
using System;
public class Player_Object_Interaction : MonoBehaviour
{
    [SerializeField]
    float interactDistance = 4f;
    void Start()
    {

        GetComponent<Player_Input>().OnEKeyDown += OnInteractKeyDown;
    }

    public void OnInteractKeyDown(object sender, EventArgs e)
    {


        if (Physics.Raycast(this.transform.position, this.transform.forward, out RaycastHit hit, interactDistance))
        {

            // A hit with no parent is skipped.
            if(hit.transform.parent != null && hit.transform.parent.TryGetComponent(out Door door))
            {
                door.Interact(this.gameObject);
            }

        
        }
    }
}
