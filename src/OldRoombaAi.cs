/*
 * Chases the player on the ground plane while the player is within 10 units and 60 degrees of its
 * facing; otherwise it starts reClean, which waits a second and then shifts the object along its
 * local x axis.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class OldRoombaAi : MonoBehaviour
{

    public Transform player;
    public int speed;
    public float aiSpeed;
    private float timeTest;

    void Start()
    {
        speed = 2;
        aiSpeed = 0.05f;
        timeTest = 3;
    }

	void Update()
	{
       
        Vector3 targetDirection = player.position - transform.position;  
        float interval = Vector3.Angle(targetDirection, transform.forward);

        // The step scales with distance: 5 units away at speed 2 gives 10 units per second,
        // slowing as it closes in.
        if (targetDirection.magnitude < 10 && interval < 60)
        {
            targetDirection.y = 0;
            transform.Translate(targetDirection.x * Time.deltaTime * speed, 0, targetDirection.z * Time.deltaTime * speed, Space.World); 
        }


        else
        {
            StartCoroutine("reClean");
        }
      }

    IEnumerator reClean()
    {
        this.transform.Translate(0, 0, 0);
        yield return new WaitForSeconds(1);
        this.transform.Translate(aiSpeed, 0, 0);
        
    }
}
