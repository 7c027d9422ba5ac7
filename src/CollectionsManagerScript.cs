/*
 * Keeps collection progress across scene loads. The object survives loads, and its state is
 * static, so it outlives any one instance. Start records the names of all collectables under
 * CollectablesObject. Each collectable reports its identity through collected(), and every later
 * scene load hides the collectables already taken and puts the stored hat back on.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

// Manages collectables, number of collected collectables, and progress of collectables.
public class CollectionsManagerScript : MonoBehaviour
{
    [Tooltip("Meant to be the parent object of the collectables. This allows for dynamic adding of Collectables.")]
    public GameObject CollectablesObject;
    /// <summary>
    /// Names used later with GameObject.Find, so each name must match a unique object that is
    /// active when a scene loads.
    /// </summary>
    private static List<string> collectables = new List<string>();

    /// <summary>
    /// Indexed by identity number, so identities must stay below 50.
    /// </summary>
    private static bool[] collectedState = new bool[50];
    private static int numCollected = 0;
    private static string hatName = string.Empty;

    // Start is called before the first frame update
    void Start()
    {
        // Rebuilt from the current children each time an instance starts, replacing any earlier
        // list.
        collectables = new List<string>();
        foreach (Transform child in CollectablesObject.transform)
        {
            collectables.Add(child.gameObject.name);
        }
        Debug.Log(collectables.Count);
        
    }

    void Awake() {
        DontDestroyOnLoad( gameObject );
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void OnEnable()
    {
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
    }

    void OnDisable()
    {
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }

    void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode) {
        foreach (string name in collectables) {
            // Parses the identity the same way CollectableScript does, so a name maps to the same
            // flag index the collectable reported.
            GameObject col = GameObject.Find(name);
            
            int identityNumStartIndex = name.IndexOf("(");
            int identityNumber = 0;
            if (identityNumStartIndex != -1) {
                identityNumStartIndex += 1;
                identityNumber = int.Parse(name.Substring(identityNumStartIndex, name.IndexOf(")", identityNumStartIndex) - identityNumStartIndex));
            }
            
            // set the object to not active if it's already been collected. otherwise, show it
            bool collectionState = collectedState[identityNumber];
            bool setActiveTo = !collectionState;
            // Hidden when collected and shown otherwise; a scene without the object (the main
            // menu) has nothing to hide.
            if (col != null) {
                col.SetActive(setActiveTo);
            }
        }
        // An empty hatName means no hat has been obtained; a scene without that hat has none to
        // put on.
        if (hatName != string.Empty) {
            Debug.LogError("hat name is "+hatName);
            Debug.LogError("is hatname ''? "+hatName.Equals(string.Empty));
            GameObject hat = GameObject.Find(hatName);
            if (hat != null) {
                hat.GetComponent<HatCollectionScript>().putOnHat();
            }
        }
    }

    public void collected(int identity) {
        // Requires an AudioSource on this object.
        gameObject.GetComponent<AudioSource>().Play();
        // The count rises on every call, so a repeated identity is counted again while its flag
        // simply stays true.
        numCollected += 1;
        collectedState[identity] = true;
    }
    public int getCollected() {
        return numCollected;
    }
    public int totalNumberOfCollectables() {
        return collectables.Count;
    }

    // hat acts slightly differently from other collectables. store names and later call run
    //      hat name to set it active
    public void obtainHat(string name) {
        // Only the name is kept; the next scene load finds the object by that name and calls
        // putOnHat on it.
        hatName = name;
    }
}
