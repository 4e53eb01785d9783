/*
 * Runs the truck's arrival sequence in the goal zone. Entering the trigger schedules FreezMov at 2
 * seconds and Anime at 4 seconds. FreezMov snaps the truck into place and sets freez, which makes
 * Update zero its velocity every frame. UndoFreeze releases the truck and sets gameOver, so Update
 * starts wait, which stores the win in PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GoalTrigger : MonoBehaviour
{

   public Transform stoneintruck;
    bool stop;
   public Transform Stones;
    bool gameOver;
    bool playonce = true;
    bool playonce1 = true;
    bool freez;
  public  GameObject parking;
   private Collider temp;
   private GameObject Player;
    private GameObject gol;
    // Start is called before the first frame update
    void Start()
    {
        Player = GameObject.FindGameObjectWithTag("truck1");
        gol = GameObject.Find("MapPointerPlayer");

    }

    // Update is called once per frame
    void Update()
    {
        if (gameOver)
        {
            StartCoroutine(wait());
            // Clearing the flag in the same frame means the wait coroutine starts only once.
            gameOver = false;
            
        }



        if (freez)
        {
         
            // Repeated every frame while frozen, so the truck stays at its snapped pose against
            // any physics motion.
            Player.gameObject.GetComponent<Rigidbody>().velocity = Vector3.zero;



        }


    }
    void OnTriggerEnter(Collider other)
    {

        if (other.tag == "truck1")
        {

            print("enter");
            // Re-entering schedules both calls again, but the playonce flags let each effect run
            // only once.
            Invoke("Anime", 4f);
            Invoke("FreezMov", 2f);

        }

    }
    void OnTriggerStay(Collider other)
    {
        if (other.tag == "truck1")
        {
            stop = true;
        }


    }
    void OnTriggerExit(Collider other)
    {
        if (other.tag == "truck1")
        {
            Player.gameObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
        }
    }
    void FreezMov()
    {
      if(playonce1)
        {
            playonce1 = false;
            freez = true;

            Player.transform.localPosition = new Vector3(3.79f, -1.07f, 30.83f);

            Player.transform.localRotation = Quaternion.Euler(359.8295f, 357.263f, 0.4419103f);

            Stones.transform.gameObject.SetActive(true);
            gol.gameObject.transform.GetChild(1).transform.gameObject.SetActive(true);
        }

       
    }
    void Anime()
    {
        if (playonce)
        {
            playonce = false;
            StartCoroutine(UndoFreeze());
        }
    }
    IEnumerator UndoFreeze()
    {
        yield return new WaitForSeconds(5);

        // Timeline from entry: frozen at 2 s, released at 9 s (4 + 5), and the win stored at about
        // 12 s.
        freez = false;
        parking.gameObject.SetActive(false);
        Player.transform.GetChild(13).gameObject.SetActive(true);
        Player.transform.GetChild(0).gameObject.SetActive(true);
        gameOver = true;

    }
    IEnumerator wait()
    {
        yield return new WaitForSeconds(3);
        PlayerPrefs.SetString("gameover", "win");
    }

}
