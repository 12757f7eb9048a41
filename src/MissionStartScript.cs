/*
 * Reacts when an object tagged "Vehicle" enters this trigger, acting on the mission number held by
 * CustomGameManager. Missions 0 and 4 move this object onto the object tagged "Parent", attach it
 * there, switch off its SphereCollider and bl_MiniMapItem, then activate that mission's end
 * object. Mission 7 starts three Girls walking, and Update then draws them toward this object.
 * Other mission numbers only print or do nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MissionStartScript : MonoBehaviour
{

    public GameObject Girls;
    /// <summary>
    /// Set only by the mission 7 branch, and gates the movement in Update.
    /// </summary>
    bool SitGirls;

	
	void Start ()
    {
        SitGirls = false;
    }
	
	
	void Update ()
    {
		if(SitGirls)
        {
            // Closes at most 0.1 units per frame, so a 3-unit gap takes 30 frames.
            Girls.transform.position = Vector3.MoveTowards(Girls.transform.position, transform.position, 0.1f);
        }
	}

    /// <summary>
    /// Unity runs an IEnumerator trigger handler as a coroutine, so the waits below pause only this
    /// handler.
    /// </summary>
    IEnumerator OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Vehicle"))
        {
            switch (CustomGameManager.currentMissionNumber)
            {
                case 4:
                    CustomGameManager.Instance.ShowHidePanel.SetActive(true);
                    // Moving first and then parenting keeps the object at Parent's position while
                    // it follows Parent.
                    gameObject.transform.position = GameObject.FindGameObjectWithTag("Parent").transform.position;
                    gameObject.transform.parent = GameObject.FindGameObjectWithTag("Parent").transform;
                    gameObject.GetComponent<SphereCollider>().enabled = false;
                    gameObject.GetComponent<bl_MiniMapItem>().enabled = false;
                    // A zero-second wait still yields, so the end object turns on in a later
                    // frame.
                    yield return new WaitForSeconds(0);
                    // Indexed by mission number, so MissionEndObject needs an entry at index 4
                    // here and at index 0 in case 0.
                    CustomGameManager.Instance.MissionEndObject[CustomGameManager.currentMissionNumber].SetActive(true);
                    break;

                case 6:
                    print("Do Noting");
                    break;

                case 0:
                    gameObject.transform.position = GameObject.FindGameObjectWithTag("Parent").transform.position;
                    gameObject.transform.parent = GameObject.FindGameObjectWithTag("Parent").transform;
                    gameObject.GetComponent<SphereCollider>().enabled = false;
                    gameObject.GetComponent<bl_MiniMapItem>().enabled = false;
                    yield return new WaitForSeconds(0);
                    print("THIS MISSION IS EXECUTING");
                    CustomGameManager.Instance.MissionEndObject[CustomGameManager.currentMissionNumber].SetActive(true);
                    break;

                case 7:
                    // Requires Girls to have at least three children, each with an Animator.
                    Girls.transform.GetChild(0).GetComponent<Animator>().Play("Walk");
                    Girls.transform.GetChild(1).GetComponent<Animator>().Play("Walk");
                    Girls.transform.GetChild(2).GetComponent<Animator>().Play("Walk");
                    SitGirls = true;

                    // Activated before the wait, unlike cases 0 and 4.
                    CustomGameManager.Instance.MissionEndObject[CustomGameManager.currentMissionNumber].SetActive(true);
                    yield return new WaitForSeconds(2f);
                    CustomGameManager.Instance.ShowHidePanel.SetActive(true);
                    gameObject.transform.position = GameObject.FindGameObjectWithTag("Parent").transform.position;
                    gameObject.transform.parent = GameObject.FindGameObjectWithTag("Parent").transform;
                    // Update stops once the object is inactive, so the Girls stop moving here, and
                    // the lines below still run in this step.
                    gameObject.SetActive(false);
                    gameObject.GetComponent<SphereCollider>().enabled = false;
                    gameObject.GetComponent<bl_MiniMapItem>().enabled = false;
                    print("Mission 3 is Executing");
                    break;

                case 2:
                    print("Do Noting");
                    break;

                case 1:
                    print("Do Noting");
                    break;

                case 3:
                    print("Do Noting");
                    break;

                case 5:
                    print("Do Noting");
                    break;
            }
        }
    }
}
