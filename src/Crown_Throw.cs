/*
 * Registers itself with Player_Input under the configured key. Each press spawns a crown throw
 * effect set to follow this player. When the effect's path-following child reports the end of its
 * path, the whole spawned effect is destroyed.
 */
using UnityEngine;

public class Crown_Throw : MonoBehaviour, IAbility
{
    [SerializeField] GameObject CrownThrowEffect;
    [SerializeField] KeyCode key;

    void Start()
    {
        GetComponent<Player_Input>().SetIAbilityKey(key, this);
    }

    public void OnKeyPressed(object sender, System.EventArgs e)
    {
        GameObject CrownThrow = Instantiate(CrownThrowEffect, transform.position, transform.rotation);
        CrownThrow.GetComponentInChildren<Crown_Path_Follow_And_Return>().OnEndOfPathReached += new System.EventHandler(OnAffectEnded);
        CrownThrow.GetComponent<FollowTarget>().target = this.transform;
    }

    void OnAffectEnded(object sender, System.EventArgs e){        
        // The sender is the path-following child component, so its parent is the root object
        // spawned in OnKeyPressed.
        Destroy(((MonoBehaviour)sender).gameObject.transform.parent.gameObject);
    }
}
