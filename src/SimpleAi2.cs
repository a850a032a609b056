/*
 * Steers a computer-controlled ball toward the nearest collectable object and absorbs what it
 * hits, growing its mass, scale, score and power. Start fills two candidate lists from the
 * children of SmallObjects and parentObj. FixedUpdate drives the Rigidbody toward target and asks
 * GetClosestEnemy for a new one once the target is retagged. OnCollisionEnter gates absorption by
 * tag and ballpower and hands objects to DestroyFun. Losing to the player starts ReLife's
 * six-second pause.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Vehicles.Ball;
using System.Collections;
public class SimpleAi2 : MonoBehaviour
{
    private List<GameObject> Flowers = new List<GameObject>();
    /// <summary>
    /// Absorbed entries stay in this list and are skipped by their "Untagged" tag instead.
    /// </summary>
    private List<GameObject> AllObjects = new List<GameObject>();
    bool blinking = true;

    bool isreached;
    public float speed;
    Vector3 move;

    public Transform target;
    /// <summary>
    /// Starts at 1. It gates which tags OnCollisionEnter may absorb and is compared with
    /// Ball.ballpower on contact with the player.
    /// </summary>
    float ballpower;
    Rigidbody m_Rigidbody;
    public Text playerpointsText, AiballPower;
    float PlayerPoints;
    public static float Aiscore2;
    public GameObject parentObj, SmallObjects;
    /// <summary>
    /// While true, OnCollisionEnter ignores every collision.
    /// </summary>
    bool inActive;
    public GameObject BlastParticles;
    Transform oldTarget;
    bool find;
    public Text killText;
    void Start()
    {
        PlayerPoints = Aiscore2 = 0;
        inActive = false;
        int childs, parentChilds;
        childs = SmallObjects.transform.childCount;
        for (int i = 0; i < childs; i++)
        {
            Flowers.Add(SmallObjects.transform.GetChild(i).gameObject);
        }
        parentChilds = parentObj.transform.childCount;
        for (int i = 0; i < parentChilds; i++)
        {
            AllObjects.Add(parentObj.transform.GetChild(i).gameObject);
        }
        isreached = false;
        ballpower = 1;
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
        // DestroyFun retags absorbed objects "Untagged", which sends control to the retarget
        // branch on the next step.
        if (target != null && target.gameObject.tag != "Untagged")
        {
            Vector3 dir = (target.transform.position - transform.position).normalized;
            m_Rigidbody.velocity = dir * speed;
            transform.LookAt(target, Vector3.up);
        }
        else
        {
            // Both branches retarget alike: the nearest tagged flower, else the nearest tagged
            // object in AllObjects. A null result is retried on the next step.
            if (find == false)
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
    /// Returns the nearest entry not tagged "Untagged", or null if there is none. Squared distances
    /// keep the same order as true ones without a square root, e.g. 9 &lt; 16 for distances 3 and
    /// 4.
    /// </summary>
    Transform GetClosestEnemy(List<GameObject> enemies)
    {

        Transform tMin = null;
        float minDist = Mathf.Infinity;
        Vector3 currentPos = transform.position;
        foreach (GameObject t in enemies)
        {
            if (t.gameObject != null)
            {
                float dist = (t.transform.position - currentPos).sqrMagnitude;
                if (dist < minDist && t.gameObject.tag != "Untagged")
                {
                    minDist = dist;
                    tMin = t.transform;
                    find = false;
                }
            }
        }
        return tMin;
    }

    /// <summary>
    /// Buildings add scaleVal + 10 points and anything else adds scaleVal + 1, so the tag test must
    /// come before the retag below. A small object at 0.08 gives 1.08, displayed as "1" because the
    /// text and Aiscore2 truncate while PlayerPoints keeps the fraction.
    /// </summary>
    void DestroyFun(GameObject g, float scaleVal)
    {
        Flowers.Remove(g.gameObject);
        m_Rigidbody.mass += scaleVal;
        Destroy(g.GetComponent<Rigidbody>());
        if (g.gameObject.tag == "small_buildings" || g.gameObject.tag == "medium_building"
                      || g.gameObject.tag == "large_buildings")
        {
            PlayerPoints += scaleVal + 10;
            playerpointsText.text = string.Empty + (int)PlayerPoints;
            Aiscore2 = (int)PlayerPoints;
        }
        else
        {
            PlayerPoints += scaleVal + 1;
            playerpointsText.text = string.Empty + (int)PlayerPoints;
            Aiscore2 = (int)PlayerPoints;
        }
        
        g.gameObject.tag = "Untagged";
        g.gameObject.GetComponent<Collider>().enabled = false;
        g.transform.parent = null;
        // Each axis grows by scaleVal, so ten small objects add 0.8.
        this.transform.localScale = new Vector3(this.transform.localScale.x
            + scaleVal, this.transform.localScale.y + scaleVal, this.transform.localScale.z + scaleVal);
        g.SetActive(false);

    }

    void DestroyBall()
    {
        int childs = Ball.SelectedBall.transform.childCount;

        Debug.LogError("Caught : " + childs);

        // Runs backwards because detaching a child shifts the indices of later ones.
        for (int i = childs - 1; i >= 0; i--)
        {
            Ball.SelectedBall.transform.GetChild(i).gameObject.AddComponent<Rigidbody>();
            Ball.SelectedBall.transform.GetChild(i).gameObject.GetComponent<Collider>().enabled = true;
            Ball.SelectedBall.transform.GetChild(i).transform.parent = null;
        }
    }
    void DestroyAiBall()
    {

        int childs = transform.childCount;

        print("Total Childs : " + childs);
        GameObject blastparti = Instantiate(BlastParticles, transform.position, Quaternion.identity);
        blinking = true;
        StartCoroutine(ReLife(blastparti));
    }
    /// <summary>
    /// Toggles the MeshRenderer every 0.25 seconds while blinking stays true.
    /// </summary>
    IEnumerator Blink()
    {
        MeshRenderer _myRend = this.GetComponent<MeshRenderer>();
        bool _myState = true;
        while (blinking)
        {
            _myState = !_myState;
            _myRend.enabled = _myState;
            yield return new WaitForSeconds(0.25f);
        }
    }
    /// <summary>
    /// Collisions are ignored and speed drops to 0 at once. The blast object goes after 1 second,
    /// and 5 seconds later speed is set to 6 and collisions count again.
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
    IEnumerator hidekillText()
    {
        yield return new WaitForSeconds(1);
        killText.text = string.Empty;
    }
    /// <summary>
    /// Tags are exclusive and DestroyFun retags the object, so one contact absorbs at most one
    /// object.
    /// </summary>
    void OnCollisionEnter(Collision other)
    {

        if (inActive == false)
        {

            if (other.gameObject.tag == "Player")
            {
                // Strictly greater, so at equal power the AI wins and the player is reset.
                if (Ball.ballpower > ballpower)
                {
                    
                    DestroyAiBall();
                    FindObjectOfType<GamePlayScript>().ResetPos2();
                    killText.text = "你刚刚击败了 " +
                        GamePlayScript.secondname;
                    StartCoroutine(hidekillText());
                }
                else
                {
                    killText.text = "你刚刚被击败了 " +
                        GamePlayScript.secondname;
                    StartCoroutine(hidekillText());
                    FindObjectOfType<GamePlayScript>().ResetPlayerPosition();
                }
            }

            if (other.gameObject.tag == "smallobjects" || other.gameObject.tag == "item2")
            {
                DestroyFun(other.gameObject, 0.08f);
                ballpower += 0.07f;
                target = GetClosestEnemy(Flowers);
            }
            // Starting at 1 with 0.07 per small object, 19 small objects give 2.33, enough for
            // cars.
            if (ballpower >= 2.3f)
            {
                if (other.gameObject.tag == "car")
                {
                    DestroyFun(other.gameObject, 0.1f);
                    ballpower += 0.04f;
                    target = GetClosestEnemy(AllObjects);
                }
            }
            if (ballpower >= 8)
            {
                if (other.gameObject.tag == "small_buildings")
                {
                    // This search runs before DestroyFun retags the building, so it may pick the
                    // building itself; FixedUpdate then searches again.
                    target = GetClosestEnemy(AllObjects);
                    DestroyFun(other.gameObject, 0.14f);
                    ballpower += 0.08f;
                }
            }
            if (other.gameObject.tag == "medium_building" && ballpower >= 11)
            {
                target = GetClosestEnemy(AllObjects);
                DestroyFun(other.gameObject, 0.16f);
                ballpower += 0.07f;
            }
            if (ballpower >= 20)
            {
                if (other.gameObject.tag == "large_buildings")
                {
                    target = GetClosestEnemy(AllObjects);
                    DestroyFun(other.gameObject, 0.13f);
                    ballpower += 0.07f;
                }
            }
            // Shown as the raw float, unlike the truncated score.
            AiballPower.text = string.Empty + ballpower;
        }
    }



}
