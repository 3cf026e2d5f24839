/*
 * Asset holding a speaker's display name and portrait; dialogue code compares these assets by
 * reference to tell speakers apart.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Character")]
public class Character : ScriptableObject
{
    [SerializeField]
    private string characterName;

    [SerializeField]
    private Sprite characterPortrait;

    public string CharacterName => characterName;
    public Sprite CharacterPortrait => characterPortrait;
}
