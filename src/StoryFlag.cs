using System;

public enum StoryFlag { NONE, FOUND_Knife, FOUND_Coin, FOUND_Baguette, INVESTIGATED_Corpse,
		INVESTIGATED_Whiskey, INVESTIGATED_Powder,
		TALKED_COP_Initial, TALKED_COP_Enter_Room, TALKED_COP_Prime_Suspect, TALKED_COP_Both,
		TALKED_FRIEND_Relationship, TALKED_FRIEND_Last_Person, TALKED_FRIEND_Both,
		TALKED_LADY_Body, TALKED_LADY_Relationship, TALKED_LADY_Initial, TALKED_LADY_Initial_Leave,
		TALKED_BOY_Initial, TALKED_BOY_After_Baker, TALKED_BOY_Placeholder_2, TALKED_BOY_Placeholder_3,
		TALKED_BOY_Final, TALKED_BAKER_Initial, TALKED_BAKER_Rant_Boy, TALKED_BAKER_Rant_Lady,
		TALKED_BAKER_Booth, TALKED_BAKER_Eaten_Bread, TALKED_LADY_About_Baker, TALKED_LADY_About_Friend, 
		TALKED_LADY_About_Affair, TALKED_FRIEND_Spill_Affair, TALKED_FRIEND_Whiskey, TALKED_FRIEND_Powder, 
		LADY_AND_WHISKEY, LADY_WHISKEY_POWDER, TALKED_BOY_Any};

[Serializable]
public struct StoryFlagCombination {
	public StoryFlag[] inputs;
	public StoryFlag output;
}
