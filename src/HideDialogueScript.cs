using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class HideDialogueScript : MonoBehaviour {

	
    public GameObject DialogueCanvas;

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void HideDialogue()
    {
        DialogueCanvas.SetActive(false);
    }
}
