/*
 * Keeps two weapons on the player: one equipped and one stored. It swaps them when Player_Input
 * raises its X key event. Start builds both from the shared attack dictionary: the first weapon
 * goes into the equipped slot and gets a live attack component, and the second goes into the
 * stored slot. A swap runs as a coroutine. It tears down the current attack, waits half the swap
 * delay, exchanges the two weapon objects and their attack IDs, and moves the new weapon onto its
 * body location. It then waits the other half and spawns the new attack. The swappingWeapons flag
 * rejects further swaps until the coroutine reaches its last step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Attack_Loadout : MonoBehaviour
{
    private GameObject equipedWeapon;
    /// <summary>
    /// The spawned object that carries the current IAttack component. It is destroyed on every swap
    /// and replaced by the result of SpawnIAttack.
    /// </summary>
    private GameObject equipedIAttackHolder;
    private PlayerAttack equipedAttackID;
    private GameObject storedWeapon;
    private PlayerAttack storedWeaponAttackID;
    private GameObject storediAttackHolder;
    /// <summary>
    /// Total swap time in seconds, split into two equal waits. For example, 0.6 gives 0.3 s before
    /// and 0.3 s after the weapons trade places.
    /// </summary>
    [SerializeField] private float swapDelay;
    private bool swappingWeapons;
    public event System.EventHandler OnWeaponSwap;

    private void Start()
    {
        // Order matters here. The first call fills the empty equipped slot and the second fills
        // the stored slot, so the combo attack starts equipped.
        SetUpWeapon(PlayerAttack.ComboAttack);
        SetUpWeapon(PlayerAttack.CrossbowAttack);

        GetComponent<Player_Input>().OnXKeyDown += new System.EventHandler(OnXKeyDown);
    }

    void OnXKeyDown(object sender, System.EventArgs e)
    {
        // Presses during a swap are ignored, because the flag is cleared only at the end of
        // SwapWeapon.
        if(!swappingWeapons)
        {
            swappingWeapons = true;
            StartCoroutine(SwapWeapon());
        }
    }
    IEnumerator SwapWeapon()
    {
        // Listeners are told of the swap before anything is torn down.
        OnWeaponSwap?.Invoke(this, System.EventArgs.Empty);
        
        //despawn Current Weapon
        DespawnIAttack(GetComponent<Player_Controller>());
        yield return new WaitForSeconds(swapDelay/2);

        //change hands/Store Weapon Here and change ThingsAbout the PC or Animator
        GameObject newWeapon = storedWeapon;
        PlayerAttack newWeaponAttackID = storedWeaponAttackID;

        storedWeapon = equipedWeapon;
        // Besides moving the weapon into storage, this call records the outgoing attack ID into
        // storedWeaponAttackID, completing the exchange.
        SetPosotionOfStoredWeapon(equipedWeapon, equipedAttackID);

        equipedWeapon = newWeapon;
        equipedAttackID = newWeaponAttackID;

        //equip New weapon
        AttackStruct attackStruct = Attack_SO_HOLDER.instance.KingAttacks.iAttackDictionary[newWeaponAttackID];
        Transform bodyLocation = GetComponent<Smart_Locations>().bodyLocations[attackStruct.bodyLocation];
        SetPositionOfEquipedWeapon(newWeapon, attackStruct, bodyLocation);

        yield return new WaitForSeconds(swapDelay/2);
        newWeapon.GetComponent<Weapon_Storage>().TurnOnBehaviors();
        // SpawnIAttack reads equipedWeapon for its fire point, so it has to run after
        // equipedWeapon was reassigned above.
        equipedIAttackHolder = SpawnIAttack(GetComponent<Player_Controller>(), attackStruct);
        swappingWeapons = false;
    }
    /// <summary>
    /// Fills the first free slot: equipped if empty, otherwise stored. A third weapon only logs a
    /// warning and spawns nothing.
    /// </summary>
    void SetUpWeapon(PlayerAttack attackID)
    {
        AttackStruct attackStruct =Attack_SO_HOLDER.instance.KingAttacks.iAttackDictionary[attackID];
        Transform bodyLocation = GetComponent<Smart_Locations>().bodyLocations[attackStruct.bodyLocation];
        if(equipedWeapon == null)
        {
            //spawn weapon graphic to 
            equipedWeapon = SpawnWeaponGraphic(attackStruct, bodyLocation);
            equipedAttackID = attackID;
            equipedIAttackHolder = SpawnIAttack(GetComponent<Player_Controller>(), attackStruct);
            
        }else if(storedWeapon == null)
        {
            storedWeapon = SpawnWeaponGraphic(attackStruct, bodyLocation);
            SetPosotionOfStoredWeapon(storedWeapon, attackID);
        }
        else
        {
            Debug.LogWarning("More than 2 weapons attempted to be equiped, Not yet implemented");
        }
    }

    /// <summary>
    /// Sends the stored weapon into storage through its Weapon_Storage component, using this
    /// player's body locations, and remembers which attack it belongs to.
    /// </summary>
    void SetPosotionOfStoredWeapon(GameObject go, PlayerAttack attackID)
    {
        storedWeapon.GetComponent<Weapon_Storage>().StoreWeapon(GetComponent<Smart_Locations>());
        
        storedWeaponAttackID = attackID;
    }

    /// <summary>
    /// Instantiates the weapon prefab in the equipped pose. Callers that want it stored move it
    /// into storage afterwards.
    /// </summary>
    GameObject SpawnWeaponGraphic(AttackStruct attackStruct, Transform bodyLocation)
    {
        GameObject WepGraph = Instantiate(attackStruct.weaponGameObject);
        SetPositionOfEquipedWeapon(WepGraph, attackStruct, bodyLocation);
        return WepGraph;
    }
    void SetPositionOfEquipedWeapon(GameObject go, AttackStruct attackStruct, Transform bodyLocation)
    {
        // The final rotation is the bone's rotation followed by the per-attack rotation offset.
        // Parenting then keeps the weapon moving with that bone.
        go.transform.rotation = bodyLocation.rotation * Quaternion.Euler(attackStruct.weaponRotation);
        go.transform.parent = bodyLocation;
        // The position is set after parenting, so weaponPosition is an offset in the bone's local
        // space.
        go.transform.localPosition = attackStruct.weaponPosition;
        
    }

    /// <summary>
    /// Spawns the attack prefab as a child of the player and makes it the controller's current
    /// attack. It then re-wires the controller and animator listeners, sets the rig arms, and
    /// initialises the attack. equipedWeapon must already hold the matching weapon.
    /// </summary>
    GameObject SpawnIAttack(Player_Controller pc, AttackStruct attackStruct)
    {
        GameObject IAttackHolder = Instantiate(attackStruct.iAttackGameObject, transform.position, Quaternion.identity);
        IAttackHolder.transform.parent = transform;
        IAttack IAttack = IAttackHolder.GetComponent<IAttack>();
        pc.currentAttack = IAttack;
        pc.SetAttackListeners();
        GetComponent<Player_Animator>().SetAttackListeners();
        GetComponent<Player_Animator>().SetRigArms(attackStruct.rigArms);
        // The weapon's first child is passed as the fire point.
        IAttack.Init(equipedWeapon.transform.GetChild(0).gameObject);
        return IAttackHolder;
    }

    /// <summary>
    /// Any running attack is cancelled before its listeners go and its holder is destroyed. Nulling
    /// the field lets later checks see that no attack is live.
    /// </summary>
    void DespawnIAttack(Player_Controller pc)
    {
        pc.CancelAttack();
        pc.RemoveAttackListeners();
        pc.RemoveAttackListeners();
        Destroy(equipedIAttackHolder);
        equipedIAttackHolder = null;
    }

    /// <summary>
    /// Toggles between the crossbow and combo attacks, and any other ID falls back to the crossbow.
    /// It rebuilds both the weapon graphic and the attack from scratch rather than using the stored
    /// slot.
    /// </summary>
    void ChangeWeapon(){
        switch (equipedAttackID)
        {
            case PlayerAttack.CrossbowAttack:
                ApplyAttackStructToPlayer(PlayerAttack.ComboAttack);
                equipedAttackID = PlayerAttack.ComboAttack;
                break;
            case PlayerAttack.ComboAttack:
                ApplyAttackStructToPlayer(PlayerAttack.CrossbowAttack);
                equipedAttackID = PlayerAttack.CrossbowAttack;
                break;
            default:
                ApplyAttackStructToPlayer(PlayerAttack.CrossbowAttack);
                equipedAttackID = PlayerAttack.CrossbowAttack;
                break;
        }
        Debug.Log("Changed Attack to: " + equipedAttackID.ToString());
    }

    /// <summary>
    /// Destroys whatever attack holder and weapon are equipped, then spawns fresh ones for
    /// attackID. The weapon is spawned first because SpawnIAttack takes its fire point from
    /// equipedWeapon.
    /// </summary>
    void ApplyAttackStructToPlayer(PlayerAttack attackID)
    {
        Player_Controller playerController = GetComponent<Player_Controller>();

        //clear out old attack
        if (equipedIAttackHolder != null)
        {
            DespawnIAttack(playerController);
            Destroy(equipedIAttackHolder);
        }
        if (equipedWeapon != null)
        {
           Destroy(equipedWeapon);
        }
        AttackStruct attackStruct = Attack_SO_HOLDER.instance.KingAttacks.iAttackDictionary[attackID];
        Transform bodyLocation = GetComponent<Smart_Locations>().bodyLocations[attackStruct.bodyLocation];
        //load new attack
        equipedWeapon = SpawnWeaponGraphic(attackStruct, bodyLocation);
        equipedIAttackHolder = SpawnIAttack(playerController,attackStruct);
        
    }

    
    
}
