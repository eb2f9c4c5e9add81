/*
 * Swaps a spawn point's sprite and plays a sound when it is activated, and resets it for a new
 * game. Awake caches the components that triggerActivation and newGame use.
 */
using UnityEngine;

public class spawnScript : MonoBehaviour
{

    public Sprite spawnSpriteNormal;
    public Sprite spawnSpriteActivated;
    private SpriteRenderer spriteRenderer;
    public int spawnActivated;
    public AudioClip audioActivate;
     public AudioSource audioSource;
     float volume = 0.5f;

    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        spriteRenderer.sprite = spawnSpriteNormal;
    }
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

     public void triggerActivation(){
        spawnActivated = 1;
        spriteRenderer.sprite = spawnSpriteActivated;
     // PlayOneShot plays at half volume without stopping other clips on this source.
     audioSource.PlayOneShot(audioActivate, volume);
    }

    public void newGame()
    {
        spawnActivated = 0;
        spriteRenderer.sprite = spawnSpriteNormal;
    }
}
