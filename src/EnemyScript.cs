using System.Collections.Generic;
using UnityEngine;

public class EnemyScript : MonoBehaviour
{
    public float health;
    public int type;
    public AudioClip kill1;
    float volume = .5f;
    public AudioSource audioSource;

    // Start is called before the first frame update
    void Start()
    {
        // The parent must carry both an AudioSource and a LogicScript.
        audioSource = gameObject.transform.parent.GetComponent<AudioSource>();
        if (type > 6)
        {
            type = 6;
        }
        // Type 1 gives about 0.7 health, so one hit kills. The cap of 6 limits health to 6 * 2 *
        // .6 = 7.2, which takes eight hits.
        health = type * (1+ type / 6f) * .6f;
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnTriggerEnter2D(Collider2D collision) // enemy is hit by a bullet
    {
        if (collision.gameObject.tag == "bullet")
        {
            Destroy(collision.gameObject); // delete bullet
            // Destroy takes effect at frame end, so the reference still matches for Remove.
            gameObject.transform.parent.GetComponent<LogicScript>().bulletList.Remove(collision.gameObject); // remove bullet from any master list
            health = health - 1;
            if (health <= 0)
            {
                audioSource.PlayOneShot(kill1, volume);
                Destroy(gameObject); // delete enemy
                gameObject.transform.parent.GetComponent<LogicScript>().enemyList.Remove(gameObject); // delete enemy from master enemyList
            }
        }
    }
}
