/*
 * Pairs a body-part Transform with a weight from 1 to 100. Targets are ordered by weight in
 * ascending order, so sorting a list puts the lowest weight first.
 */
using System;
using UnityEngine;

[Serializable]
public class WeightedDetectionTarget : IComparable<WeightedDetectionTarget>{

    [Tooltip("Weight percentage that this target has. For example, the head might be 100%")]
    [Range(1, 100)]
    public float weight;

    [Tooltip("The part of the player's body that we are targeting")]
    public Transform target;

    public int CompareTo(WeightedDetectionTarget other)
    {
        return weight.CompareTo(other.weight);
    }
}
