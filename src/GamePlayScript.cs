/*
 * Runs one round of the ball game. Awake applies the sound and player-name settings from
 * PlayerPrefs, draws four opponent names and one spawn from Positions, and starts Counter; after a
 * three-second countdown, Counter calls StartGame, which enables the Ball and SimpleAi controllers
 * and the Indicator arrows. During play, ResetPlayerPosition and ResetPos1 to ResetPos4 put balls
 * back at spawn points, and Escape pauses through Time.timeScale. GameOver stops every controller
 * and shows the end screen. The static instance, flags and names persist across scene loads until
 * the next Awake overwrites them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityStandardAssets.Vehicles.Ball;
using UnityEngine.SceneManagement;

public class GamePlayScript : MonoBehaviour
{
    /// <summary>
    /// Awake draws four indices over the whole array. Draws are independent, so opponents can share
    /// a name.
    /// </summary>
    string[] names = new string[] { "ご变冷的心﹌", "雾漫", "给你最好的我丶", "丶___薄凉少年", "墨小颜", "傻瓜@", "人狗殊途", "零点1°的孤单", "雪落、影碎", "叼花硬汉", "是你说的要走！", "一生的恋情^ō^", "暖光！", "ぅ化骨绵掌", "天生我才必有用/", "今后。知足。", "走枪", "ヾ殇灬痛§", "糜烂づ", "情如曲过" };

    /// <summary>
    /// Spawn points chosen by Random.Range(0, 5), so at least five are needed, and each needs four
    /// children whose positions seat Ball1 to Ball4.
    /// </summary>
    public GameObject[] Positions;


    public GameObject Player,Ball1,Ball2,Ball3,Ball4;
    /// <summary>
    /// Drawn once in Awake and reused by ResetPos1 to ResetPos4, so AI balls return to that same
    /// spawn throughout a round.
    /// </summary>
    int rand;

    public Text counterText;
    public GameObject PlayButton;
    public GameObject PlayScreen;
    public GameObject GameEndScreen;
    /// <summary>
    /// Static, so they survive scene reloads; Awake clears both, and StartGame sets isGameStart.
    /// </summary>
    public static bool isGameStart, isGameComplete;

    public GameObject PausedDialouge;
    public Text PlayerNameText;

    public Text Ai1, Ai2, Ai3, Ai4,Ai1Screen,Ai2Screen,Ai3Screen,Ai4Screen;
    /// <summary>
    /// Static copies of the four drawn opponent names, kept even after this object is gone.
    /// </summary>
    public static string firstname, secondname, thirdname, fourthname;

    public static GamePlayScript instance;
    /// <summary>
    /// Keeps Blink's loop running; DestroyBall sets it to true again.
    /// </summary>
    private bool blinking = true;

    public Button drop;

    public GameObject BlastParticles;

    /// <summary>
    /// Each wait uses scaled time, so pausing with Escape during the countdown holds it until
    /// ResumeClicked. The play screen and controls come on only after all three steps.
    /// </summary>
    IEnumerator Counter()
    {
        counterText.gameObject.SetActive(true);
        counterText.text = "3";
        yield return new WaitForSeconds(1);
        counterText.text = "2";
        yield return new WaitForSeconds(1);
        counterText.text = "1";
        yield return new WaitForSeconds(1);
        counterText.gameObject.SetActive(false);
        PlayScreen.SetActive(true);

        StartGame();
    }
    public void ResetPlayerPosition()
    {
        DestroyBall();
        // Invoke finds resetball by name and waits 0.2 s of scaled time, so the move happens after
        // DestroyBall's deferred Destroy calls have completed.
        Invoke("resetball", 0.2f);
    }
    void resetball()
    {
        // This local rand hides the field, so the player's new spawn is drawn fresh and does not
        // change where ResetPos1 to ResetPos4 send the AI balls. The int upper bound is exclusive,
        // giving 0 to 4.
        int rand = Random.Range(0, 5);
        Player.transform.position = Positions[rand].transform.position;
    }
    IEnumerator Blink()
    {

        MeshRenderer myRend = Ball.SelectedBall.GetComponent<MeshRenderer>();
        bool myState = true;

        // myState starts true, so the first pass hides the mesh; after that it flips every 0.25 s
        // for as long as blinking stays true.
        while (blinking == true)
        {
            myState = !myState;
            myRend.enabled = myState;

            yield return new WaitForSeconds(0.25f);
        }
    }

    public void HomeClicked()
    {
        SceneManager.LoadScene("MainMenu");

        // Loading a scene does not reset Time.timeScale, so it is set back to 1 to undo a pause.
        Time.timeScale = 1;
    }
    public void RestartClicked()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        Time.timeScale = 1;
    }
    private void Update()
    {
        // Escape freezes scaled time, which also stalls this script's Invoke calls and
        // WaitForSeconds waits until ResumeClicked restores 1.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Time.timeScale = 0;
            PausedDialouge.SetActive(true);
        }
       
    }

    public void ResumeClicked()
    {
        Time.timeScale = 1;
        PausedDialouge.SetActive(false);
    }


    private void DestroyBall()

    {
         

        // The count is read once before the loop; the children removed are those of the player's
        // first child.
        int childs = Player.transform.GetChild(0).transform.childCount;

        GameObject bparti = Instantiate(BlastParticles, Player.transform.position, Quaternion.identity);

        blinking = true;
        // ReLife removes the blast object one second later, and the coroutine ends five seconds
        // after that.
        StartCoroutine(ReLife(bparti));

        if (childs > 0)
        {
            for (int i = 0; i < childs; i++)
            {
                print("i :" + i);
                // Destroy only takes effect at the end of the frame, so GetChild(i) still sees
                // every original child while the loop runs.
                Destroy(Player.transform.GetChild(0).transform.GetChild(i).gameObject);
            }
            
        }
        
    }

    
    IEnumerator ReLife(GameObject blastparti)
    
    {
        yield return new WaitForSeconds(1);
        Destroy(blastparti.gameObject);
   

        yield return new WaitForSeconds(5);
    }

    void Awake()
    {
         


        instance = this;

        StartCoroutine(Counter());

        // Counter's waits read the scale as they run, so this restores 1 in case a pause from a
        // previous scene left it at 0.
        Time.timeScale = 1;

        // GetInt returns 0 for a missing key, so sound stays muted until Music is stored as 1.
        if(PlayerPrefs.GetInt("Music")==1)
        {
            AudioListener.volume = 1;
        }
        else
        {
            AudioListener.volume = 0;
        }



        // A missing key also reads as empty, so the first run stores the default name.
        if (PlayerPrefs.GetString("PlayerName") == string.Empty)
        {
            PlayerNameText.text = "Player";
            PlayerPrefs.SetString("PlayerName", "Player");
        }
        else
        {
            PlayerNameText.text = PlayerPrefs.GetString("PlayerName");
        }


        

        isGameStart = isGameComplete = false;

        // Random.Range on ints excludes the upper bound, so with the 20 names the index runs from
        // 0 to 19.
        int randomindex = Random.Range(0, names.Length);
        Ai1.text = names[randomindex];
        Ai1Screen.text= names[randomindex];
        firstname = names[randomindex];

        randomindex = Random.Range(0, names.Length);
        Ai2.text = names[randomindex];
        Ai2Screen.text = names[randomindex];
        secondname = names[randomindex];
         
        randomindex = Random.Range(0, names.Length);
        Ai3.text = names[randomindex];
        Ai3Screen.text = names[randomindex];
        thirdname = names[randomindex];

        randomindex = Random.Range(0, names.Length);
        Ai4.text = names[randomindex];
        Ai4Screen.text = names[randomindex];
        fourthname = names[randomindex];
        

        rand = Random.Range(0, 5);
        print("Random : " + rand);
       
        // The player stands on the drawn spawn and each AI ball on the matching child. For
        // example, rand 2 puts Ball3 on the third child of Positions[2].
        Player.transform.position = Positions[rand].transform.position;



        Ball1.transform.position = Positions[rand].transform.GetChild(0).transform.position;
        Ball2.transform.position = Positions[rand].transform.GetChild(1).transform.position;
        Ball3.transform.position = Positions[rand].transform.GetChild(2).transform.position;
        Ball4.transform.position = Positions[rand].transform.GetChild(3).transform.position;
    }

    public void ResetPos1()
    {
        Ball1.transform.position = Positions[rand].transform.GetChild(0).transform.position;
    }

    public void ResetPos2()
    {
        Ball2.transform.position = Positions[rand].transform.GetChild(1).transform.position;
    }

    public void ResetPos3()
    {
        Ball3.transform.position = Positions[rand].transform.GetChild(2).transform.position;
    }

    public void ResetPos4()
    {
        Ball4.transform.position = Positions[rand].transform.GetChild(3).transform.position;
    }


    public void GameOver()
    {
        
        PlayScreen.SetActive(false);
        // Controllers are disabled before the AI balls are deactivated; the player object itself
        // stays active.
        Player.GetComponent<Ball>().enabled = false;
        Ball1.GetComponent<SimpleAi1>().enabled = false;
        Ball2.GetComponent<SimpleAi2>().enabled = false;
        Ball3.GetComponent<SimpleAi3>().enabled = false;
        Ball4.GetComponent<SimpleAi4>().enabled = false;

        Ball1.SetActive(false);
        Ball2.SetActive(false);
        Ball3.SetActive(false);
        Ball4.SetActive(false);


        // Invoke runs on scaled time, so the end screen appears 0.5 s later only while the game is
        // not paused.
        this.Invoke("ShowGameOverScreen", 0.5f);
       
    }

    void ShowGameOverScreen()
    {
        GameEndScreen.SetActive(true);

    }

    public void StartGame()
    {
        Player.GetComponent<Ball>().enabled = true;
        Ball1.GetComponent<SimpleAi1>().enabled = true;
        Ball2.GetComponent<SimpleAi2>().enabled = true;
        Ball3.GetComponent<SimpleAi3>().enabled = true;
        Ball4.GetComponent<SimpleAi4>().enabled = true;
        Ball1.GetComponent<Indicator>().enabled = true;
        Ball2.GetComponent<Indicator>().enabled = true;
        Ball3.GetComponent<Indicator>().enabled = true;
        Ball4.GetComponent<Indicator>().enabled = true;

        // Set only after every controller and indicator has been enabled.
        isGameStart = true;
    }


}
