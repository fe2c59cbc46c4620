using System;
using UnityEngine;
using PathCreation;
public class Crown_Path_Follow_And_Return : MonoBehaviour
{
    [SerializeField] float speed = 5.0f;
    [SerializeField] float rotationSpeed = 90.0f; // Speed of rotation in degrees per second



    [SerializeField] PathCreator pathCreator;
    public EndOfPathInstruction endOfPathInstruction;
    float distanceTravelled;
    float rotationAngle = 0.0f;

    public event EventHandler OnEndOfPathReached;

    private void Start()
    {
        if (pathCreator != null) 
        {
            pathCreator.pathUpdated += OnPathChanged;
        }
    }

    private void Update()
    {
        if (pathCreator != null) 
        {

            // Update rotation angle based on time and rotation speed
            rotationAngle += Time.deltaTime * rotationSpeed;



            distanceTravelled += speed * Time.deltaTime;
            transform.position = pathCreator.path.GetPointAtDistance(distanceTravelled, endOfPathInstruction);
            transform.rotation = pathCreator.path.GetRotationAtDistance(distanceTravelled, endOfPathInstruction);


            // Adds a growing spin about the crown's own up axis on top of the path rotation.
            transform.rotation = transform.rotation*Quaternion.AngleAxis(rotationAngle,Vector3.up);
            



            // Fires every frame while within 0.1 of the end, not once.
            if (distanceTravelled >= pathCreator.path.length - .1f) 
            {
                
                OnEndOfPathReached?.Invoke(this, EventArgs.Empty);

            }
             
        }

    }

    void OnPathChanged() 
    {
        // When the path is edited, continues from the nearest point instead of jumping.
        distanceTravelled = pathCreator.path.GetClosestDistanceAlongPath(transform.position);
    }

}
