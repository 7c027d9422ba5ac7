/*
 * When the player touches this object, it reports the object's identity number to the collections
 * manager and destroys the object.
 */
using UnityEngine;

public class CollectableScript : MonoBehaviour
{
    // have to make sure these dont overlap
    void OnCollisionEnter(Collision other)
    {
        if (other.gameObject == Managers.Instance.PlayerManager.Player)
        {
            int identityNumStartIndex = gameObject.name.IndexOf("(");
            int identityNumber = 0;
            if (identityNumStartIndex != -1) {
                identityNumStartIndex += 1;
                // Reads the number between the first "(" in the object's name and the ")" after it
                // as the identity; a name with no "(" gives 0.
                identityNumber = int.Parse(gameObject.name.Substring(identityNumStartIndex, gameObject.name.IndexOf(")", identityNumStartIndex) - identityNumStartIndex));
            }
            Managers.Instance.CollectionsManager.collected(identityNumber);
            
            Destroy(gameObject);
        }
    }
}
