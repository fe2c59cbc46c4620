/*
 * On interaction, the door plays its opening animation once and, after timeTillLightEvent seconds,
 * raises OnDoorOpenEnd. Room lights and room enemies are subscribed in Start, and the player's
 * light is subscribed when the door opens.
 */
using System;
using UnityEngine;

public class Door : MonoBehaviour , IInteractable
{
    bool doorOpen;
    [SerializeField]
    float timeTillLightEvent;
    [SerializeField]
    RoomLight[] lights;
    [SerializeField]
    Master_Enemy_StateMachine[] roomEnemies;
    GameObject playerLight;
    GameObject player;
    public void Interact(GameObject player)
    {
        OpenDoor(player);

    }

    public event EventHandler<EventArgs_OnDoorOpen> OnDoorOpenEnd;
    public class EventArgs_OnDoorOpen : EventArgs
    {
        public int cost;
        public GameObject playerLight;
        public GameObject player;
    }
    private void Start()
    {

        foreach (var item in lights)
        {
            this.OnDoorOpenEnd += item.OnDoorOpenFinished;
        }
        foreach(var item in roomEnemies)
        {
            this.OnDoorOpenEnd += item.ActivateEnemy;
        }
    }
    public void OpenDoor(GameObject player)
    {
        // Later calls return here, so the player light is not subscribed again and no second event
        // is scheduled.
        if (doorOpen)
            return;
        doorOpen = true;
        GetComponent<Animator>().SetTrigger("Open");
        playerLight = player.GetComponent<Ref_PlayerOtherPrefabs>().light;
        this.player = player;
        this.OnDoorOpenEnd += playerLight.GetComponent<Light_Intensity_Control>().OnDoorOpenEnd;
        Invoke("TriggerDoorEnd", timeTillLightEvent);
    }
    

    private void TriggerDoorEnd()
    {
        EventArgs_OnDoorOpen eventArgs_OnDoorOpen = new EventArgs_OnDoorOpen();
        // The cost equals the light count. For example, 3 room lights take 3 from the player's
        // light intensity.
        eventArgs_OnDoorOpen.cost = lights.Length;
        eventArgs_OnDoorOpen.playerLight = playerLight;
        eventArgs_OnDoorOpen.player = player;
        OnDoorOpenEnd?.Invoke(this,eventArgs_OnDoorOpen);
    }
}
