/*
 * Turns this arrow toward the object tagged "Destination", which is looked up at Start and again
 * on each FindTarget call.
 */
using UnityEngine;

public class CarNaviArrowPointer : MonoBehaviour {

    GameObject target;

    private void Start()
    {
        target = GameObject.FindGameObjectWithTag("Destination");
       
    }


    // Update is called once per frame
    private void Update()
    {
        if (target)
        {
            Vector3 dir = target.transform.position - transform.position;
            // Only the z part of the direction is kept, so the arrow faces world +z or -z: a
            // destination at z 10 and an arrow at z 4 give +z.
            Quaternion rot = Quaternion.LookRotation(new Vector3(
                0f,
                0f,
                dir.z
            ));
            transform.rotation = rot;
        }
    }

    public void FindTarget()
    {
        target = GameObject.FindGameObjectWithTag("Destination");
    }
}
