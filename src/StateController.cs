using UnityEngine;

// Marks that an animated state has run to its end (set by SetCompleteUponAnimationComplete).
public class StateController : MonoBehaviour
{
    public bool Completed;
}
