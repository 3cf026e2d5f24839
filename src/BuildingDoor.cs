/*
 * Flips the Building on this object or a parent each time the required CharacterTrigger raises
 * onTrigger. Subscribing in OnEnable and unsubscribing in OnDisable means a disabled door does
 * nothing, and re-enabling never subscribes twice.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterTrigger))]
public class BuildingDoor : MonoBehaviour
{
    CharacterTrigger characterTrigger;
    Building building;

    void OnEnable()
    {
        characterTrigger = GetComponent<CharacterTrigger>();
        building = GetComponentInParent<Building>();
        characterTrigger.onTrigger += OnTrigger;
    }

    void OnDisable()
    {
        characterTrigger.onTrigger -= OnTrigger;
    }

    void OnTrigger()
    {
        if (!building)
        {
            Debug.LogError("!building");
            return;
        }

        building.ChangeState();
    }
}
