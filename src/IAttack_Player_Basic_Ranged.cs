/*
 * The player's ranged attack, built on IAttack_Basic_Ranged. Init must run after spawning. It
 * stores the fire point, finds the input, controller and CharacterController on the parents, and
 * subscribes to left clicks and to the controller's blocking start and end events. Those events
 * switch between the follow and aiming cameras. OnDestroy removes the subscriptions and restores
 * the follow camera.
 */
using UnityEngine;

public class IAttack_Player_Basic_Ranged : IAttack_Basic_Ranged, IAttack
{
    private CharacterController groundDetector;
    private Player_Controller playerController;
    private Player_Input input;
    private GameObject followCamera;
    private GameObject aimingCamera;

    public override void Init(GameObject firePoint)
    {
        this.firePoint = firePoint.transform;
        input = GetComponentInParent<Player_Input>();
        groundDetector = GetComponentInParent<CharacterController>();
        playerController = GetComponentInParent<Player_Controller>();

        followCamera = Camera_Ref.Follow_Camera;
        aimingCamera = Camera_Ref.Aiming_Camera;

        // If right mouse is already held when the attack is created, as during a weapon swap,
        // aiming starts at once instead of waiting for the next blocking event.
        if(input.mouseRightButtonDown)
        {
            followCamera.SetActive(false);
            aimingCamera.SetActive(true);
        }
        input.OnLeftClickDown += new System.EventHandler(OnLeftMouseClick);
        playerController.OnStartBlocking += new System.EventHandler(OnStartAiming);
        playerController.OnEndBlocking += new System.EventHandler(OnEndAiming);
    }

    private void OnDestroy() {
        // Removing with a fresh delegate works because delegate equality compares the target and
        // the method.
        input.OnLeftClickDown -= new System.EventHandler(OnLeftMouseClick);
        playerController.OnStartBlocking -= new System.EventHandler(OnStartAiming);
        playerController.OnEndBlocking -= new System.EventHandler(OnEndAiming);

        followCamera.SetActive(true);
        aimingCamera.SetActive(false);
    }

    public override void Attack()
    {
        playerController.MovementMode_Strafing();
    }

    void OnLeftMouseClick(object sender,System.EventArgs e){
        // Shots are only started while grounded and in PRECISION movement mode.
        if(groundDetector.isGrounded && playerController.movementMode == Player_Controller.MovementMode.PRECISION)
        {
            StartAttack();
        }      
    }

    protected override void LaunchProjectile()
    {
        GameObject GO = Instantiate(projectile, firePoint.position, Quaternion.identity);
        // The projectile is launched along the fire point's forward axis and destroyed after
        // lifeTime seconds, whatever it hits.
        GO.GetComponent<IProjectile>().SetUp(firePoint.forward);
        Destroy(GO, lifeTime);     
    }
    void OnStartAiming(object sender, System.EventArgs e)
    {
       followCamera.SetActive(false);
       aimingCamera.SetActive(true);
    }

    void OnEndAiming(object sender, System.EventArgs e)
    {
       followCamera.SetActive(true);
       aimingCamera.SetActive(false);
    }
}
