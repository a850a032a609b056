/*
 * Drives an AI ball that chases the nearest tagged object, absorbs what it hits once its power is
 * high enough, and publishes its score through the static AiScore1. Start gathers candidates from
 * the children of SmallObjects and parentObj. FixedUpdate steers the rigidbody toward the target
 * and turns the ball to face it. OnCollisionEnter applies tag and power thresholds before passing
 * objects to DestroyFun, which hides them. Meeting the Player is settled through GamePlayScript:
 * the weaker side is reset and a message shows for 1.5 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Vehicles.Ball;

public class SimpleAi1 : MonoBehaviour
{

    private List<GameObject> Flowers = new List<GameObject>();
    private List<GameObject> AllObjects = new List<GameObject>();
    private bool blinking = true;
    private bool isreached;
    public float speed;
    /// <summary>
    /// Static, so every instance shares it and other code can read it without an instance. Each
    /// instance's Start resets it to 0, and DestroyFun stores the truncated points in it.
    /// </summary>
    public static float AiScore1;
    private Vector3 move;
    public Transform target;
    /// <summary>
    /// Starts at 1 and is compared with Ball.ballpower on Player contact; a tie counts as a loss
    /// for this ball.
    /// </summary>
    private float ballpower;

    private Rigidbody m_Rigidbody;
    public Text playerpointsText, AiballPower;
    private float PlayerPoints;
    public GameObject parentObj, SmallObjects;

    bool inActive;

    public GameObject BlastParticles;

    Transform oldTarget;
    bool find;
    /// <summary>
    /// hidekillText clears this 1.5 seconds after each message.
    /// </summary>
    public Text killText;
    void Start()
    {
        PlayerPoints = AiScore1 = 0;
        inActive = false;
        int SmallObjects_childcount = SmallObjects.transform.childCount;
        Debug.LogWarning("Childs : " + SmallObjects_childcount);
        for (int i = 0; i < SmallObjects_childcount; i++)
        {
            Flowers.Add(SmallObjects.transform.GetChild(i).gameObject);
        }
        int ParentObj_childcount = parentObj.transform.childCount;
        for (int i = 0; i < ParentObj_childcount; i++)
        {
            AllObjects.Add(parentObj.transform.GetChild(i).gameObject);
        }
        isreached = false;
        ballpower = 1f;
        m_Rigidbody = GetComponent<Rigidbody>();
        target = GetClosestEnemy(Flowers);
        oldTarget = target;
        if (target == oldTarget)
        {
            target = GetClosestEnemy(Flowers);
        }
        find = false;

    }
    void FixedUpdate()
    {
        if (target != null && target.gameObject.tag != "Untagged")
        {
            var m_Direction = (target.transform.position - transform.position).normalized;
            m_Rigidbody.velocity = m_Direction * speed;
            // Turns the ball to face the target with world up kept upright; velocity is set
            // separately, so facing does not affect movement.
            transform.LookAt(target, Vector3.up);
        }
        else
        {
            if (!find)
            {
                target = GetClosestEnemy(Flowers);
                if (target == null)
                {
                    target = GetClosestEnemy(AllObjects);
                }
                find = true;
            }
            else
            {
                target = GetClosestEnemy(Flowers);
                if (target == null)
                {
                    target = GetClosestEnemy(AllObjects);
                }
            }

        }

    }
    /// <summary>
    /// Returns the nearest entry not tagged "Untagged" by squared distance, or null if there is
    /// none; destroyed objects compare equal to null and are skipped. Finding a candidate also
    /// clears find.
    /// </summary>
    Transform GetClosestEnemy(List<GameObject> enemies)
    {
        Transform bestTarget = null;
        float closestDistanceSqr = Mathf.Infinity;
        Vector3 currentPosition = transform.position;

        foreach (GameObject potentialTarget in enemies)
        {
            if (potentialTarget.gameObject != null)
            {
                Vector3 directionToTarget = potentialTarget.transform.position - currentPosition;
                float dSqrToTarget = directionToTarget.sqrMagnitude;
                if (dSqrToTarget < closestDistanceSqr && potentialTarget.gameObject.tag != "Untagged")
                {
                    if (potentialTarget.gameObject.tag == "Untagged")
                    {
                        GetClosestEnemy(Flowers);
                        print("Untaggeddddd");
                    }
                    else
                    {
                        closestDistanceSqr = dSqrToTarget;
                        bestTarget = potentialTarget.transform;
                        find = false;
                    }
                }
            }

        }

        return bestTarget;
    }
    /// <summary>
    /// Grows the ball, scores the hit, then hides g. g stays in AllObjects, but its "Untagged" tag
    /// keeps GetClosestEnemy from choosing it.
    /// </summary>
    void DestroyFun(GameObject g, float scaleVal)
    {
        Flowers.Remove(g.gameObject);
        m_Rigidbody.mass += scaleVal;
        Destroy(g.GetComponent<Rigidbody>());
        if (g.gameObject.tag == "small_buildings" || g.gameObject.tag == "medium_building" || g.gameObject.tag == "large_buildings")
        {
            // Points build up as floats but are shown and stored truncated: one small object adds
            // 1.08 and displays as 1, and a small building adds 10.14.
            PlayerPoints += scaleVal + 10;
            playerpointsText.text = "" + (int)PlayerPoints;
            AiScore1 = (int)PlayerPoints;
        }
        else
        {
            PlayerPoints += scaleVal + 1;
            playerpointsText.text = "" + (int)PlayerPoints;
            AiScore1 = (int)PlayerPoints;
        }
        g.gameObject.tag = "Untagged";
        g.gameObject.GetComponent<Collider>().enabled = false;
        g.transform.parent = null;
        transform.localScale = new Vector3(transform.localScale.x + scaleVal, transform.localScale.y + scaleVal, transform.localScale.z + scaleVal);
        // Hiding g instead of parenting it means the ball carries no absorbed children.
        g.SetActive(false);

    }


    void DestroyBall()
    {
        int total = Ball.SelectedBall.transform.childCount;
        Debug.LogError("Caught : " + total);
        for (int i = total - 1; i >= 0; i--)
        {
            Ball.SelectedBall.transform.GetChild(i).gameObject.AddComponent<Rigidbody>();
            Ball.SelectedBall.transform.GetChild(i).gameObject.GetComponent<Collider>().enabled = true;
            Ball.SelectedBall.transform.GetChild(i).transform.parent = null;

        }

    }
    /// <summary>
    /// Places a BlastParticles instance at the ball and starts ReLife.
    /// </summary>
    void DestroyAiBall()
    {
        int total = this.transform.childCount;
        print("Total Childs : " + total);
        GameObject breakInstance = Instantiate(BlastParticles, this.transform.position, Quaternion.identity);
        blinking = true;
        StartCoroutine(ReLife(breakInstance));

    }

    /// <summary>
    /// Toggles the mesh renderer every 0.25 seconds while blinking stays set.
    /// </summary>
    IEnumerator Blink()
    {
        MeshRenderer _myRend = GetComponent<MeshRenderer>();
        bool _myState = true;
        while (blinking)
        {
            _myState = !_myState;
            _myRend.enabled = _myState;
            yield return new WaitForSeconds(0.25f);
        }
    }

    /// <summary>
    /// Holds the ball for six seconds: speed 0 makes FixedUpdate write zero velocity, and the
    /// particles go after one second. Afterwards speed is set to 6 whatever it was before. The
    /// behaviour stays enabled, so only inActive blocks collisions.
    /// </summary>
    IEnumerator ReLife(GameObject blastparti)
    {
        inActive = true;
        speed = 0;
        yield return new WaitForSeconds(1);
        Destroy(blastparti.gameObject);
        yield return new WaitForSeconds(5);
        blinking = false;
        speed = 6;
        inActive = false;
    }

    /// <summary>
    /// Handles the Player first, then tag thresholds: smallobjects and item2 need no minimum, car
    /// needs 2.3, small_buildings 8, medium_building 11, large_buildings 20. At 0.07 per small
    /// object, 18 pickups give 2.26 and 19 give 2.33, which unlocks cars.
    /// </summary>
    private void OnCollisionEnter(Collision other)
    {
        if (!inActive)
        {
            if (other.gameObject.tag == "Player")
            {
                // Only a strictly stronger player destroys this ball; on a tie or a weaker player,
                // the player is reset instead.
                if (Ball.ballpower > ballpower)
                {
                    DestroyAiBall();
                    // ResetPos1 is called on the first GamePlayScript found in the scene.
                    FindObjectOfType<GamePlayScript>().ResetPos1();
                    killText.text = "你刚刚击败了 " + GamePlayScript.firstname;
                    StartCoroutine(hidekillText());
                }
                else
                {
                    killText.text = "你刚刚被击败了 " + GamePlayScript.firstname;
                    StartCoroutine(hidekillText());
                    FindObjectOfType<GamePlayScript>().ResetPlayerPosition();
                }
            }
            if (other.gameObject.tag == "smallobjects" || other.gameObject.tag == "item2")
            {
                DestroyFun(other.gameObject, 0.08f);
                ballpower += 0.07f;
                // This runs after DestroyFun, so the object just absorbed is already excluded from
                // the search.
                target = GetClosestEnemy(Flowers);

            }

            if (ballpower >= 2.3f)
            {
                if (other.gameObject.tag == "car")
                {
                    DestroyFun(other.gameObject, 0.1f);
                    ballpower += 0.04f;
                    target = GetClosestEnemy(AllObjects);
                }
            }
            if (other.gameObject.tag == "small_buildings" && ballpower >= 8f)
            {
                target = GetClosestEnemy(AllObjects);
                DestroyFun(other.gameObject, 0.14f);
                ballpower += 0.08f;
            }
            if (other.gameObject.tag == "medium_building" && ballpower >= 11f)
            {
                target = GetClosestEnemy(AllObjects);
                DestroyFun(other.gameObject, 0.16f);
                ballpower += 0.07f;
            }
            if (ballpower >= 20f && other.gameObject.tag == "large_buildings")
            {
                target = GetClosestEnemy(AllObjects);
                DestroyFun(other.gameObject, 0.13f);
                ballpower += 0.07f;
            }
            // Shows the raw float power after every collision while active.
            AiballPower.text = "" + ballpower;
        }

    }

    /// <summary>
    /// Waits 1.5 seconds, then empties killText.
    /// </summary>
    IEnumerator hidekillText()
    {
        yield return new WaitForSeconds(1.5f);
        killText.text = string.Empty;
    }
}
