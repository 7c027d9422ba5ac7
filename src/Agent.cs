using UnityEngine;

// An AI (adult or roomba): hears sounds loud enough to reach it, and can hold an item (the grab).
public class Agent : MonoBehaviour
{
    public enum Type { Adult, Roomba }

    public Type AgentType;
    public float hearingThreshold = 1f;
    public Transform holdPoint;           // where a held item sits; ~1 ahead and 1 up if unset

    private GameObject heldItem;

    // Alerted when the sound reaches the hearing threshold: turns toward its source
    public bool AlertAgent(GameObject source, float volume)
    {
        if (volume < hearingThreshold) { return false; }
        faceTowards(source);
        return true;
    }

    // Always alerted
    public bool AlertAgent(GameObject source)
    {
        faceTowards(source);
        return true;
    }

    private void faceTowards(GameObject source)
    {
        if (source == null) { return; }
        Vector3 direction = source.transform.position - transform.position;
        direction.y = 0f;
        if (direction.sqrMagnitude > 0.0001f)
        {
            transform.rotation = Quaternion.LookRotation(direction);
        }
    }

    public void AttachItem(GameObject item)
    {
        if (holdPoint != null)
        {
            item.transform.SetParent(holdPoint);
            item.transform.localPosition = Vector3.zero;
        }
        else
        {
            item.transform.position = transform.position + transform.forward + Vector3.up;
            item.transform.SetParent(transform);
        }
        heldItem = item;
    }

    public void DetachItem()
    {
        if (heldItem != null)
        {
            heldItem.transform.SetParent(null);
        }
        heldItem = null;
    }
}
