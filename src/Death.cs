/*
 * Tracks the player's hearts every frame. It sends the player back to the spawn point on lava,
 * takes a heart on damage platforms and moves on to the next level when a flag is reached. Update
 * casts short rays from the player to detect lava, damage, flags and a Cheat layer, then picks the
 * response by the active scene's name. NextScene, SceneSwitch and the timer coroutines share the
 * spawn, canSwitchScene, canRegen and canHit fields, so each level change starts one switch and
 * the spawn is looked up again after the new scene loads.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;


public class Death : MonoBehaviour
{
public Rigidbody2D Rig;
public LayerMask Lava;
public bool isTouchingLava;
public GameObject spawn;
public GameObject player;
public LayerMask Spawn;
private RaycastHit2D reachedFlag;
public LayerMask Flags;
public Scene Scenes;
private Vector2 dead;
private Scene activeScene;
public LayerMask Ground;
private bool Grounded;
public MovePlayer0 move;
public float remainingHearts;
public GameObject Heart1;
public GameObject Heart2;
public GameObject Heart3;
public GameObject Heart4;
public GameObject Heart5;
public GameObject GoldHeart1;
public GameObject GoldHeart2;
/// <summary>
/// Counts above this are reset to 7 in Update, which matches the five normal and two gold heart
/// icons.
/// </summary>
public float maxHearts = 7f;
public bool canRegen;
private GameObject Damageplat;
private bool hitdamage;
public LayerMask Damage;
/// <summary>
/// Cleared by Takedamage and set again one second later by damageTimer, so a damage platform
/// removes at most one heart per second.
/// </summary>
private bool canHit = true;
public LayerMask Cheat;
private bool Cheater;
public GameObject CHEATER;
/// <summary>
/// Cleared when NextScene starts and set again by SceneSwitch 0.2 seconds after the load. While it
/// is false, the NextScene calls started on later frames by the still-touching flag ray return at
/// once.
/// </summary>
public bool canSwitchScene = true;


void Start() 
{
    GoldHeart1.SetActive(false);
    GoldHeart2.SetActive(false);
    CHEATER.SetActive(false);
    // Keeps the player alive through the single-mode scene load in NextScene, so it can be moved
    // to the new level's First Spawn.
    DontDestroyOnLoad(player);
    remainingHearts = 5;
    canRegen = true;
    spawn = GameObject.Find("Spawn");

}

void Update()
  {
    // Looks 0.8 units to the right of the player for an object on the Cheat layer.
    Cheater = Physics2D.Raycast(player.transform.position, Vector2.right, 0.8f, Cheat);

    FlagCheck();

    if(Input.GetKeyDown(KeyCode.R))
    {
        Restart();
    }
    
    // Fires only at exactly 5 hearts, the starting count. It raises both the count and the cap to
    // 1000000000, hides every heart icon and shows CHEATER instead.
    if (Cheater == true && remainingHearts == 5)
    {
      maxHearts = 1000000000;
      remainingHearts = 1000000000;
      Heart1.SetActive(false);
      Heart2.SetActive(false);
      Heart3.SetActive(false);
      Heart4.SetActive(false);
      Heart5.SetActive(false);
      GoldHeart1.SetActive(false);
      GoldHeart2.SetActive(false);
      CHEATER.SetActive(true);
    }

    // Each frame hides only the icon for the current count: at 4 Heart5 goes, and at 3 Heart4
    // goes. Hearts are lost one at a time, so the icons above the count end up hidden. After
    // AddHearts takes 7 to 8, no icon branch matches and the count is set back to 7.
    if(remainingHearts > maxHearts)
    {
      remainingHearts = 7;
    }
    else if (remainingHearts == 7)
      {}
    else if (remainingHearts == 6)
    {
      GoldHeart2.SetActive(false);
    }
    else if (remainingHearts == 5)
    {
      GoldHeart1.SetActive(false);
    }
    else if (remainingHearts == 4)
    {
      Heart5.SetActive(false);
    }
    else if (remainingHearts == 3)
    {
      Heart4.SetActive(false);
    }
    else if (remainingHearts == 2)
    {
      Heart3.SetActive(false);
    }
    else if (remainingHearts == 1)
    {
      Heart2.SetActive(false);
    }
    else if (remainingHearts == 0)
    {
      Heart1.SetActive(false);
    }

    // Dead runs on every frame at zero, so movement stays disabled until the left mouse button
    // restarts the game.
    if (remainingHearts == 0)
    {
      Dead();
    }

    Grounded = Physics2D.Raycast(transform.position, Vector2.down, 1.2f, Ground);
    
    // Forced false while spawn is null, which it is during a level change, so the lava branches
    // below never read a missing spawn.
    isTouchingLava = spawn != null && Physics2D.Raycast(transform.position, Vector2.down, 1.4f, Lava);
    hitdamage = Physics2D.Raycast(transform.position, Vector2.down, 1.4f, Damage);

    activeScene = SceneManager.GetActiveScene();

    // Each level uses the same lava handling and passes NextScene the build index to unload and
    // the next level's name. Level 8 has no flag handling and checks damage platforms instead.
    if(activeScene.name == "Level 1")
    {
      if (isTouchingLava == true)
      {
        // MoveTowards with a 150-unit limit returns the spawn position whenever it is within 150
        // units, so the player teleports there. Zeroed velocity and the 0.4 second HaltMove stop
        // leftover motion, and each lava contact costs one heart.
        Rig.transform.position = dead = Vector2.MoveTowards(transform.position, spawn.transform.position, 150);
        Rig.velocity = Vector2.zero;
        StartCoroutine(HaltMove());
        remainingHearts--;
      }

      if(reachedFlag.collider != null)
      {
        StartCoroutine(NextScene(1, "Level 2"));
      } 
    }
    else if (activeScene.name == "Level 2")
    {
      if (isTouchingLava == true)
      {
        Rig.transform.position = dead = Vector2.MoveTowards(transform.position, spawn.transform.position, 150);
        Rig.velocity = Vector2.zero;
        StartCoroutine(HaltMove());
        remainingHearts--;
      }

      if(reachedFlag.collider != null)
      {
        StartCoroutine(NextScene(2, "Level 3"));
      }
    }
    else if (activeScene.name == "Level 3")
    {
      if (isTouchingLava == true)
      {
        Rig.transform.position = dead = Vector2.MoveTowards(transform.position, spawn.transform.position, 150);
        Rig.velocity = Vector2.zero;
        StartCoroutine(HaltMove());
        remainingHearts--;
      }

      if(reachedFlag.collider != null)
      {
        StartCoroutine(NextScene(3, "Level 4"));
      }
    }
    else if (activeScene.name == "Level 4")
    {
      if (isTouchingLava == true)
      {
        Rig.transform.position = dead = Vector2.MoveTowards(transform.position, spawn.transform.position, 150);
        Rig.velocity = Vector2.zero;
        StartCoroutine(HaltMove());
        remainingHearts--;
      }

      if(reachedFlag.collider != null)
      {
        StartCoroutine(NextScene(4, "Level 5"));
      }
    }
    else if (activeScene.name == "Level 5")
    {
      if (isTouchingLava == true)
      {
        Rig.transform.position = dead = Vector2.MoveTowards(transform.position, spawn.transform.position, 150);
        Rig.velocity = Vector2.zero;
        StartCoroutine(HaltMove());
        remainingHearts--;
      }

      if(reachedFlag.collider != null)
      {
        StartCoroutine(NextScene(5, "Level 6"));
      }
    }
    else if (activeScene.name == "Level 6")
    {
      if (isTouchingLava == true)
      {
        Rig.transform.position = dead = Vector2.MoveTowards(transform.position, spawn.transform.position, 150);
        Rig.velocity = Vector2.zero;
        StartCoroutine(HaltMove());
        remainingHearts--;
      }

      if(reachedFlag.collider != null)
      {
        StartCoroutine(NextScene(6, "Level 7"));
      }
    }
    else if (activeScene.name == "Level 7")
    {
      if (isTouchingLava == true)
      {
        Rig.transform.position = dead = Vector2.MoveTowards(transform.position, spawn.transform.position, 150);
        Rig.velocity = Vector2.zero;
        StartCoroutine(HaltMove());
        remainingHearts--;
      }

      if(reachedFlag.collider != null)
      {
        StartCoroutine(NextScene(7, "Level 8"));
      }
    }
    else if (activeScene.name == "Level 8")
    {
      if (isTouchingLava == true)
      {
        Damageplat = GameObject.Find("Damage");
        Rig.transform.position = dead = Vector2.MoveTowards(transform.position, spawn.transform.position, 150);
        Rig.velocity = Vector2.zero;
        StartCoroutine(HaltMove());
        remainingHearts--;
      }
      else if (hitdamage == true)
      {
        hitdamage = true;
        Takedamage();
      }
    }
  }

  void FlagCheck() 
  {
    // Looks 0.8 units to the left of the player on the Flags layer. Update reads the result on the
    // same frame.
    reachedFlag = Physics2D.Raycast(player.transform.position, Vector2.left, 0.8f, Flags);
  }

  /// <summary>
  /// Locks input for 2 seconds after a level load. HaltMove uses the shorter 0.4 seconds after a
  /// lava reset.
  /// </summary>
  IEnumerator EnableMovement() 
  {
    move.enabled = false;
    yield return new WaitForSeconds(2f);
    move.enabled = true;
  }

  IEnumerator HaltMove() 
  {
    move.enabled = false;
    yield return new WaitForSeconds(0.4f);
    move.enabled = true;
  }

  /// <summary>
  /// Gives one heart per level change and shows the icon for the new count: 5 becomes 6 and shows
  /// GoldHeart1. RegenOn then blocks further regeneration for one second.
  /// </summary>
  void AddHearts() 
  {
    if(canRegen == false)
    {
    return;
    }
    remainingHearts++;
      if (remainingHearts == 7)
      {
        GoldHeart2.SetActive(true);
      }
      else if (remainingHearts == 6)
      {
        GoldHeart1.SetActive(true);
      }
      else if (remainingHearts == 5)
      {
        Heart5.SetActive(true);
      }
      else if (remainingHearts == 4)
      {
        Heart4.SetActive(true);
      }
      else if (remainingHearts == 3)
      {
        Heart3.SetActive(true);
      }
      else if (remainingHearts == 2)
      {
        Heart2.SetActive(true);
      }
      else if (remainingHearts == 1)
      {
        Heart1.SetActive(true);
      }

      canRegen = false;
      StartCoroutine(RegenOn());
  }

  IEnumerator RegenOn() 
  {
    yield return new WaitForSeconds(1f);
    canRegen = true;
  }

  /// <summary>
  /// Clearing spawn first stops lava checks while no level is loaded. The unload is awaited before
  /// the load, and the one-frame yield lets the new scene's objects exist before First Spawn is
  /// searched for.
  /// </summary>
  IEnumerator NextScene(int UnloadNumber, string SceneToLoad) 
  {
    if(canSwitchScene == true)
  {
    spawn = null;
    canSwitchScene = false;
    yield return SceneManager.UnloadSceneAsync(UnloadNumber);
    SceneManager.LoadScene(SceneToLoad, LoadSceneMode.Single);
    yield return null;
    if(GameObject.Find("First Spawn") != null)
    {
      player.transform.position = GameObject.Find("First Spawn").transform.position;
    }
    Rig.velocity = Vector2.zero;
    StartCoroutine(EnableMovement());
    AddHearts();
    StartCoroutine(SceneSwitch());
  }
  }

  void Takedamage() 
  {
    if(canHit == true)
    {
      remainingHearts--;
      canHit = false;
      StartCoroutine(damageTimer());
    }
  }

  IEnumerator damageTimer() 
  {
    yield return new WaitForSeconds(1f);
    canHit = true;
  }

  /// <summary>
  /// After 0.2 seconds, finds the new level's Spawn for lava resets and allows scene switching
  /// again.
  /// </summary>
  IEnumerator SceneSwitch() 
  {
    yield return new WaitForSeconds(0.2f);
    if(GameObject.Find("Spawn") != null)
    {
      spawn = GameObject.Find("Spawn");
      Debug.Log(GameObject.Find("Spawn"));
    }
    canSwitchScene = true;
  }
  
  void Dead() 
  {
    move.enabled = false;

    if (Input.GetMouseButton(0))
    {
      Restart();
    }
  }

  /// <summary>
  /// Loads build index 0 and unloads the current scene. It destroys the persistent player so the
  /// next run creates a fresh one, and resets hearts to the starting 5.
  /// </summary>
  void Restart() 
  {
    move.enabled = true;
    SceneManager.LoadSceneAsync(0);
    SceneManager.UnloadSceneAsync(activeScene);
    DestroyImmediate(player);

    remainingHearts = 5;
  }
}
