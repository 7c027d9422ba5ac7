/*
 * Declares a Unity component with no members, adding no behaviour itself.
 */
using UnityEngine;

public class ObjectCenter : MonoBehaviour {
}
