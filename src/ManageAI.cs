/*
 * Indexes the active objects tagged "AI" at start, grouping each one's Agent and DetectPlayer
 * components by agent type. Callers can then list the guards of a type or filter them by whether
 * they currently detect the player. The alert methods forward to Agent.AlertAgent, and SendAlert
 * alerts all agents of one type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ManageAI : MonoBehaviour
{
    public List<GameObject> objects;
    private List<DetectPlayer> detection;
    private Dictionary<Agent.Type, List<GameObject>> objectsByType;
    private Dictionary<Agent.Type, List<DetectPlayer>> detectionByType;

    private void Start()
    {
        // The public list is replaced here, so anything assigned to it in the inspector is
        // discarded before the tag search refills it.
        objects = new List<GameObject>();
        detection = new List<DetectPlayer>();
        objectsByType = new Dictionary<Agent.Type, List<GameObject>>();
        detectionByType = new Dictionary<Agent.Type, List<DetectPlayer>>();

        GameObject[] guards = GameObject.FindGameObjectsWithTag("AI");
        foreach (GameObject guard in guards)
            objects.Add(guard);

        // Each enum value gets an empty list up front, so a lookup for a type with no guards
        // returns an empty list instead of throwing.
        foreach (Agent.Type type in Enum.GetValues(typeof(Agent.Type)))
        {
            detectionByType.Add(type, new List<DetectPlayer>());
            objectsByType.Add(type, new List<GameObject>());
        }

        foreach (GameObject guard in objects)
        {
            Agent agent = guard.GetComponent<Agent>();
            detection.Add(guard.GetComponent<DetectPlayer>());
            detectionByType[agent.AgentType].Add(guard.GetComponent<DetectPlayer>());
            objectsByType[agent.AgentType].Add(guard);
        }
    }

    public List<GameObject> getAIGameObjectOfType(Agent.Type type)
    {
        // Returns the stored list itself, so a caller that changes it changes the index.
        return objectsByType[type];
    }
    public List<GameObject> getAIGameObjectOfType(Agent.Type type, bool detected)
    {
        // Detection is checked at call time, so each call builds a new list that reflects the
        // current state.
        return objectsByType[type].FindAll(delegate (GameObject x) { return x.GetComponent<DetectPlayer>().Detected() == detected; });
    }
    public List<DetectPlayer> getAIDetectionByType(Agent.Type type)
    {
        return detectionByType[type];
    }

    public List<DetectPlayer> getAIDetectionByType(Agent.Type type, bool detected)
    {
        return filterDetected(detectionByType[type], detected);
    }

    public List<DetectPlayer> filterDetected(bool detected)
    {
        return detection.FindAll(delegate (DetectPlayer x) { return x.Detected() == detected; });
    }

    private List<DetectPlayer> filterDetected(List<DetectPlayer> detectionList, bool detected)
    {
        return detectionList.FindAll(delegate (DetectPlayer x) { return x.Detected() == detected; });
    }

    public bool AlertAIWithSound(GameObject target, float volume)
    {
        Agent agent = target.GetComponent<Agent>();
        return agent.AlertAgent(target, volume);
    }

    public bool SendAlert(GameObject sendingAgent, Agent.Type type)
    {
        // Starts true and can only turn false, so a type with no agents gives true; every agent is
        // still alerted after one returns false.
        bool allAlerted = true;
        foreach (GameObject agent in getAIGameObjectOfType(type))
        {
            if (!agent.GetComponent<Agent>().AlertAgent(sendingAgent))
                allAlerted = false;
        }
        return allAlerted;
    }

    public bool AlertAI(GameObject target)
    {
        Agent agent = target.GetComponent<Agent>();
        return agent.AlertAgent(target);
    }
}
